using UnityEngine;

/// <summary>
/// A close-up view that the viewport manager opens, closes and draws. MAUViewport3D (and its
/// subclass MAUViewportVideo) implements it; the member types follow MAUViewport3D.
/// </summary>
public interface MAUIViewport
{
    // ---- Identity ----
    string Name { get; }
    GameObject UnityGameObject { get; }
    Camera ViewportCamera { get; }
    Texture FinalRenderTexture { get; }

    // ---- Location and size in pixels ----
    int X { get; }
    int Y { get; }
    int Width { get; }
    int Height { get; }

    // ---- Location and size in reference-resolution units ----
    int OriginalX { get; }
    int OriginalY { get; }
    int OriginalWidth { get; }
    int OriginalHeight { get; }

    /// <summary>
    /// Open animation scale: 0 closed, 1 fully open.
    /// </summary>
    float Scale { get; }
    UIElementState State { get; }

    bool IsFullScreen { get; }
    bool Overlap { get; }
    bool AvoidAutoclose { get; set; }
    bool AlwaysShowInventory { get; set; }
    Vector3 HotspotPosition { set; }
    MAUVideoPlayer OverlapedVideo { get; set; }

    void SetScreenPosition(int _iX, int _iY);
    void RefindSubhotspots(bool includeInactive);
}
