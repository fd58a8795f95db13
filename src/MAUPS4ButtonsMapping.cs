/*
 * Overrides the default mapping's accept and cancel button names with PS4-specific input names.
 */
using UnityEngine;

public class MAUPS4ButtonsMapping : MAUDefaultButtonsMapping
{
    public override string ButtonAccept
    {
        get { return "PS4_Button_X"; }
    }

    public override string ButtonCancel
    {
        get { return "PS4_Button_O"; }
    }
}
