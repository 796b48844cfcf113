/*
 * On Awake, shifts the object horizontally to half the camera's visible world width plus x.
 */
using UnityEngine;

public class Anchored : MonoBehaviour
{
    public int x;
    public Camera c;

	private void Awake()
	{
		float screenWorldWidth = c.orthographicSize * 2.0f * c.aspect;

		transform.position = new Vector3(screenWorldWidth / 2f + x, transform.position.y, transform.position.z);
	}
}
