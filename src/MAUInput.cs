/*
 * Static wrapper that returns the mouse position straight from Unity's Input.mousePosition;
 * SetDirty clears a nullable cached position.
 */
using UnityEngine;

#pragma warning disable 0618

public static class MAUInput
{
    public static Vector3 mousePosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    private static Vector3 GetMousePositionWinStandalone()
    {
        return Vector3.zero;
    }

    public static void SetDirty()
    {
        cachedMousePosition = null;
    }

    private static Vector3? cachedMousePosition;
}
