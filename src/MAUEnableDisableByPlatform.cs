using UnityEngine;

// Clase que habilita o deshabilita un componente/gameObject en función de la plataforma de la que se dispone
public class MAUEnableDisableByPlatform : MonoBehaviour
{
    public string platformVarId;

    // Use this for initialization
    void Awake()
    {
        // The check runs in Awake, Start and every Update, so it takes effect as soon as the
        // manager reports Initialized.
        CheckVariable();
    }

    // Use this for initialization
    void Start()
    {
        CheckVariable();
    }
	
	// Update is called once per frame
	void Update()
    {
        CheckVariable();
    }
    
    // Comprueba el estado de la variable, y acúa en función de ella
    private void CheckVariable()
    {
        // Until the manager exists and has loaded its variables, nothing is changed.
        if (MAUPlatformManager.Instance != null && MAUPlatformManager.Instance.Initialized)
        {
            // When the variable is enabled only this component turns off, which stops the
            // per-frame checks; otherwise the whole GameObject is deactivated.
            if (MAUPlatformManager.Instance.CheckIsEnabled(platformVarId))
            {
                enabled = false;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
