using UnityEngine;

/// <summary>
/// Selection tick of a MAUMenuButtonGroup, loaded from the prefab "UI/Menu/CheckIcon". The group
/// parents it under itself, then moves it onto the selected button with ChangeParentButton.
/// </summary>
public class MAUMenuCheck : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Position of the tick relative to the centre of the selected button, in reference pixels.
    /// The group writes it before every selection.
    /// </summary>
    public Vector2 positionOffset = Vector2.zero;

    private RectTransform rectTransform;
    private Transform homeParent;
    private Vector3 initialScale = Vector3.one;
    private bool initialized;

    #endregion

    #region Construction

    /// <summary>
    /// Remembers the parent the group gave it, so that a detached tick goes back there, and
    /// starts hidden until a button is selected.
    /// </summary>
    public void Initialize()
    {
        if (!initialized)
        {
            this.rectTransform = GetComponent<RectTransform>();
            this.homeParent = transform.parent;
            this.initialScale = transform.localScale;

            gameObject.SetActive(false);

            initialized = true;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Moves the tick onto the button and shows it; a null button detaches and hides it.
    /// </summary>
    public void ChangeParentButton(MAUMenuButton button)
    {
        if (!initialized)
        {
            Initialize();
        }

        if (button == null)
        {
            transform.SetParent(this.homeParent);
            gameObject.SetActive(false);
            return;
        }

        // The raycast zone of an image button, when it has one, is where its text is.
        Transform target = button.FinalRectTransform != null ? button.FinalRectTransform : button.transform;
        transform.SetParent(target);
        transform.localScale = this.initialScale;
        transform.localRotation = Quaternion.identity;

        if (this.rectTransform != null)
        {
            this.rectTransform.anchoredPosition = this.positionOffset;
        }
        else
        {
            transform.localPosition = this.positionOffset;
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the tick. It keeps its button until the next ChangeParentButton shows it again.
    /// </summary>
    public void Disabled()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
