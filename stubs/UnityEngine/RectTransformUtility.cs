// Stand-in of the Unity engine: RectTransformUtility.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        private RectTransformUtility() { }

        // As in Unity: without a camera (an overlay canvas) world and screen coincide.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
