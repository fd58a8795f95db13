/*
 * Graphics options window with quality buttons and a resolution stepper. Initialize builds the
 * resolution list once from the screen's supported modes. Show reads the saved quality and
 * resolution from config and maps the resolution onto that list, and the arrow handlers move
 * through the list. Hide writes both values back and shows a restart message only if either
 * differs from what was saved. The resolution row is deactivated in Initialize, but its value is
 * still computed and saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUMenuWindowGraphics : MAUMenuWindow
{
    public MAUMenuButtonGroup buttonGroup;
    
    /// <summary>
    /// Holds the pending choice; config is written only in Hide.
    /// </summary>
    private MAUGraphicQuality selectedGraphicQuality;

    private string currentResolution = string.Empty;
    private int resolutionIndex = -1;
    public Text resolutionText;
    public MAUMenuButtonImage resolutionLeftArrow;
    public MAUMenuButtonImage resolutionRightArrow;
    /// <summary>
    /// Filled once in Initialize, in the order Screen.resolutions gives, and never empty after
    /// that; resolutionIndex points into it.
    /// </summary>
    private List<Res> resolutions = new List<Res>();
    
    #region IMPLEMENTATION
    public override void Initialize()
    {
        if (!this.initialized)
        {
            base.Initialize();
            
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
	            // Modes wider than 2:1 are skipped: 1920x1080 (1.78) stays, while 3440x1440 (2.39)
	            // is dropped.
	            if ((float) Screen.resolutions[i].width / (float) Screen.resolutions[i].height <= 2)
	            {
		            this.resolutions.Add(new Res(Screen.resolutions[i].width, Screen.resolutions[i].height));
	            }
            }
            
            // Falling back to the reference resolution keeps the list non-empty, which the index
            // lookup in Show depends on.
            if (this.resolutions.Count == 0)
            {
	            this.resolutions.Add(new Res(MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT));
            }

            this.resolutionText.transform.parent.gameObject.SetActive(false);
            
            this.buttonGroup.GetComponent<RectTransform>().localPosition = Vector3.zero;
            
            this.initialized = true;
        }
    }

    public override void Show()
    {
        base.Show();

        
        
        this.selectedGraphicQuality = MAUSavedGamesManager.Instance.config.GetGraphicQuality();
        // Focuses row 0 at the column given by the quality enum's integer value.
        this.focusableElements.FocusElement(0, (int) this.selectedGraphicQuality);
        
        if (this.buttonGroup != null)
        {
	        // Button names are the enum name plus "Button", for example "HighButton".
	        this.buttonGroup.SetSelected(this.selectedGraphicQuality.ToString() + "Button");
        }

        if (MAUSavedGamesManager.Instance.config.resolution == null)
        {
	        // Without a saved value the live screen size is used, formatted like Res.ToString so
	        // it can match a list entry.
	        this.currentResolution = Screen.width + " x " + Screen.height;
        }
        else
        {
	        this.currentResolution = MAUSavedGamesManager.Instance.config.resolution;
        }
        
        this.resolutionIndex = -1;
        for (int i = 0; i < this.resolutions.Count; i++)
        {
	        if (this.currentResolution == this.resolutions[i].ToString())
	        {
		        this.resolutionIndex = i;
		        break;
	        }
        }

        // An unmatched string, such as a saved size that is no longer listed, falls back to the
        // last entry of the list.
        if (this.resolutionIndex == -1)
        {
	        this.resolutionIndex = this.resolutions.Count - 1;
        }

        // Normalized to the list entry, so Hide compares and saves the exact list format.
        this.currentResolution = this.resolutions[this.resolutionIndex].ToString();
        this.resolutionText.text = this.currentResolution;
        
        this.UpdateResolutionArrows();
    }

    public override void ShowEnds()
    {
        base.ShowEnds();

        this.resolutionText.GetComponent<MAUUIFocusable>().enabled = false;

        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
	        this.focusableElements.FocusElement(0, 0);
        }

        this.UpdateResolutionArrows();
    }

    public override void Hide()
    {
        base.Hide();

        // A null saved resolution always counts as a change, because currentResolution is never
        // null. Input stays locked until the restart message is dismissed.
        if (this.selectedGraphicQuality != MAUSavedGamesManager.Instance.config.GetGraphicQuality()
	        || this.currentResolution != MAUSavedGamesManager.Instance.config.resolution)
        {
	        this.WindowManager.LockInput();
            MAUFloatingTextManager.Instance.HideAll(0.05f);
            
	        // Quality is stored as the enum's name.
	        MAUSavedGamesManager.Instance.config.graphicQuality = this.selectedGraphicQuality.ToString();
	        MAUSavedGamesManager.Instance.config.resolution = this.currentResolution;
	        
	        MAUSavedGamesManager.Instance.SaveConfig();
	        
	        MAUInfoMsg.ShowMessage("ChangesRestart_PC", MAUDialogCanvasInfo.InfoType.NORMAL, this.WindowManager.UnlockInput);
        }
    }

    private void UpdateResolutionArrows()
    {
	    // Left is enabled above index 0 and right below the last index, so with one entry both are
	    // disabled.
	    this.resolutionLeftArrow.ButtonEnabled = this.resolutionIndex > 0;
	    this.resolutionRightArrow.ButtonEnabled = this.resolutionIndex < this.resolutions.Count - 1;

	    // On gamepad, if focus sits on an arrow that just became disabled, focus moves to the
	    // opposite arrow in row 1 when that one is enabled. Otherwise it goes back to row 0,
	    // column 0.
	    if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
	    {
		    if (this.focusableElements.CurrentElement == this.resolutionLeftArrow
		        && !this.resolutionLeftArrow.ButtonEnabled)
		    {
			    if (this.resolutionRightArrow.ButtonEnabled)
			    {
				    this.focusableElements.FocusElement(1, 1);
			    }
			    else
			    {
				    this.focusableElements.FocusElement(0, 0);
			    }
		    }
		    else if (this.focusableElements.CurrentElement == this.resolutionRightArrow
		             && !this.resolutionRightArrow.ButtonEnabled)
		    {
			    if (this.resolutionLeftArrow.ButtonEnabled)
			    {
				    this.focusableElements.FocusElement(1, 0);
			    }
			    else
			    {
				    this.focusableElements.FocusElement(0, 0);
			    }
		    }
	    }
    }
    
    public void OnQualityClicked(string quality)
    {
        // Strings must match the enum names used for the button names in Show; anything else logs
        // an error and keeps the previous choice.
        switch (quality)
        {
            case "Medium":
                this.selectedGraphicQuality = MAUGraphicQuality.Medium;
                break;
            
            case "High":
                this.selectedGraphicQuality = MAUGraphicQuality.High;
                break;
            
            case "VeryHigh":
                this.selectedGraphicQuality = MAUGraphicQuality.VeryHigh;
                break;
            
            default:
                Debug.LogError("[MAUMenuWindowGraphics] Calidad no reconocida: " + quality);
                break;
        }
    }

    public void OnResolutionIncreased()
    {
	    // At the last entry this does nothing, so the arrows and text stay unchanged.
	    if (this.resolutionIndex < resolutions.Count - 1)
	    {
		    this.resolutionIndex++;

		    this.currentResolution = this.resolutions[this.resolutionIndex].ToString();
		    
		    resolutionText.text = this.currentResolution;
		    
		    this.UpdateResolutionArrows();
	    }
    }

    public void OnResolutionDecreased()
    {
	    if (this.resolutionIndex > 0)
	    {
		    this.resolutionIndex--;
		    
		    this.currentResolution = this.resolutions[this.resolutionIndex].ToString();
		    
		    this.resolutionText.text = this.currentResolution;
		    
		    this.UpdateResolutionArrows();
	    }
    }

    private struct Res
    {
	    private int width;
	    private int height;

	    public Res(int width, int height)
	    {
		    this.width = width;
		    this.height = height;
	    }

	    public override string ToString()
	    {
		    // Produces the "width x height" format shared with the saved config and the
		    // live-screen string in Show.
		    return this.width + " x " + this.height;
	    }
    }
    
    #endregion
}
