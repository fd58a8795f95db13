using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Componente para añadir a un boton para que al pulsar cambie de menu a otro dentro del WindowManager. Necesario el componente CALVETIAMenuButton.
/// </summary>
public class MAUMenuButtonActionOpenMenu : MonoBehaviour
{
    // Menu al que se cambiará
    public MAUMenuWindowManager.Window windowToOpen;

    private MAUMenuButton button;

    #region Construction

    private void Awake()
    {
        // Comprobado que sea miembro de un boton
        this.button = GetComponent<MAUMenuButton>();
        if (this.button != null)
        {
            // Needs the button's onClick event to be set up already when Awake runs; the listener
            // goes onto that event.
            this.button.AddOnClickListener(OnClick);
        }
        else
        {
            Debug.LogError("[CALVETIAMenuButtonActionOpenMenu] Este componente en el GameObject "+this.name+" necesita un componente CALVETIAMenuButton hermano para funcionar");
        }
    }

    private void OnDestroy()
    {
        if (this.button != null)
        {
            // Uses the same method group as when it was added, so the dictionary lookup finds the
            // recorded wrapper.
            this.button.RemoveOnClickListener(OnClick);
        }
    }

    #endregion

    /// <summary>
    /// Encargado de gestionar el cambio de menu. Se activa cuando el boton hace click.
    /// </summary>
    public void OnClick()
    {
        if(this.button == null || this.windowToOpen == MAUMenuWindowManager.Window.NONE)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButtonActionOpenMenu] Cambiando de menu a: " + this.windowToOpen);
        MAUWorld.Instance.UIController.MenuWindowManager.Show(this.windowToOpen);
    }

}
