// Stand-ins for third-party camera image effects (Camera Filter Pack, Unity Standard Assets,
// the Pixelation asset), NOT the real libraries: they draw nothing and only hold what the game sets.
using UnityEngine;

public class CameraFilterPack_Color_Switching : MonoBehaviour
{
    public int Color;
}

public class CameraFilterPack_FX_Glitch4 : MonoBehaviour
{
}

public class CameraFilterPack_TV_CompressionFX : MonoBehaviour
{
}

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }
}

namespace Assets.Pixelation.Example.Scripts
{
    public class ImageEffectBase : MonoBehaviour
    {
        private Material m_Material;

        // One material per effect, made on first use.
        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
        }
    }
}
