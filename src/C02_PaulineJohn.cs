using UnityEngine;

/// <summary>
/// Flags of the C02 Pauline-John conversation. C02 sets one of them before loading the
/// conversation, to tell it which item Pauline enters to give John.
/// </summary>
public class C02_PaulineJohn : MonoBehaviour
{
    public bool enterToGiveSDCard;
    public bool enterToGivePipe;
    public bool enterToGivePipeAndB;
    public bool enterToGiveB;
    public bool enterToGiveInfoCrossJohn;
    public bool enterToGiveInfoWeb;
}
