/*
 * Static helpers for moving the cursor and reading the global mouse position; each method reads
 * the current runtime platform, then throws an exception reporting that platform as unsupported.
 */
using System;
using UnityEngine;

public static class MouseWrapper
{

    public static void MoveCursorToPoint(int x, int y)
    {
        RuntimePlatform platform = Application.platform;
        throw new Exception("Unsupported platform for moving mouse");
    }

    public static Vector2 GetGlobalMousePosition()
    {
        int mousePosX = 0;
        int mousePosY = 0;
        RuntimePlatform platform = Application.platform;
        throw new Exception("Unsupported platform for getting global mouse position");
    }

}
