/// <summary>
/// How the interface reacts to the pointer, chosen from the input mode and the aspect ratio
/// (MAUUIController). Not UnityEngine.EventSystems.UIBehaviour.
/// </summary>
public enum UIBehaviour
{
    GamePad,
    Mouse_Non_4_3,
    Touch_Non_4_3,
    Mouse_Touch_4_3,
}
