using UnityEngine;

public class MAUMenuAnimation : MonoBehaviour {

    protected MAUMenuElement    menuElement;
    protected RectTransform     rectTransform;
    protected bool              initialized;


    public bool Initialized
    {
        get { return initialized; }
    }


    /// <summary>
    /// Without a MAUMenuElement, OnShow and OnHide return false, so subclasses never start their
    /// coroutines.
    /// </summary>
    private void Awake()
    {
        // cacheamos el elemento al que pertenecemos
        menuElement = GetComponent<MAUMenuElement>();

        if (menuElement == null)
        {
            Debug.LogError("[MAUMenuAnimation] Hay una animacion que no tiene un componente MAUMenuElement con el que trabajar");
            return;
        }

        // y su rectransform si lo tuviera (no es obligatorio el componente rectransform en la animacion...)
        rectTransform = GetComponent<RectTransform>();
    }


    public virtual void Initialize()
    {
        if (!Initialized)
        {
            initialized = true;
        }
    }
	
    
    public virtual bool OnShow()
    {
        return menuElement != null;
    }


    public virtual bool OnHide()
    {
        return menuElement != null;
    }


    public virtual void Reset()
    {

    }
}
