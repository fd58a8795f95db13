/// <summary>
/// Messages sent and listened to through MAUMessaging. To add a message, add its line to the
/// matching group below.
/// </summary>
public enum GameEvent
{
    // Input
    Click,
    /// <summary>
    /// Members take implicit values counted from 0 in declaration order (Click is 0, DoubleClick
    /// 1). Inserting a member inside any group renumbers every member after it.
    /// </summary>
    DoubleClick,
    OnTouchUp,
    BeginDrag,
    EndDrag,
    InputModeChange,
    /// <summary>
    /// MAUConversationController expects exactly one parameter with this message, a
    /// MAUGamePadButton, and listens to it at high priority. With any other parameter count it does
    /// nothing.
    /// </summary>
    GamepadButtonPressed,
    GamepadButtonReleased,
    GamepadPluggedIn,
    GamepadUnplugged,
    LockInputChange,
    LockInputSemaphoreIncrement,
    LockInputSemaphoreDecrement,
    InputSemaphoreIsGreen,
    InputSemaphoreIsRed,
    CursorSemaphoreIncrement,
    CursorSemaphoreDecrement,

    // User interface
    ShowUIButtons,
    /// <summary>
    /// The group headings are only comments. The compiler sees one flat list, so a member's group
    /// says nothing about its numeric value.
    /// </summary>
    UIFocusChange,
    ResolutionChange,
    AntialiasingType,
    ChangeLanguage,
    RadialVeilEnabled,
    FullscreenCinematicModeChange,
    ShowExitThumb,
    HideExitThumb,
    ShowSmallExitThumb,
    ScrollItemsVisibleStateChange,

    // Hotspots and players
    CheckHotspotUnderCursor,
    HotspotOnOpen,
    ActiveGamepadHotspotUI,
    HotspotUIStateChange,
    HotspotUIRemoved,
    ChangePlayer,

    // Inventory
    ShowInventory,
    InventoryOpened,
    InventoryClosed,
    InventoryStatusChange,
    InventoryAnimationBegin,
    InventoryAnimationEnd,
    InventoryItemStatusChange,
    InventoryItemsAnimationEnds,
    HighlightInventoryItem,
    ClearInventory,
    CollectItem,
    TakingObject,
    TakingObjectAnimationBegin,
    TakingObjectAnimationEnd,
    InfoItemVideoEnds,

    // Items to use with
    ItemsToUseWithWindowsOpenAnimationBegin,
    ItemsToUseWithWindowsOpenAnimationEnd,
    ItemsToUseWithWindowsCloseAnimationBegin,
    ItemsToUseWithWindowsCloseAnimationEnd,
    ItemsToUseWithWindowsClosed,

    // Viewports
    ViewportOpenAnimationBegin,
    ViewportOpenAnimationEnds,
    ViewportCloseAnimationBegin,
    ViewportCloseAnimationEnds,

    // Dialogs and conversations
    DialogStarts,
    PlayDialogRow,
    DialogShowed,
    DialogSkipped,
    DialogEnds,
    NewPhoneme,
    NewExpression,
    ConversationLoaded,
    ShowConversationOptions,
    ChooseConversationOptionBeforePlayDialog,
    ConversationViewportsClosed,

    // Videos
    VideoStateChange,
    VideoPlayerStartPlaying,
    VideoSkipped,
    UserPauseResumeVideo,

    // Sound
    StartSound,
    StopSound,
    FadeSound,
    PanSound,
    SuspendMusic,
    RestoreMusic,
    SuspendAmbienceMusicDuring,

    // Incidents and progress
    IncidentRegistered,
    IncidentChanged,
    IncidentsAdjusted,
    ProgressIncidentChanged,

    // World, scenes and saved games
    MAUWorldInitialized,
    ScriptLoadedOrUpdated,
    SceneSettingsApplied,
    LevelFullyLoaded,
    LoadingGame,
    LoadedGame,
    SavingGame,
    SavedGame,
    /// <summary>
    /// A member appended after this one leaves every existing value unchanged, unlike an insertion
    /// inside a group.
    /// </summary>
    IAPRestorePurchases,
}
