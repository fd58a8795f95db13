// Stand-in of Unity's Standard Assets image effects: components that hold their values and render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode
    {
        FXAA2
    }

    public class Antialiasing : MonoBehaviour
    {
        public AAMode mode = AAMode.FXAA2;
    }

    public class Bloom : MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }
}
