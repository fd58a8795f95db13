/*
 * Tracks achievement progress and hotspot coverage for the game as a single MonoBehaviour attached
 * to the world object. Initialize builds per-block tables of countable hotspots and subscribes to
 * incident-changed and hotspot-opened events. Each newly opened hotspot marks its table entry,
 * bumps its block's counter and, once the block reaches 90%, increments a variable named after the
 * block. Variable and incident changes make locked achievements that use them re-evaluate their
 * progress. The hotspot tables can be exported to a serializable snapshot and restored from one,
 * and Update feeds a per-minute play-time incident.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;

public class MAUAchievementsManager : MonoBehaviour 
{
    /// <summary>
    /// Serializable snapshot of hotspot progress, built by GetAchievementActivatedHotspots and
    /// applied by LoadAchievementActivatedHotspots.
    /// </summary>
    [Serializable]
    public class AchievementActivatedHotspots 
    { 
        /// <summary>
        /// One entry per tracked hotspot key across all blocks, so its length follows totalHotspots
        /// when it is built.
        /// </summary>
        public ActivatedHotspot[] activatedHotspots; 
        /// <summary>
        /// One entry per block holding that block's activated counter.
        /// </summary>
        public BlockActivatedHotspots[] blockActivatedHotspots; 
    }

    /// <summary>
    /// Flattened form of one usedHotspotsDictionary entry: the key, its activated flag and the
    /// block it was stored under.
    /// </summary>
    [Serializable]
    public struct ActivatedHotspot
    {
        public string name;
        public bool activated;
        public string block;
    }
    
    /// <summary>
    /// Flattened form of one usedHotspotsCount entry.
    /// </summary>
    [Serializable]
    public struct BlockActivatedHotspots
    {
        public string block;
        public int count;
    }

    /// <summary>
    /// Singleton.
    /// </summary>
    private static MAUAchievementsManager instance = null;

    /// <summary>
    /// Timer utilizado para los acumuladores
    /// </summary>
    private float m_counter = 0;

    /// <summary>
    /// Loaded on first use by the database accessor, or up front by Initialize.
    /// </summary>
    private static MAUAchievementDatabase cacheDatabase;
    /// <summary>
    /// Block letter to a map from hotspot key (screen_hotspot or screen_hotspot_sub) to whether it
    /// has been opened. The inner map's size is the block's total for percentage purposes.
    /// </summary>
    private static Dictionary<string, Dictionary<string, bool>> usedHotspotsDictionary;
    /// <summary>
    /// Hotspot key to a target string whose first character is a block letter and whose text from
    /// the third character on is a key in that block; opening the source also credits the target.
    /// </summary>
    private static Dictionary<string, string> usedHotspotsOverrideDictionary;
    /// <summary>
    /// Block letter to how many hotspots in that block have been marked opened; kept in step with
    /// the true flags by HotspotActivated_Process.
    /// </summary>
    private static Dictionary<string, int> usedHotspotsCount;
    /// <summary>
    /// Number of entries across all blocks of usedHotspotsDictionary; GetActivatedHotspotsArray
    /// sizes its result from it.
    /// </summary>
    private static int totalHotspots;

    #region Accessors

    // Accessors
    public static MAUAchievementsManager Instance { get { return MAUAchievementsManager.instance; } }
    /// <summary>
    /// True only once the saved-games config is present, which PlatformDependentInit starts
    /// loading.
    /// </summary>
    public static bool Initialized { get { return MAUSavedGamesManager.Instance != null && MAUSavedGamesManager.Instance.config != null; } }
    public static MAUAchievementDatabase database 
    { 
        get 
        {
            // Lazy load: the first read loads the asset from Resources; if it is missing, each
            // later read tries again and logs FAIL again.
            if (cacheDatabase == null)
            {
                cacheDatabase  = Resources.Load<MAUAchievementDatabase>("Progress/AchievementDatabase");
                Debug.Log("[MAUAchievementsManager] Database Loaded: " + (cacheDatabase != null ? "SUCCESS" : "FAIL"));
            }   

            return cacheDatabase;
        } 
    }
    /// <summary>
    /// Without a database this returns a new empty list on every read, so adding to it has no
    /// lasting effect.
    /// </summary>
    public static List<MAUAchievement> achievements { get { return database != null ? database.m_achievementsList : new List<MAUAchievement>(); } }
    /// <summary>
    /// Variables live in the current save slot; with no slot a fresh empty list is returned, so
    /// GetVariable then finds nothing.
    /// </summary>
    public static List<MAUAchievementVariable> variables { get { return MAUSavedGamesManager.Instance != null && MAUSavedGamesManager.Instance.currentSlot != null ? MAUSavedGamesManager.Instance.currentSlot.m_achievementsVariablesList : new List<MAUAchievementVariable>(); } }
    /// <summary>
    /// Falls back to a new empty dictionary before Initialize has built the table.
    /// </summary>
    public static Dictionary<string, Dictionary<string, bool>> ActivatedHotspots { get { return usedHotspotsDictionary != null ? usedHotspotsDictionary : new Dictionary<string, Dictionary<string, bool>>(); } }
    public static Dictionary<string, int> UsedHotspotsCount { get { return usedHotspotsCount != null ? usedHotspotsCount : new Dictionary<string, int>(); } }
    
    #endregion

    #region Initialize

    /// <summary>
    /// Must be run as a coroutine. Picks the platform subclass for the component, waits one frame,
    /// runs the platform init, then rebuilds the hotspot tables from the loaded script and
    /// registers the two event listeners. A second call keeps the existing component but discards
    /// all activation state, rebuilds the tables and calls AddListener again.
    /// </summary>
    public static System.Collections.IEnumerator Initialize()
    {
        if (instance == null) 
        { 
            // PS4, Xbox One and Android get their own subclasses; every other platform uses this
            // base class.
            if (Application.platform == RuntimePlatform.PS4)
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUAchievementsManager_PS4>();     
            else if (Application.platform == RuntimePlatform.XboxOne)
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUAchievementsManager_XboxOne>();
            else if (Application.platform == RuntimePlatform.Android)
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUAchievementsManager_Android>();
            else
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUAchievementsManager>();

            cacheDatabase = Resources.Load<MAUAchievementDatabase>("Progress/AchievementDatabase");
        }    
        
        // Defers the rest of initialisation to the next frame.
        yield return null;

        instance.PlatformDependentInit();

        // Fresh tables are created before loading, because both loaders index into them and count
        // through the shared ref total.
        totalHotspots = 0;
        usedHotspotsDictionary = new Dictionary<string, Dictionary<string, bool>>();
        usedHotspotsOverrideDictionary = new Dictionary<string, string>();
        usedHotspotsCount = new Dictionary<string, int>();
        LoadUsedHotspots(ref totalHotspots);
        LoadUsedItemsHotspots(ref totalHotspots);
        Debug.Log("[MAUAchievementsManager] Total Hotspots Successfully Loaded: " + totalHotspots);
        MAUMessaging.AddListener(GameEvent.IncidentChanged, new MAUMessaging.Callback(_OnUpdateVariable), false);
        MAUMessaging.AddListener(GameEvent.HotspotOnOpen, new MAUMessaging.Callback(_OnHotspotActivated), false);
    }

    /// <summary>
    /// Walks every loaded screen and its hotspots and sub-hotspots. Entries flagged AllUsedCount
    /// are added to the table as unopened and counted. Those not flagged but carrying a non-empty
    /// override are recorded in the override map instead. The block is the first character of the
    /// screen name; for example, screen "A12" with hotspot "door" gives block "A" and key
    /// "A12_door". Duplicate keys are logged and skipped, so they add nothing to the count.
    /// </summary>
    private static void LoadUsedHotspots(ref int count)
    {
        foreach (KeyValuePair<string, MAUScriptScreen> screens in MAUWorld.Instance.Script.ScreensLoadedDictionary)
        {
            string screenName = screens.Value.ScreenName;              
            string blockLetter = screenName[0].ToString();

            // Both per-block structures are created together so later lookups by block letter
            // never miss.
            if (!usedHotspotsDictionary.ContainsKey(blockLetter))
                usedHotspotsDictionary.Add(blockLetter, new Dictionary<string, bool>());
            if (!usedHotspotsCount.ContainsKey(blockLetter))
                usedHotspotsCount.Add(blockLetter, 0);

            foreach (KeyValuePair<string, MAUScriptHotspot> hotspots in screens.Value.HotspotsDictionary)
            {
                bool allUsedCount = hotspots.Value.AllUsedCount;
                string hotspotName = hotspots.Value.Name;

                if (allUsedCount)
                {
                    if (!usedHotspotsDictionary[blockLetter].ContainsKey(screenName + "_" + hotspotName))
                    {   
                        usedHotspotsDictionary[blockLetter].Add(screenName + "_" + hotspotName, false);
                        count++;
                    }
                    else
                    {
                        Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] Hotspot '" + screenName + "_" + hotspotName + "' ya existe en el diccionario");
                    }
                }
                else if (hotspots.Value.AllUsedCountOverride != null && hotspots.Value.AllUsedCountOverride != String.Empty)
                {
                    if (!usedHotspotsOverrideDictionary.ContainsKey(screenName + "_" + hotspotName))
                    {
                        usedHotspotsOverrideDictionary.Add(screenName + "_" + hotspotName, hotspots.Value.AllUsedCountOverride);
                    }
                    else
                    {
                        Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] HotspotOverride '" + screenName + "_" + hotspotName + "' ya existe en el diccionario de overrides");
                    }
                }

                foreach (KeyValuePair<string, MAUScriptSubHotspot> subHotspots in hotspots.Value.SubHotspots)
                {
                    bool subAllUsedCount = subHotspots.Value.AllUsedCount;
                    string subHotspotName = subHotspots.Value.Name;

                    // A sub-hotspot with the same name as its parent stands for the parent itself
                    // and was already handled above, so it is skipped to avoid a second entry.
                    if (subHotspotName == hotspotName) //No procesamos y duplicamos el primer subhotspot
                        continue;

                    if (subAllUsedCount)
                    {
                        if (!usedHotspotsDictionary[blockLetter].ContainsKey(screenName + "_" + hotspotName + "_" + subHotspotName))
                        {   
                            usedHotspotsDictionary[blockLetter].Add(screenName + "_" + hotspotName + "_" + subHotspotName, false);
                            count++;
                        }
                        else
                        {
                            Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] SubHotspot '" + screenName + "_" + hotspotName + "_" + subHotspotName + "' ya existe en el diccionario");
                        }
                    }
                    else if (subHotspots.Value.AllUsedCountOverride != null && subHotspots.Value.AllUsedCountOverride != String.Empty)
                    {
                        if (!usedHotspotsOverrideDictionary.ContainsKey(screenName + "_" + hotspotName + "_" + subHotspotName))
                        {
                            usedHotspotsOverrideDictionary.Add(screenName + "_" + hotspotName + "_" + subHotspotName, subHotspots.Value.AllUsedCountOverride);
                        }
                        else
                        {
                            Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] SubHotspotOverride '" + screenName + "_" + hotspotName + "_" + subHotspotName + "' ya existe en el diccionario de overrides");
                        }
                    }
                }
            }
        }
        Debug.Log("[MAUAchievementsManager] Used hotspots loaded");
    }

    /// <summary>
    /// Same pass as LoadUsedHotspots for the items script. The block letter comes from
    /// ScriptScreenName, while the key uses the hotspot's Screen.ScreenName. Overrides are not read
    /// here, so item hotspots never get override entries from this method.
    /// </summary>
    private static void LoadUsedItemsHotspots(ref int count)
    {
        foreach (KeyValuePair<string, MAUScriptHotspot> hotspots in MAUWorld.Instance.Script.ItemsScript.HotspotsDictionary)
        {
            string itemName = hotspots.Value.Name;
            string screenName = hotspots.Value.Screen.ScreenName;
            string blockLetter = hotspots.Value.ScriptScreenName[0].ToString();
            bool allUsedCount = hotspots.Value.AllUsedCount;
            
            if (!usedHotspotsDictionary.ContainsKey(blockLetter))
                usedHotspotsDictionary.Add(blockLetter, new Dictionary<string, bool>());
            if (!usedHotspotsCount.ContainsKey(blockLetter))
                usedHotspotsCount.Add(blockLetter, 0);
                
            if (allUsedCount)
            {
                if (!usedHotspotsDictionary[blockLetter].ContainsKey(screenName + "_" + itemName))
                {   
                    usedHotspotsDictionary[blockLetter].Add(screenName + "_" + itemName, false);
                    count++;
                }
                else
                {
                    Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] Item Hotspot '" + blockLetter + "_" + screenName + "_" + itemName + "' ya existe en el diccionario");
                }
            }
            
            foreach (KeyValuePair<string, MAUScriptSubHotspot> subHotspots in hotspots.Value.SubHotspots)
            {
                bool subAllUsedCount = subHotspots.Value.AllUsedCount;
                string subHotspotName = subHotspots.Value.Name;

                if (subHotspotName == itemName) //No procesamos y duplicamos el primer subhotspot
                    continue;

                if (subAllUsedCount)
                {
                    if (!usedHotspotsDictionary[blockLetter].ContainsKey(screenName + "_" + itemName + "_" + subHotspotName))
                    {   
                        usedHotspotsDictionary[blockLetter].Add(screenName + "_" + itemName + "_" + subHotspotName, false);
                        count++;
                    }
                    else
                    {
                        Debug.LogError("[MAUAchievementsManager][LoadAllUsedCount] Item SubHotspot '" + blockLetter + "_" + screenName + "_" + itemName + "_" + subHotspotName + "' ya existe en el diccionario");
                    }
                }
            }
        }
        Debug.Log("[MAUAchievementsManager] Used items hotspots loaded");
    }

    /// <summary>
    /// Builds the key the loaders used, with "Items" in place of the screen code for item hotspots,
    /// and credits it. If the key also has an override, the target block and key are credited too.
    /// Without usedHotspotsDictionary, meaning before Initialize, nothing happens.
    /// </summary>
    private static void HotspotActivated(MAUHotspot hs) 
    {
        if (hs == null)
            return;
            
        if (usedHotspotsDictionary == null)
            return;

        if (string.IsNullOrEmpty(hs.ScreenCode))
            return;

        string blockLetter =  hs.ScreenCode[0].ToString();
        string itemScreenName = (hs.IsItemHotspot) ? "Items" : hs.ScreenCode;
        string hotspotName = itemScreenName + "_" + hs.FullName;

        HotspotActivated_Process(blockLetter, hotspotName);

        if (usedHotspotsOverrideDictionary.ContainsKey(hotspotName))
        {
            // Example: an override of "B_X01_door" credits block "B" with key "X01_door"; the
            // second character is skipped by Substring(2).
            blockLetter = usedHotspotsOverrideDictionary[hotspotName][0].ToString();
            hotspotName = usedHotspotsOverrideDictionary[hotspotName].Substring(2);
            
            HotspotActivated_Process(blockLetter, hotspotName);
        }
    }

    /// <summary>
    /// Acts only on a known key that is still false, so reopening a hotspot never counts twice. The
    /// platform hook runs before the counter and flag change.
    /// </summary>
    private static void HotspotActivated_Process(string blockLetter, string hotspotName) 
    { 
        if (usedHotspotsDictionary.ContainsKey(blockLetter) && usedHotspotsDictionary[blockLetter].ContainsKey(hotspotName) && !usedHotspotsDictionary[blockLetter][hotspotName]) 
        {            
            instance.PlatformDependentOnActivedHotspot(); 
            usedHotspotsCount[blockLetter]++;
            usedHotspotsDictionary[blockLetter][hotspotName] = true;
			
			Debug.Log("[MAUAchievementsManager] Activado HS: " + hotspotName + ", Total Activados [" + blockLetter + "]: " + usedHotspotsCount[blockLetter] + ", Total Bloque: " + usedHotspotsDictionary[blockLetter].Count + ", Porcentaje [" + blockLetter + "]: " + (GetHotspotsActivatedPercentajeInBlock(blockLetter) * 100).ToString("n2") + "%");

            // This check runs on every new activation in the block, so once the block reaches 90%
            // each further new hotspot increments the block variable again. For example, with 10
            // hotspots the 9th and the 10th each add one. GetVariable returns null if the current
            // slot has no such variable.
            if (GetHotspotsActivatedPercentajeInBlock(blockLetter) >= 0.9f) 
            {
                Debug.Log("[MAUAchievementsManager] Activados todos los hotspots del bloque " + blockLetter);                
                GetVariable("ALL_HOTSPOTS_BLOCK_" + blockLetter).Value++;
            }
        } 
    }

    /// <summary>
    /// Listener for HotspotOnOpen; the first parameter must be the MAUHotspot that was opened. It
    /// returns false in every case.
    /// </summary>
    static bool _OnHotspotActivated(GameEvent gameEvent, params object[] param) 
    {
        if (param.Length == 0)
            return false;

        HotspotActivated((MAUHotspot)param[0]);
        return false;
    }
    
    /// <summary>
    /// Default platform init starts loading the saved-games config as a coroutine on this
    /// component; Initialized stays false until that config exists.
    /// </summary>
    public virtual void PlatformDependentInit() 
    {
        StartCoroutine(MAUSavedGamesManager.Instance.LoadConfig());
    }

    public virtual void PlatformDependentOnLevelWasLoaded() 
    {
    }

    public virtual void PlatformDependentOnActivedHotspot() 
    {
    }

    #endregion

    #region OnChange

    /// <summary>
    /// Devuelve el archivo de logros del identificador especificado
    /// </summary>
    /// <param name="id">Identificador del logro</param>
    /// <returns></returns>
    public static MAUAchievement GetAchievement(string id)
    {
        // Linear search by id over the database list; returns null when the id is missing or there
        // is no database.
        for (int i = 0; i < achievements.Count; i++)
        {
            if (achievements[i].id == id)  
                return achievements[i];                
        }

        return null;
    }

    /// <summary>
    /// Devuelve la variable con el identificador especificado
    /// </summary>
    /// <param name="id">Identificador de la variable</param>
    /// <returns></returns>
    public static MAUAchievementVariable GetVariable(string id)
    {
        // Returns null when the current slot has no variable with that id.
        return variables.Find(x => x.m_id == id);
    }

    /// <summary>
    /// Incrementa el valor del contador de incidencias que le pasamos por parámetro
    /// </summary>
    /// <param name="incidentName">Nombre de la incidencia</param>
    /// <param name="value">Valor a incrementar en el contador de la incidencia</param>
    public static void IncrementIncident(string incidentName, int value = 1)
    {
        MAUIncidentInteger incident = null;
        if (!MAUSL.HasIncident(incidentName)) 
        {
            //El contador de incidencia no existe, inicializar a 0 y añadir el valor especificado
            incident = new MAUIncidentInteger(incidentName, 0);             
        }
        else 
        {
            //Cargamos la incidencia y la incrementamos
            incident = MAUWorld.Instance.GetIncident(incidentName) as MAUIncidentInteger;
            if (incident == null)
            {
                Debug.LogError("[MAUAchievementsManager] La incidencia " + incidentName + " no es de tipo Integer");
                return;
            }
        }
        
        incident.IncrementValue(value);
    }
    
    /// <summary>
    /// Devuelve la lista de variables SaneadAchievements Entendiendo el sanear como: "Eliminar todas las variables que no existan"
    /// </summary>
    /// <param name="variablesList">Lista de variables</param>
    /// <returns></returns>
    public static List<MAUAchievementVariable> SanityCheckVariables(List<MAUAchievementVariable> variablesList)
    {
        if (variablesList.Count == 0)
        {
            foreach (MAUAchievementVariable DBvariable in database.m_variablesList) 
                variablesList.Add(DBvariable.Clone());
            
            return variablesList;
        }
            
        //Agregamos todas las variables que no están
        foreach (MAUAchievementVariable DBvariable in database.m_variablesList) 
        {
            if (variablesList.Find(x => MAUAchievementVariable.Equals(x, DBvariable)) == null) 
            {   
                variablesList.Add(DBvariable.Clone());
            }
        }

        //Eliminamos todas las que no están en la base de datos
        List<string> toRemoveID = new List<string>();  
        foreach (MAUAchievementVariable variable in variablesList) 
        {   
            if (database.m_variablesList.Find(x => MAUAchievementVariable.Equals(x, variable)) == null) 
            {   
                toRemoveID.Add(variable.m_id);
            }
        }

        for (int i = 0; i < toRemoveID.Count; i++)
        {
            // Removes the first entry with that id; each collected id removes one entry.
            MAUAchievementVariable toRemove = variablesList.Find(x => x.m_id == toRemoveID[i]);
            if (toRemove != null)
                variablesList.Remove(toRemove);
        }

        return variablesList;
    }

    #endregion
    
    #region Events
    /// <summary>
    /// Recibe el aviso de actualización por parte de las variables
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    public static void OnUpdateVariable(MAUAchievementVariable variable) 
    {    
        if (instance != null)
            instance._OnUpdateVariable(variable);
    }

    /// <summary>
	/// Desbloquea el logro pasando a true su campo alcanzado y lo guarda en el perfil del jugador
	/// </summary>
	/// <param name="id">Identificador del Logro</param>
	public static void UnlockAchievement(string id) 
    {                
        GetAchievement(id).Unlock(); 
    }

    /// <summary>
    /// Recibe el aviso  de logro desbloqueado
    /// </summary>
    /// <param name="id"></param>
    public static void OnAchievementUnlocked(string id) 
    {
        // Requires Initialize to have set the instance first.
        instance._OnAchievementUnlocked(id);
    }

    /// <summary>
    /// Counts play time only while the world is loaded, outside the KickStart and Loading scenes,
    /// and with no storyboard or menu window showing. Each minute raises the MINUTE_COUNTER
    /// incident by one.
    /// </summary>
    public virtual void Update()
    {
        if(MAUWorld.isLoaded && SceneManager.GetActiveScene().name != "KickStart" && !MAUWorld.Instance.CurrentLoadedScene.Contains("KickStart") && !MAUWorld.Instance.CurrentLoadedScene.Contains("Loading") && !MAUWorld.Instance.UIController.IsStoryBoardOpened && !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
        {
            // The counter is reset to 0 rather than reduced by 60, and the increment happens on
            // the first frame after it passes 60. For example, at about 0.016 s per frame a minute
            // is counted roughly every 60.02 s of qualifying time.
            if (m_counter < 60)
                m_counter += Time.deltaTime;
            else
            {
                IncrementIncident("MINUTE_COUNTER");
                m_counter = 0;
            }
        }
    }

    
    /// <summary>
    /// Recibe el aviso de actualización de la incidencia que le hemos pasado por parámetro
    /// </summary>
    /// <param name="incident">Incidencia a actualizar</param>
    public static void IncidentActivatedTimesChanged(MAUIIncident incident) 
    {
        _OnUpdateVariable(GameEvent.IncidentChanged, incident);
    }
    
    /// <summary>
    /// Notificamos que se ha actualizado una variable a todos los logros
    /// </summary>
    /// <param name="variable">Variable actualizada</param>
    internal virtual void _OnUpdateVariable(MAUAchievementVariable variable)
    {
        foreach (MAUAchievement achiment in achievements)
        {
            if (achiment.ContainsVariable(variable.m_id) && !achiment.isUnlocked)
            {
                achiment.OnProgressUpdate();    
                Debug.Log("[MAUAchievementsManager] OnProgressUpdate: " + variable.m_id + " [" + variable.Value + "]");
            }
        }
    }

    /// <summary>
    /// Listener for IncidentChanged; the first parameter is cast to MAUIncidentObject, and its key
    /// selects which locked achievements update. It returns false in every case.
    /// </summary>
    static bool _OnUpdateVariable(GameEvent gameEvent, params System.Object[] param)
    {
        if (param == null || param.Length == 0)
            return false;

        MAUIncidentObject incident = (MAUIncidentObject)param[0];

        foreach (MAUAchievement achiment in achievements)
        {
            if (achiment.ContainsVariable(incident.IncidentKey) && !achiment.isUnlocked)
                achiment.OnProgressUpdate(); 
        }

        return false;
    }

    /// <summary>
    /// Notificamos que se ha desbloqueado un logro
    /// </summary>
    /// <param name="id">Identificador del logro</param>
    internal virtual void _OnAchievementUnlocked(string id) 
    {
        Debug.LogError("[MAUAchievementsManager] Achievement Unlocked: " + id);
    }

    #endregion

    #region Utility Stuff

    /// <summary>
    /// Returns -1 for a block that has no table, which tells it apart from a known block with 0
    /// opened.
    /// </summary>
    public static int GetHotspotsActivatedInBlock(string block)
    {
        if (!usedHotspotsCount.ContainsKey(block))
            return -1;

        return usedHotspotsCount[block];
    }
    
    /// <summary>
    /// Opened count divided by tracked entries in the block; for example, 9 opened of 10 gives 0.9.
    /// An unknown block gives 0.
    /// </summary>
    public static float GetHotspotsActivatedPercentajeInBlock(string block)
    {
        if (!usedHotspotsCount.ContainsKey(block) || !usedHotspotsDictionary.ContainsKey(block))
        {
            return 0;
        }

        return ((float)usedHotspotsCount[block] / (float)usedHotspotsDictionary[block].Count);
    }

    /// <summary>
    /// Flattens every block's entries into one array, visiting each block and then each of its
    /// keys, and records each entry's block so loading can put it back in the same place.
    /// </summary>
    private static ActivatedHotspot[] GetActivatedHotspotsArray()
    {
        if (usedHotspotsDictionary == null)
            return null;
        
        ActivatedHotspot[] activatedHotspotList = new ActivatedHotspot[totalHotspots];
        int j = 0;
        foreach (var bloque in usedHotspotsDictionary)
        {
            foreach (var hotspot in bloque.Value)
            {
                activatedHotspotList[j] = new ActivatedHotspot();
                activatedHotspotList[j].name = hotspot.Key;
                activatedHotspotList[j].activated = hotspot.Value;
                activatedHotspotList[j].block = bloque.Key;
                j++;
            }
        }
        return activatedHotspotList;
    }

    /// <summary>
    /// Merges a saved array into the tables. A known key just takes the saved flag, leaving
    /// counters untouched. An unknown key is added and increments both its block counter and
    /// totalHotspots, whatever its saved flag. Entries saved without a block fall back to the first
    /// character of the key.
    /// </summary>
    private static void LoadActivatedHotspotsArray(ActivatedHotspot[] hss)
    {
        if (hss == null)
            return;
        
        if (usedHotspotsDictionary == null)
            usedHotspotsDictionary = new Dictionary<string, Dictionary<string, bool>>();
        if (usedHotspotsCount == null)
            usedHotspotsCount = new Dictionary<string, int>();
            
        string blockLetter;
        for (int i = 0; i < hss.Length; i++)
        {
            blockLetter = (hss[i].block == null) ? hss[i].name[0].ToString() : hss[i].block;
            
            if (!usedHotspotsDictionary.ContainsKey(blockLetter))
                usedHotspotsDictionary.Add(blockLetter, new Dictionary<string, bool>());
            if (!usedHotspotsCount.ContainsKey(blockLetter))
                usedHotspotsCount.Add(blockLetter, 0);

            //Fix para eliminar la excepcion al hacer reseteos en el save
            //Puede hacer que afecten de manera inconsciente los porcentajes de visionado total de escenas
            if (usedHotspotsDictionary[blockLetter].ContainsKey(hss[i].name))
            {
                usedHotspotsDictionary[blockLetter][hss[i].name] = hss[i].activated;
            }
            else
            {
                usedHotspotsDictionary[blockLetter].Add(hss[i].name, hss[i].activated);
                usedHotspotsCount[blockLetter]++;
                totalHotspots++;
            }
        }
    }

    /// <summary>
    /// One entry per block counter, in dictionary enumeration order.
    /// </summary>
    private static BlockActivatedHotspots[] GetBlockActivatedHotspotsArray()
    {
        if (usedHotspotsCount == null)
            return null;
        
        BlockActivatedHotspots[] BlockActivatedHotspotsList = new BlockActivatedHotspots[usedHotspotsCount.Count];
        int j = 0;
        foreach (var block in usedHotspotsCount)
        {
            BlockActivatedHotspotsList[j] = new BlockActivatedHotspots();
            BlockActivatedHotspotsList[j].block = block.Key;
            BlockActivatedHotspotsList[j].count = block.Value;
            j++;
        }
        return BlockActivatedHotspotsList;
    }

    /// <summary>
    /// Overwrites or adds each saved block counter; blocks not in the array keep their current
    /// value.
    /// </summary>
    private static void LoadBlockActivatedHotspotsArray(BlockActivatedHotspots[] bhss)
    {
        if (bhss == null)
            return;

        if (usedHotspotsCount == null)
            usedHotspotsCount = new Dictionary<string, int>();

        for (int i = 0; i < bhss.Length; i++)
        {
            if (usedHotspotsCount.ContainsKey(bhss[i].block))
            {
                usedHotspotsCount[bhss[i].block] = bhss[i].count;
            }
            else
            {
                usedHotspotsCount.Add(bhss[i].block, bhss[i].count);
            }
        }
    }

    public static AchievementActivatedHotspots GetAchievementActivatedHotspots()
    {
        return new AchievementActivatedHotspots() { activatedHotspots = GetActivatedHotspotsArray(), blockActivatedHotspots =  GetBlockActivatedHotspotsArray() };
    }

    /// <summary>
    /// Counters are restored before the flags, so counters of already-known hotspots come from the
    /// saved block array. Only keys new to the table add to those counters.
    /// </summary>
    public static void LoadAchievementActivatedHotspots(AchievementActivatedHotspots obj)
    {
        if (obj != null)
        {
            LoadBlockActivatedHotspotsArray(obj.blockActivatedHotspots);
            LoadActivatedHotspotsArray(obj.activatedHotspots);
        }
    }

    /// <summary>
    /// Maps the current block letter to a rich-presence row and returns its text in the current
    /// language. B, C, D, F, H, M and N all share the Paris row. A null block or any unlisted
    /// letter falls through to the Main row.
    /// </summary>
    public static string getPresenceString()
    {
        if(MAUWorld.Instance.CurrentLoadedBlock != null)
        {
            switch(MAUWorld.Instance.CurrentLoadedBlock)
            {
                case 'A':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Villar", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'B':
                case 'C':
                case 'D':
                case 'M':
                case 'N':
                    return  MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Paris", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'E':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Brigida", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'F':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Paris", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'G':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Atlantic", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'H':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Paris", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'I':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "NewYork", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'J':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Inverloch", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                case 'K':
                    return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Amsterdam", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
                default:
                    break;
                
            }
        } 

        return MAUWorld.Instance.Script.GetRow("X60","RichPresence", "Main", "Enable", 1).GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
    }
        #endregion
}
