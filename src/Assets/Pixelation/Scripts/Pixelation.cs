/*
 * A post-process step that blits each rendered frame through the inherited material, passing it
 * block counts and sizes for the pixelation shader.
 */
using System;
using UnityEngine;
using Assets.Pixelation.Example.Scripts;
namespace Assets.Pixelation.Scripts
{
	[ExecuteInEditMode]
	[AddComponentMenu("Image Effects/Color Adjustments/Pixelation")]
	public class Pixelation : ImageEffectBase
	{
		[Range(64f, 512f)]

		public float BlockCount = 128f;
	
		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{

			float cameraAspect = Camera.main.aspect;

			BlockCount = 900f; // asta face pixelation.
			// Rows are divided by aspect so blocks stay square; at aspect 1.6 this gives 900 by
			// 562.5, and BlockSize holds their reciprocals in UV units.
			Vector2 blockCount = new Vector2(BlockCount, BlockCount / cameraAspect);
			Vector2 blockSize = new Vector2(1.0f / blockCount.x, 1.0f / blockCount.y);

			material.SetVector("BlockCount", blockCount);
			material.SetVector("BlockSize", blockSize);

			Graphics.Blit(source, destination, material);
		}
		
	}
}
