using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class MAUPlatformVarsDatabase : ScriptableObject
{
    // En el caso de que a la clase base se le añado algún campo que no quieres editar en el editor, tendria que añadirse en el
    // assetpostprocessor de las variables de plataforma.
    // Todas las variables herederas deberìan de tener los mismos campos que la base si queremos modificar todos los campos desde el editor.

    [SerializeField]
    public List<MAUPlatformVarEnabled> m_platformVarEnabledList = new List<MAUPlatformVarEnabled>();

    #region Propiedades
    /// <summary>
    /// Returns a new list each call, so changes to it don't reach the serialized list.
    /// </summary>
    public List<MAUPlatformVar> GetVarList()
    {
        var aux = new List<MAUPlatformVar>();

        foreach (var item in m_platformVarEnabledList)
        {
            aux.Add(item);
        }

        return aux;
    }
	#endregion

    /// <summary>
    /// Only MAUPlatformVarEnabled instances can be removed, since that is the only list kept.
    /// </summary>
    public void Remove(MAUPlatformVar pVar)
    {
        if (pVar is MAUPlatformVarEnabled)
        {
            m_platformVarEnabledList.Remove(pVar as MAUPlatformVarEnabled);
        }
    }

    public void LoadPlatformVars()
    {
        var allPlatformVars = GetVarList();
        foreach (var v in allPlatformVars)
        {
            // Needs MAUPlatformManager.Instance to be set already; this is called from its Start.
            MAUPlatformManager.Instance.AddPlatformVar(v);
        }
    }


    public MAUPlatformVar GetPlaformVar(string id)
    {
        MAUPlatformVar pVar = null;
        // Returns the first match, or null when no id matches.
        pVar = m_platformVarEnabledList.Find(x => x.m_id == id);
        if (pVar != null)
        {
            return pVar;
        }
        return pVar;
    }

    public bool ExistsID(string id)
    {
        var items = GetVarList();

        foreach (var item in items)
        {
            if (item.m_id == id)
            {
                return true;
            }
        }

        return false;
    }
}
