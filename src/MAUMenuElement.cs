using UnityEngine;

/// <summary>
/// Base of every element of a menu window (buttons, button groups, images, texts...). The window
/// collects its elements with GetComponentsInChildren, sets their ParentWindow, initializes them
/// once and forwards its show and hide steps to them.
/// </summary>
public class MAUMenuElement : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Visual states of an element. The names double as the Animator trigger names of the menu
    /// button controller, so they must not be renamed.
    /// </summary>
    public enum State
    {
        Disabled,
        Unfocus,
        Focus,
        Pressed,
    }

    /// <summary>
    /// Each class sets this at the end of its own Initialize only when it is the most derived
    /// type, so a subclass that runs the base setup first still sees Initialized as false.
    /// </summary>
    protected bool initialized = false;

    public bool Initialized
    {
        get { return initialized; }
    }

    private MAUMenuWindow parentWindow;

    /// <summary>
    /// Set by MAUMenuWindow.Initialize before the element is initialized; menu animations use it
    /// to make the window wait for them.
    /// </summary>
    public MAUMenuWindow ParentWindow
    {
        get { return parentWindow; }
        set { parentWindow = value; }
    }

    /// <summary>
    /// The GameObject's name; button groups and windows look their buttons up by it.
    /// </summary>
    public string Name
    {
        get { return gameObject.name; }
    }

    #endregion

    #region Construction

    public virtual void Initialize()
    {
        if (!Initialized)
        {
            if (this.GetType() == typeof(MAUMenuElement))
            {
                initialized = true;
            }
        }
    }

    public virtual void OnDestroy()
    {
    }

    #endregion

    #region Window events

    /// <summary>
    /// The window starts showing. Only active and enabled elements receive it.
    /// </summary>
    public virtual void OnShow()
    {
    }

    /// <summary>
    /// The window has finished showing (its animations are done).
    /// </summary>
    public virtual void OnShowEnds()
    {
    }

    /// <summary>
    /// The window starts hiding.
    /// </summary>
    public virtual void OnHide()
    {
    }

    /// <summary>
    /// The window has finished hiding.
    /// </summary>
    public virtual void OnHideEnds()
    {
    }

    #endregion
}
