/*
 * Holds fixed tuning values used elsewhere for screen layout, dialog and balloon placement,
 * hotspots, swipes, conversation options and the item-use window, plus two changeable folder names
 * for voice and lip-sync assets. Every field is static, so each value is shared by all readers.
 * Static initializers run in textual order, so a derived value must be declared after the values
 * it reads.
 */
using UnityEngine;
public static class MAUConstants
{
    public static readonly int REFERENCE_RESOLUTION_WIDTH = 1920;
    public static readonly int REFERENCE_RESOLUTION_HEIGHT = 1080;
    public static readonly float ANGLE_TO_ENABLE_HOTSPOT_BY_CAMERA = 10;

    public static readonly float BALLOON_BORDER_WIDTH = 12.0f;

    public static readonly float DIALOG_OVERLAP_VERTICAL_UP = 48;
    /// <summary>
    /// Derived from the value above: 48 - 16 gives 32.
    /// </summary>
    public static readonly float DIALOG_OVERLAP_VERTICAL_DOWN = DIALOG_OVERLAP_VERTICAL_UP - 16;
    public static readonly float DIALOG_OVERLAP_HORIZONTAL = 256;
    public static readonly float DIALOG_OVERLAP_HORIZONTAL_PERCENTAGE = 0.4f;
    public static readonly float DIALOG_EDGE_MINIMUM_DISTANCE = 32;

    /// <summary>
    /// Unlike the readonly fields, these two folder names are plain static strings. Reassigning one
    /// at runtime changes it for every reader.
    /// </summary>
    public static string voiceFolder = "Voice";
    public static string lipSyncFolder = "/LipSync/";

    public static readonly float SWIPE_TIME = 0.15f;
    public static readonly float SWIPE_MAX_SPEED = 1.0f;

    public static readonly float VIEWPORTS_SCALE_SPEED = 4;

    public static readonly float VIEWPORTS_VERTICAL_OFFSET_16_9 = -38;
    public static readonly float VIEWPORTS_VERTICAL_OFFSET_16_10 = 0;

    public static readonly float INTERFACE_ICONS_WAITING_TIME_FOR_GLOW = 4;
    public static readonly float HOTSPOT_ICON_FADE_SPEED = 4;

    public static readonly float HOTSPOT_TELEPORT_MIN_DISTANCE = 10;

    public static readonly float HORIZONTAL_INCREMENT_FOR_CONVERSATION_OPTIONS_POSITION = 784;

    public static readonly float CONVERSATION_RETURN_BUTTON_ORIG_X = -397;
    public static readonly float CONVERSATION_RETURN_BUTTON_ORIG_Y = 245;

    public static readonly int CONVERSATION_MAX_OPTIONS = 5;

    public static readonly float TIME_BEFORE_RENDER = 0.5f;

    public static readonly float ITEMTOUSEWITH_WINDOW_HALF_SIZE = 140;
    public static readonly float ITEMTOUSEWITH_OVERLAP_SIZE = 52;
    /// <summary>
    /// With a half size of 140 and an overlap of 52, the move size is 88 and the non-overlap size
    /// is 280 - 52 = 228.
    /// </summary>
    public static readonly float ITEMTOUSEWITH_WINDOW_MOVE_SIZE =
ITEMTOUSEWITH_WINDOW_HALF_SIZE - ITEMTOUSEWITH_OVERLAP_SIZE;
    public static readonly float ITEMTOUSEWITH_NOT_OVERLAP_SIZE =
(ITEMTOUSEWITH_WINDOW_HALF_SIZE * 2) - ITEMTOUSEWITH_OVERLAP_SIZE;
    public static readonly float ITEMTOUSEWITH_VERTICAL_DISTANCE_TO_CENTER = 168;


    public static readonly float PHYSICS_CHECK_HOTSPOT_OBSTACLES_RAY_DISTANCE = 50.0f;
    public static readonly float PLAYER_TIME_BEFORE_OPEN_VIEWPORT = 1;
    public static readonly float CHARACTER_VIEWPORT_OPTIONS_Y_OFFSET = 110;
    public static readonly bool SPECIAL_BEHAVIOUR_4_3 = true;
}
