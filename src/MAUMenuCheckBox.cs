using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Check box of a menu button that has isCheckBox set, loaded from the prefab "UI/Menu/CheckBox".
/// It listens to the clicks of its parent button: each click flips Selected and reports the new
/// value through onValueChanged. Setting Selected from code only syncs the box and reports nothing.
/// </summary>
public class MAUMenuCheckBox : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Tick shown while the box is selected (a child of the prefab).
    /// </summary>
    public GameObject checkMark;

    /// <summary>
    /// Alpha of the box while its button is disabled, like the dimmed image buttons.
    /// </summary>
    public float disabledAlpha = 0.2f;

    /// <summary>
    /// Called with the new value after a click on the parent button toggled the box.
    /// </summary>
    public UnityAction<bool> onValueChanged;

    private MAUMenuButton parentButton;
    private CanvasGroup canvasGroup;
    private bool selected;
    private bool enabledCheckbox = true;
    private bool initialized;

    public bool Selected
    {
        get { return selected; }

        set
        {
            selected = value;

            Refresh();
        }
    }

    /// <summary>
    /// Follows the parent button: false while the button is in its Disabled state. A disabled box
    /// is dimmed and ignores clicks.
    /// </summary>
    public bool EnabledCheckbox
    {
        set
        {
            enabledCheckbox = value;

            Refresh();
        }
    }

    #endregion

    #region Construction

    public void Initialize()
    {
        if (!initialized)
        {
            this.canvasGroup = GetComponent<CanvasGroup>();
            if (this.canvasGroup == null)
            {
                this.canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            initialized = true;

            Refresh();
        }
    }

    private void OnDestroy()
    {
        if (this.parentButton != null)
        {
            this.parentButton.RemoveOnClickListener(OnParentButtonClick);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Places the box inside the button, keeping the prefab's local position and scale, and
    /// starts listening to the button's clicks.
    /// </summary>
    public void SetParentButton(MAUMenuButton button)
    {
        if (this.parentButton != null)
        {
            this.parentButton.RemoveOnClickListener(OnParentButtonClick);
        }

        this.parentButton = button;

        if (button == null)
        {
            return;
        }

        Vector3 localPosition = transform.localPosition;
        Vector3 localScale = transform.localScale;

        transform.SetParent(button.transform);
        transform.localPosition = localPosition;
        transform.localScale = localScale;

        button.AddOnClickListener(OnParentButtonClick);
    }

    #endregion

    #region Private Methods

    private void OnParentButtonClick()
    {
        if (!this.enabledCheckbox)
        {
            return;
        }

        Selected = !this.selected;

        Debug.Log("[MAUMenuCheckBox] " + (this.parentButton != null ? this.parentButton.name : this.name) + " = " + this.selected);

        if (this.onValueChanged != null)
        {
            this.onValueChanged(this.selected);
        }
    }

    private void Refresh()
    {
        if (this.checkMark != null)
        {
            this.checkMark.SetActive(this.selected);
        }

        if (this.canvasGroup != null)
        {
            this.canvasGroup.alpha = this.enabledCheckbox ? 1.0f : this.disabledAlpha;
        }
    }

    #endregion
}
