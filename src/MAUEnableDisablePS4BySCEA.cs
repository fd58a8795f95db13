using UnityEngine;

// Clase que habilita o deshabilita un componente/gameObject en función de la plataforma de la que se dispone
public class MAUEnableDisablePS4BySCEA : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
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
		// This always turns off only this component and never touches the GameObject.
		enabled = false;
    }
}
