/*
 * Groups the MAUMenuButtons below it by lowercase Name and shows one shared check icon on the
 * selected button. Initialize registers the group with each button, so a button's click calls
 * SetSelected with its own name, which reparents the icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MAUMenuButtonGroup : MAUMenuElement
{
    private MAUMenuButton[] childButtons;
    private Dictionary<string, MAUMenuButton> childButtonsDict = new Dictionary<string, MAUMenuButton>();

    private MAUMenuCheck checkIcon;
    public Vector2 offset = Vector2.zero;


    public override void Initialize()
    {
        if (!Initialized)
        {
            base.Initialize();

            // Passing true includes inactive children, so buttons hidden at startup still join the
            // group.
            childButtons = gameObject.GetComponentsInChildren<MAUMenuButton>(true);

            for (int i = 0; i < childButtons.Length; i++)
            {
                // When names repeat, the first button found is kept. Later ones are neither stored
                // nor linked, so their clicks never move the icon.
                if (childButtonsDict.ContainsKey(childButtons[i].Name.ToLower()))
                {
                    Debug.LogWarning("[CALVETIAMenuButtonGroup] Hay un nombre de boton repetido dentro del grupo: " + childButtons[i].Name.ToLower());
                }
                else
                {
                    childButtonsDict.Add(childButtons[i].Name.ToLower(), childButtons[i]);
                    childButtons[i].SetButtonGroup(this);
                }
            }

            GameObject go = Instantiate(Resources.Load("UI/Menu/CheckIcon"), Vector3.zero, Quaternion.identity) as GameObject;
   
            go.transform.SetParent(transform);
            
            this.checkIcon = go.GetComponent<MAUMenuCheck>();
            this.checkIcon.Initialize();

            this.initialized = true;
        }
    }

    /// <summary>
    /// Needs Initialize to have created the icon. The lookup ignores case, and an unknown name also
    /// detaches the icon through ChangeParentButton(null).
    /// </summary>
    public void SetSelected(string buttonName)
    {
        this.checkIcon.positionOffset = this.offset;

        if (this.childButtonsDict.ContainsKey(buttonName.ToLower()))
        {
            this.checkIcon.ChangeParentButton(this.childButtonsDict[buttonName.ToLower()]);
        }
        else
        {
            this.checkIcon.ChangeParentButton(null);
            Debug.LogWarning("[CALVETIAMenuButtonGroup] El boton "+ buttonName.ToLower() + " no se encuentra en este CALVETIAMenuButtonGroup");
        }        
    }

    public MAUMenuButton GetButton(string buttonName)
    {
        if (this.childButtonsDict.ContainsKey(buttonName.ToLower()))
        {
            return this.childButtonsDict[buttonName.ToLower()];
        }

        return null;
    }

    public override void OnShowEnds()
    {
        base.OnShowEnds();
    }

    public override void OnHide()
    {
        base.OnHide();
        this.checkIcon.Disabled();
    }
}
