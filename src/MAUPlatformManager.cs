using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Holds the platform variables loaded from Resources, keyed by id, and answers enabled checks for
/// them.
/// </summary>
public class MAUPlatformManager : MonoBehaviour
{
    private bool initialized = false;

    public Dictionary<string, MAUPlatformVar> platformVars = new Dictionary<string, MAUPlatformVar>();

    static MAUPlatformManager instance = null;
    public static MAUPlatformManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool Initialized
    {
        get { return initialized; }
    }

    void Awake()
    {
        // Only the first instance becomes the singleton and survives scene loads; later instances
        // stay alive but are never used through Instance.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {
        // Loading happens in Start, so Awake callers see Initialized false and must keep polling.
        LoadPlatformVarsFromDisk();
    }

    void LoadPlatformVarsFromDisk()
    {
        // initialized lo hacemos para que no se carguen los datos mas de una vez. El problema lo he visto con la RiseEdition
        // que todas las jugadas a la vez, cargaban los datos.
        if (!initialized)
        {
            // The database calls back into AddPlatformVar through Instance, so this dictionary has
            // to be fresh before LoadPlatformVars runs.
            platformVars = new Dictionary<string, MAUPlatformVar>();
            // Importamos el payload de la base de datos desde el directorio Resources.
            var platformVarsDatabase = Resources.Load("Platform/PlatformVarsDatabase", typeof(MAUPlatformVarsDatabase)) as MAUPlatformVarsDatabase;

            if (platformVarsDatabase != null)
            {
                // Añadimos el payload a un nuevo Dictionary
                platformVarsDatabase.LoadPlatformVars();
            }
            else
            {
                Debug.LogError("[MUAPlatformManager] No se han podido encontrar las variables de plataforma en Resources/Platform/PlatformVarsDatabase");
            }
            // Set even when the database is missing; every lookup then fails and CheckIsEnabled
            // returns true.
            initialized = true;
        }
    }

    public void AddPlatformVar(MAUPlatformVar pVar)
    {
        // Duplicate ids are logged and skipped, so the first entry with an id wins.
        if (platformVars.ContainsKey(pVar.m_id))
        {
            Debug.LogError("[MUAPlatformManager][AddPlatformVar] La variable de plataforma " + pVar.m_id + " esta repetida");
            return;
        }

        platformVars.Add(pVar.m_id, pVar);
    }

    public bool CheckIsEnabled(string platformVarID)
    {
        // Unknown ids and variables of the wrong type both count as enabled, so a component
        // depending on them disables itself rather than its GameObject.
        if (!platformVars.ContainsKey(platformVarID))
        {
            Debug.LogError("[MUAPlatformManager][CheckIsEnabled] La variable " + platformVarID + " no existe");
            return true;
        }
        else
        {
            if (platformVars[platformVarID] is MAUPlatformVarEnabled)
            {
                return (platformVars[platformVarID] as MAUPlatformVarEnabled).IsEnabled;
            }
            else
            {
                Debug.LogError("[MUAPlatformManager][CheckIsEnabled] La variable " + platformVarID + " existe pero no es de tipo MAUPlatformVarEnabled");
                return true;
            }
        }
    } 
}
