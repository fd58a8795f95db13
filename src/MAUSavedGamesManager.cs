#pragma warning disable 219

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clase para manejar el save y el load del juego
/// </summary>
public class MAUSavedGamesManager : MonoBehaviour
{
    #region Constants
    public const int MAX_SLOTS = 4;
    public const string SAVE_GAME_NAME = "YesterdayOriginsSaveGame";
    public const string CONFIG_FILE_NAME = "YesterdayOriginsConfig";
    public const float THREAD_TIMEOUT = 8f;
    #endregion

    /// <summary>
    /// Selects BinaryFormatter with ".yo" files, or XmlSerializer with ".xml" files. Saving,
    /// loading and both path builders all depend on it.
    /// </summary>
    private bool binaryMode = true;

    #region Attributes
    protected static MAUSavedGamesManager instance = null;
    protected static Dictionary<string, MAUSaveCheckpoint> checkpoints = new Dictionary<string, MAUSaveCheckpoint>();
    /// <summary>
    /// Keyed by save name, while checkpoints is keyed by the cleaned incident code.
    /// </summary>
    protected static Dictionary<string, MAUSaveGame> savedCheckpoints = new Dictionary<string, MAUSaveGame> ();
    protected bool m_bLoading = false;
	protected bool m_bSavingGame = false;
	protected bool m_busy = false;
	protected bool m_writingToDisk = false;
	protected bool m_preparing = false;
	protected bool m_slotsLoaded = false;
	/// <summary>
	/// Slot number, 1-based. It names the save file and selects the in-memory slot.
	/// </summary>
	protected static int s_iLoadSlot = 1;
    protected Thread m_thread = null;
    protected Thread m_threadWriting = null;
    protected bool m_threadComplete = false;
    protected static Dictionary<int, MAUSaveGameSlot> savedSlots = new Dictionary<int, MAUSaveGameSlot>();
    protected readonly string m_strSaveVersion = "1.0";
    protected MAUSaveConfig m_config = null;
	protected byte[] m_currentScreenshot = null;
	protected byte[] m_autoSaveScreenshot = null;
	/// <summary>
	/// Name used for every autosave. LoadCheckpoints excludes it from the checkpoint table.
	/// </summary>
	public string autoSaveGameTag = "X99_Savegame_1";
    protected Mutex m_mutex = new Mutex();
    protected MAUSaveGameSlot m_memorySlot = null;
    protected MAUSaveGame gameToLoad = null;
    public static string persistentDataPath;
    private static bool initialized = false;

    /// <summary>
    /// Set to the 1-based slot whose file failed to load; the last failure wins. -1 means no
    /// failure was recorded.
    /// </summary>
    public int m_corruptedSlot = -1;

    #endregion

    #region Properties
    /// <summary>
    /// Retorna si el SGManager esta cargado
    /// </summary>
    public static bool isLoaded
    {
        get
        {
            return (instance != null);
        }
    }
	
	/// <summary>
	/// Retorna la unica instancia del manejador
	/// </summary>
	public static MAUSavedGamesManager Instance
	{
		get
		{
			return instance;
		}
	}

    /// <summary>
    /// Si esta cargando o no
    /// </summary>
    public bool isLoading
	{
		get
		{
			return m_bLoading;
		}
	}

    /// <summary>
    /// Si esta guardando o no
    /// </summary>
    public bool isSavingGame
	{
		get
		{
			return m_bSavingGame;
		}
	}

    public bool isBusy
    {
        get
        {
            return m_busy;
        }
    }

    public bool isWritingToDisk
    {
        get
        {
            return m_writingToDisk;
        }
    }

    public bool isPreparingSave
    {
        get
        {
            return m_preparing;
        }
    }

    /// <summary>
    /// Si los slots estan cargados o no
    /// </summary>
    public bool SlotsAreLoaded
	{
		get
		{
			return m_slotsLoaded;
		}
	}

    /// <summary>
    /// Se regresa que slot esta seleccionado
    /// </summary>
    public int SelectedSlot
	{
		get
		{
			return s_iLoadSlot;
		}
	}

    /// <summary>
    /// Se regresa un slot de game
    /// </summary>
    public MAUSaveGameSlot GetSlot(int slot)
    {
        if (savedSlots.Count > 0)
        {
            if (savedSlots.ContainsKey(slot))
                return savedSlots[slot];
        }
        return null;
    }

    /// <summary>
    /// Se regresa el slot actual
    /// </summary>
    public MAUSaveGameSlot currentSlot
    {
        get
        {
            return GetSlot(s_iLoadSlot);
        }
    }

    /// <summary>
    /// Se regresa el nombre del archivo actual
    /// </summary>
    protected static string currenFileName
    {
        get
        {
            // For slot 2 this gives "YesterdayOriginsSaveGame2", with no directory or extension.
            return SAVE_GAME_NAME + s_iLoadSlot;
        }
    }

    /// <summary>
    /// Se regresa la configuracion de la aplicacion
    /// </summary>
    public MAUSaveConfig config
    {
        // The config is created lazily, and creating it also writes it to disk.
        get
        {
            if (m_config == null)
            {
                GenerateConfig();
            }

            return m_config;
        }
    }

    /// <summary>
    /// Reads and writes go through the current slot; with no current slot the getter returns null
    /// and the setter does nothing.
    /// </summary>
    protected MAUSaveGame autoSaveGame
    {
        get
        {
            if (currentSlot == null)
                return null;

            return currentSlot.autoSaveGame;
        }
        set
        {
            if (currentSlot != null)
            {
                currentSlot.autoSaveGame = value;
            }
        }
    }

    /// <summary>
    /// Se regresa el diccionario de las incidencias pendientes de configurar
    /// </summary>
    public Dictionary<string, MAUIncidentObject> PendingIncidents
    {
        get
        {
            return pendingIncidents;
        }
    }

    #endregion

    #region Methods 

    private void Awake()
    {
    }

    /// <summary>
    /// Primer metodo llamado para inicializar el SAvedGamesManager
    /// </summary>
    public static IEnumerator Initialize()
	{
        if (initialized)
            yield break;

		if (instance == null)
		{
            if (Application.platform == RuntimePlatform.PS4)
            {
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUSavedGamesManager_PS4>();
            }
            else if (Application.platform == RuntimePlatform.XboxOne)
            {
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUSavedGamesManager_XboxOne_Connected>();
            }
            else if (Application.platform == RuntimePlatform.Switch)
            {
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUSavedGamesManager_Switch>();
            }
            else
            {
                instance = MAUWorld.Instance.gameObject.AddComponent<MAUSavedGamesManager>();
            }
		}

		persistentDataPath = Application.persistentDataPath;

        instance.LoadCheckpoints();

        MAUMessaging.AddListener(GameEvent.ProgressIncidentChanged, instance.OnIncidentChanged);

        yield return instance.StartCoroutine(instance.LoadConfig());
		
		if(Application.platform != RuntimePlatform.XboxOne && Application.platform != RuntimePlatform.Switch)
        {
            yield return instance.StartCoroutine(instance.LoadSlots());
        }

        memorySlotWriterCoroutine = instance.StartCoroutine(instance.MemorySlotWriter());

        initialized = true;
	}

	protected virtual void OnDestroy()
	{
        MAUMessaging.RemoveListener(GameEvent.ProgressIncidentChanged, OnIncidentChanged);

        if (memorySlotWriterCoroutine != null)
        {
            StopCoroutine(memorySlotWriterCoroutine);
            memorySlotWriterCoroutine = null;
        }
	}

    public static Coroutine memorySlotWriterCoroutine = null;

    void LoadCheckpoints ()
    {
        if (MAUWorld.Instance != null)
        {
            foreach (var scriptString in MAUWorld.Instance.Script.GeneralStringsDictionary)
            {
                // Limpiamos
                string incidentKey = scriptString.Value.Key.Replace(" ", string.Empty).
                    Replace("\n", string.Empty).
                    Replace("\r", string.Empty).
                    Replace("\t", string.Empty);

                // The autosave tag is never registered as a checkpoint. Only keys containing
                // "Savegame" with a non-empty incident code are kept.
                if (incidentKey != autoSaveGameTag)
                {
                    // Si comienza con Savegame...
                    if (incidentKey.Contains("Savegame"))
                    {
                        // Limpiamos las incidencias
                        string incidentCode = scriptString.Value.ScriptCode.Replace(" ", string.Empty).
                            Replace("\n", string.Empty).
                            Replace("\r", string.Empty).
                            Replace("\t", string.Empty);

                        // Comprobamos que no este vacia
                        if (incidentCode != string.Empty)
                        {
                            // When two keys share one incident code, the first one registered is
                            // kept and the later one is only logged.
                            if (checkpoints.ContainsKey(incidentCode))
                            {
                                UnityEngine.Debug.LogError("[MAUSavedGamesManager_LoadCheckpoints] El SaveGameCheckpoint '" + incidentKey + "' tiene la misma incidencia que '" + checkpoints[incidentCode].m_Key + "'!");
                            }   
                            else
                            {
                                UnityEngine.Debug.Log("[MAUSavedGamesManager_LoadCheckpoints] " + incidentKey + " - " + incidentCode);
                                checkpoints.Add(incidentCode, new MAUSaveCheckpoint(incidentKey, incidentCode));
                            }
                        }
                        else
                            UnityEngine.Debug.Log("[MAUSavedGamesManager_LoadCheckpoints] El SaveGameCheckpoint '" + incidentKey + "' no tiene codigo de incidencia");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects param[0] to be the incident key as a string and param[1] the provoked flag as a
    /// bool. A key registered as a checkpoint saves under that checkpoint's name. Any other key
    /// passes an empty name, which saves only when provoked is true. A key containing "_InitBlock"
    /// marks the start of a block. Always returns false.
    /// </summary>
    bool OnIncidentChanged(GameEvent gameEvent, object[] param)
    {
        if (param != null && param.Length > 0)
        {
            string key = (string)param[0];
            bool provoked = (bool)param[1];

            if (key == null)
                return false;

            // Comprobamos que sea de los de punto de guardado
            if (checkpoints.ContainsKey(key))
            {
                UnityEngine.Debug.Log("[MAUSavedGamesManager] Salvando partida en checkpoint: '" + checkpoints[key].m_Key + "'. Inicio de bloque? " + (key.Contains("_InitBlock") ? "SI" : "NO"));

                SaveGame(checkpoints[key].m_Key, provoked, key.Contains("_InitBlock"));
            }
            // Si no es, entonces hacemos el autosave
            else
                SaveGame(string.Empty, provoked, key.Contains("_InitBlock"));
        }
        else
            UnityEngine.Debug.LogError("[MAUSavedGamesManager] OnIncidentChanged requiere un parametro");

        return false;
    }

    public virtual string[] GetCheckpointNames()
    {
        UnityEngine.Debug.Log("[MAUSavedGamesManager] savedCheckpoints.Count=" + savedCheckpoints.Count);
        
        string[] Result = new string[savedCheckpoints.Count];

        int contador = 0;
        foreach(string key in savedCheckpoints.Keys)
            Result[contador++] = key;

        return Result;
    }

    /// <summary>
    /// Se genera un slot apartir del estado actual
    /// </summary>
    protected MAUSaveGameSlot GenerateCurrentStateSlot()
    {
		MAUSaveGameSlot l_outputObject = new MAUSaveGameSlot();
       
		// Primero configuramos los datos del saved game
		l_outputObject.SaveGameVersion = m_strSaveVersion;

        // Tercero guardamos el value de las propiedades (get/set)
        l_outputObject.GameProgress = MAUProgress.Instance.HighestProgress;
		// el último screenshot que se capturó y lo guardamos como auto save
		m_autoSaveScreenshot = m_currentScreenshot;
		l_outputObject.autoSaveGameScreenshot = m_autoSaveScreenshot;
		l_outputObject.SetCheckpoints(savedCheckpoints);
		l_outputObject.SetAutoSave(autoSaveGame);

		// Guardamos los settings de los TUTORIALES
		l_outputObject.SetTutorialFlags(MAUTutorial.Instance.flags);

		// El userSetting con la info de cada slot
		if (currentSlot.UserSettings == null)
		{
			currentSlot.UserSettings = new MAUUserSettings ();
		}
		currentSlot.UserSettings.Prepare();
		l_outputObject.SetUserSettings(currentSlot.UserSettings);

        l_outputObject.m_achievementsVariablesList = MAUAchievementsManager.SanityCheckVariables(currentSlot.m_achievementsVariablesList);
        l_outputObject.m_achievementsActivatedHotspots = MAUAchievementsManager.GetAchievementActivatedHotspots();

        //FIX DEL CONTEO DE ITEMS OBTENIDOS
        for (int i = 0; i < currentSlot.m_itemsCollected.Count; i++)
        {
            l_outputObject.m_itemsCollected.Add(currentSlot.m_itemsCollected[i]);
        }

        return l_outputObject;
	}

    /// <summary>
    /// Se genera una nueva config
    /// </summary>
    protected void GenerateConfig()
    {
        UnityEngine.Debug.Log("[MAUSavedGamesManager] Creando config... ");
        m_config = new MAUSaveConfig();

        // Sanity check for Achievements
        m_config.CheckSanityAchievements();

        // Guardamos la config como nueva
        SaveConfig();
    }

    /// <summary>
    /// Se guarda la información en memoria, hilo separado
    /// </summary>
    void SaveToMemory()
	{
        m_busy = true;

        // Generamos la copia en memoria
        savedSlots[s_iLoadSlot] = GenerateCurrentStateSlot();

		// Solo salvamos en disco cuando la copia en memoria ya está lista, evitar asíncronos no deseados
		MAUSaveGameSlot memorySlotCopy = GenerateCurrentStateSlot();

		// The mutex guards only this handoff. If the writer has not yet taken the previous slot,
		// that slot is replaced, so only the newest state reaches disk.
		m_mutex.WaitOne();
		m_memorySlot = memorySlotCopy;
		m_mutex.ReleaseMutex ();

        m_busy = false;
    }

    /// <summary>
    /// Runs on m_threadWriting. The target path is taken from SelectedSlot at write time. The
    /// config is written after the slot, and m_writingToDisk is cleared last, because that flag
    /// releases MemorySlotWriter. A null slot only clears the flag.
    /// </summary>
    protected virtual void SaveToDisk(MAUSaveGameSlot memorySlot)
    {
        if (memorySlot == null)
        {
            UnityEngine.Debug.LogError("[MAUSavedGamesManager][SaveToDisk] Error, el memory slot es nulo");
            m_writingToDisk = false;
            return;
        }

        // Luego guardamos en disco
        if (!binaryMode)
        {
            XmlSerializer l_serializer = new XmlSerializer(typeof(MAUSaveGameSlot));
            using (TextWriter writer = new StreamWriter(GetSaveFilePath(SelectedSlot)))
            {
				l_serializer.Serialize(writer, memorySlot);
            }
        }
        else
        {
            // File.Create truncates any existing save for this slot before writing.
            using (FileStream file = File.Create(GetSaveFilePath(SelectedSlot)))
            {
                BinaryFormatter bf = new BinaryFormatter();

				bf.Serialize(file, memorySlot);
            }
        }

        // Guardamos la config del sgmanager
        Instance.SaveConfig();

        // Se manda mensaje de que se guardo la partida
        MAUMessaging.Send(GameEvent.SavedGame);

        m_writingToDisk = false;
    }

    /// <summary>
    /// Se debe de guardar la config en disco
    /// </summary>
    public virtual void SaveConfig()
    {
        if (m_config != null)
        {
            m_config.CheckSanityAchievements();

            if (binaryMode)
            {
                using (FileStream file = File.Create(GetConfigFilePath()))
                {
                    BinaryFormatter bf = new BinaryFormatter();

                    bf.Serialize(file, m_config);
                }
            }
            else
            {
                XmlSerializer l_serializer = new XmlSerializer(typeof(MAUSaveConfig));
                using (TextWriter writer = new StreamWriter(GetConfigFilePath()))
                {
                    l_serializer.Serialize(writer, m_config);
                }
            }
        }
    }

    /// <summary>
    /// Only works when the "A90_Savegame_1" checkpoint exists and no save is in progress. That
    /// checkpoint's save game becomes the autosave.
    /// </summary>
    public void SetAutoSaveEndGame()
    {
        if (savedCheckpoints.ContainsKey("A90_Savegame_1"))
        {
            if (m_bSavingGame)
            {
                UnityEngine.Debug.LogError("[MAUSavedGamesManager] Hay un hilo de salvado en curso, no se puede guardar en estos momentos :(");
                return;
            }

            StartCoroutine(SetAutoSaveEndGame_Coroutine());
        }
    }

    IEnumerator SetAutoSaveEndGame_Coroutine()
    {
        m_bSavingGame = true;

        autoSaveGame = savedCheckpoints["A90_Savegame_1"];

		yield return StartCoroutine(DumpToDisk());

        m_thread = null;

        // Se desbloquean los punteros
        m_bSavingGame = false;

        UnityEngine.Debug.LogWarning("[MAUSavedGamesManager] Fin del juego. Dejando autoguardado al principio :)");
    }

    /// <summary>
    /// Guardado tras el cambio de escena
    /// </summary>
    public void AutoSaveSceneChanged()
    {
        // No autosave is made when there is no previous scene.
        if (MAUWorld.Instance.PreviousLoadedScene != string.Empty)
            AutoSave();
    }

    /// <summary>
    /// Guardado tipo quick save de 1.4
    /// </summary>
	public void AutoSave()
	{
	}

	/// <summary>
	/// An empty checkpoint name with autoSave false has nothing to save. SaveCoroutine sets
	/// m_bSavingGame before its first yield, and StartCoroutine runs up to that point at once. So a
	/// second call in the same frame is rejected.
	/// </summary>
	public virtual void SaveGame(string checkpointName, bool autoSave, bool isInitOfBlock = false)
	{
		if (checkpointName == string.Empty && !autoSave)
			return;
		
		if (m_bSavingGame)
		{
			UnityEngine.Debug.LogError("[MAUSavedGamesManager] Hay un hilo de salvado en curso, no se puede guardar en estos momentos :(");
			return;
		}

		StartCoroutine(SaveCoroutine(checkpointName, autoSave, isInitOfBlock));
	}

    /// <summary>
    /// Prepare runs on a thread and is polled every frame. If it takes more than THREAD_TIMEOUT (8
    /// s) of accumulated Time.deltaTime, the save is aborted. The autosave is stored under
    /// autoSaveGameTag. When a checkpoint name is also given, a second save game is built from the
    /// prepared one with QuickPrepare instead of running Prepare again.
    /// </summary>
    protected virtual IEnumerator SaveCoroutine(string checkpointName, bool autoSave, bool isInitOfBlock)
	{
		MAUTimer.Begin("SaveGame_ToMemory");

		// Se bloquean los save
		m_bSavingGame = true;

		// Se manda mensaje de que se esta guardando la partida
		MAUMessaging.Send(GameEvent.SavingGame);

		MAUSaveGame saveGame = new MAUSaveGame(autoSave ? autoSaveGameTag : checkpointName, isInitOfBlock);

		float timer = 0;
		m_preparing = true;
		m_thread = new Thread(saveGame.Prepare);
		m_thread.Start();

		while (!saveGame.prepareCompleted)
		{
			yield return null;

			timer += Time.deltaTime;
			if (timer > THREAD_TIMEOUT)
			{
				AbortSaveThreads("TIMEOUT: Abortando salvado al hacer Prepare");
				yield break;
			}
		}
		m_preparing = false;

		m_thread = null;

		// Se copia el savegame para la autoguardada
		if (autoSave)
		{
			autoSaveGame = saveGame;

			// Si ademas se guarda como checkpoint tambien, copiamos el save guardado como autoguardado para crear el checkpoint... el objeto "autosave" tipo "Prepared" mas rápido.
			if (checkpointName != string.Empty)
			{
				MAUSaveGame checkpointSaveGame = new MAUSaveGame(checkpointName, isInitOfBlock);
				checkpointSaveGame.QuickPrepare(saveGame);
				savedCheckpoints [checkpointName] = checkpointSaveGame;
			}
		}// Si no, salvamos el checkpoint que nos han pedido
		else if (checkpointName != string.Empty)
		{		
			savedCheckpoints [checkpointName] = saveGame;
		}
		
		yield return StartCoroutine(DumpToDisk());

		m_thread = null;

		// Se desbloquean los punteros
		m_bSavingGame = false;

		// At this point the slot has only been handed to the writer; the disk write happens later
		// in MemorySlotWriter.
		UnityEngine.Debug.Log("[MAUSavedGamesManager] Game on memory! [Checkpoint: " + (checkpointName != string.Empty ? checkpointName : "NO") + "] [AutoSaved: " + (autoSave ? "YES" : "NO") + "]");

		MAUTimer.End("SaveGame_ToMemory");
	}

	/// <summary>
	/// Unlike SaveGame, the flag is set here before the coroutine starts.
	/// </summary>
	public virtual void SaveUserSettings()
	{
		if (m_bSavingGame)
		{
			UnityEngine.Debug.LogError("[MAUSavedGamesManager] Hay un hilo de salvado en curso, no se puede guardar en estos momentos :(");
			return;
		}
		
		m_bSavingGame = true;
		StartCoroutine(SaveUserSettingsCoroutine());
	}

	/// <summary>
	/// Only the user settings are refreshed, but DumpToDisk still regenerates and rewrites the
	/// whole slot.
	/// </summary>
	protected virtual IEnumerator SaveUserSettingsCoroutine()
	{		
		MAUTimer.Begin("SaveUserSettings_ToMemory");

		// Se manda mensaje de que se esta guardando la partida
		MAUMessaging.Send(GameEvent.SavingGame);

		if (currentSlot.UserSettings == null)
		{
			currentSlot.UserSettings = new MAUUserSettings ();
		}
		currentSlot.UserSettings.Prepare();

		yield return StartCoroutine(DumpToDisk());

        m_thread = null;

        // Se desbloquean los punteros
        m_bSavingGame = false;

		UnityEngine.Debug.Log("[MAUSavedGamesManager] User Settings Saved");

		MAUTimer.End("SaveUserSettings_ToMemory");
	}

    /// <summary>
    /// Se invoca el metodo para guardar los datos en disco y en memoria
    /// </summary>
    IEnumerator DumpToDisk()
    {        
        // Tiempo minimo de espera de cada hilo pesado
        float timeCounter = 0;

        // Se indica que se esta trabajando 
        m_busy = true;

        // Primero en un hilo se crea y guarda el estado físico del juego
        m_thread = new Thread(SaveToMemory);
        m_thread.Start();

        // Esperamos a que acabe
        while (m_busy)
        {
            yield return null;
                            
            timeCounter += Time.deltaTime;
            if (timeCounter > THREAD_TIMEOUT)
            {
                AbortSaveThreads("TIMEOUT: Abortando salvado al hacer SaveToMemory");
                yield break;
            }
        }
    }

    /// <summary>
    /// Rutina de guardado en disco
    /// </summary>
    protected IEnumerator MemorySlotWriter()
    {
        MAUSaveGameSlot tempMemorySlot = null;

        while (true)
        {
            m_mutex.WaitOne();

            // Comprobamos si hay algo en el buffer
            if (m_memorySlot != null)
            {
                tempMemorySlot = m_memorySlot;
                m_memorySlot = null;
            }

            m_mutex.ReleaseMutex();

            if (tempMemorySlot != null)
            {
				MAUTimer.Begin("SaveGame_ToDisk");

                m_writingToDisk = true;

                bool connectionFailed = false;

				if (!connectionFailed)
				{
					m_threadWriting = new Thread(() =>
					{
						// SaveToDisk clears m_writingToDisk itself on success. On an exception the
						// catch must clear it, or the wait loop below would never end.
						try
						{
							SaveToDisk(tempMemorySlot);
						}
						catch (Exception e)
						{
							UnityEngine.Debug.LogError("[MAUSavedGamesManager][SaveToDisk] Error: " + e);
							m_writingToDisk = false;
						}
					});
					m_threadWriting.Start();

					while (m_writingToDisk)
					{
						yield return null;
					}
				}
				else
				{
					m_writingToDisk = false;
				}

                tempMemorySlot = null;

				MAUTimer.End("SaveGame_ToDisk");
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Only m_thread is aborted. Clearing both flags lets new saves be accepted again.
    /// </summary>
    protected virtual void AbortSaveThreads(string msg)
    {
        UnityEngine.Debug.LogWarning("[MAUSavedGamesManager][AbortSaveThreads] " + msg);

        // Matamos el thread
        if (m_thread != null)
        {
            m_thread.Abort();
            m_thread = null;
        }

        // Se notifica que se libera el uso
        m_busy = false;

        // Se indica que no se esta salvando el juego
        m_bSavingGame = false;
    }

    /// <summary>
    /// Proceso de toma de captura
    /// </summary>
	public virtual IEnumerator Capture(float delay = 1f)
    {
		yield return new WaitForSeconds(delay);
		Texture2D screenShot = MAUWorld.Instance.Veil.TakeScreenshotToTexture2D();
		m_currentScreenshot = screenShot.EncodeToPNG();
        UnityEngine.Object.Destroy(screenShot);
    }

    public virtual bool HasAutoSave()
    {
        return (autoSaveGame != null);
    }

    /// <summary>
    /// Carga el quick save
    /// </summary>
    public virtual void LoadAutoSaveGame()
    {
        LoadGame(autoSaveGameTag);
    }

	/// <summary>
	/// Resolves the save before changing any state; an unknown name only logs. The actual restore
	/// happens after the Loading scene opens, through OnLevelWasLoaded and LoadGameCoroutine.
	/// </summary>
	public virtual void LoadGame(string saveName)
	{
        gameToLoad = null;

		if (saveName == autoSaveGameTag)
		{
            if (autoSaveGame != null)
            {
                gameToLoad = autoSaveGame;
            }
        }
        else if (savedCheckpoints.ContainsKey(saveName))
        {
            gameToLoad = savedCheckpoints[saveName];
        }

        if (gameToLoad == null)
        {
            UnityEngine.Debug.LogError("[MAUSavedGamesManager] La partida que se intenta cargar no existe :(");
            return;
        }

        // Cerramos historias contadas e inventario TF-740
        MAUMessaging.Send(GameEvent.LoadingGame);

        // Se para el tutorial
        MAUTutorial.Instance.StopTutorial();

        MAUTimer.Begin("LoadGame");

		// Se indica que se esta cargando
		m_bLoading = true;

        // Se esconde el menu y se saca el cursor
		if (MAUWorld.Instance != null)
		{
			MAUMessaging.Send(GameEvent.ShowUIButtons, false);
			MAUWorld.Instance.UIController.UIButtonsLocked = true;
			MAUSL.LockInputAndHideCursor();
		}

		StartCoroutine(OpenLoadingScene());
	}

    /// <summary>
    /// Se fuerza a carga la escena del Loading
    /// </summary>
    protected virtual IEnumerator OpenLoadingScene()
    {
		// Cerramos la uistoryboard si estaba abierta
		if (MAUWorld.Instance.UIController.IsStoryBoardOpened)
		{
			MAUWorld.Instance.UIController.StoryBoard.Hide(true);
		}

		// The 0.5 s wait lets the 0.3 s fade finish before the scene switch.
		MAUWorld.Instance.Veil.FadeOut(0.3f);
		yield return new WaitForSeconds(.5f);
		MAUWorld.Instance.OpenScene("Loading|0", true);
	}
	
    /// <summary>
    /// The restore only starts in the "Loading" scene, when not heading to the main menu and while
    /// MAUMain is disabled.
    /// </summary>
    protected virtual void OnLevelWasLoaded(int _iLevel)
    {
        // Si estamos en el menu principal, no hacemos nada
        if (MAUWorld.Instance.UIController.MenuWindowManager.GoingToMainMenu)
            return;

        // Si es la escena correcta, cargamos el save game
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Loading") && !MAUMain.isEnabled)
        {
            StartCoroutine(LoadGameCoroutine());
        }
	}

    /// <summary>
    /// Runs once the Loading scene is active and gameToLoad has survived the scene change. World,
    /// inventory, hotspots, incidents and pending incidents are reset before the saved values are
    /// applied.
    /// </summary>
    protected virtual IEnumerator LoadGameCoroutine()
    {
        UnityEngine.Debug.Log("[MAUSavedGamesManager] Loading saved game: " + gameToLoad.SaveName);

        MAUWorld.Instance.ResetAll();

        // Primero volvemos a poner a 0 todo
        MAUProgress.Instance.CurrentProgress = gameToLoad.CurrentProgress;
        MAUInventoryManager.Instance.Clear();
        MAUHotspotManager.Instance.ResetAll();
        MAUWorld.Instance.RemoveAllIncidents();
        pendingIncidents.Clear();

        // Current Player
        MAUWorld.Instance.CurrentPlayerControl = gameToLoad.CurrentPlayer;

        // Reiniciamos las incidencias de progresos
        UnityEngine.Debug.Log("[MAUSavedGamesManager] Number of progress incidents: " + gameToLoad.ProgressIncidents.Length);

        yield return StartCoroutine(MAUProgress.Instance.ResetAllProgressIncidents());

        // Progress incidents are applied in batches so the frame is not blocked. The first yield
        // comes after 20 updates, then after every 10. With 45 incidents it yields after the 20th,
        // 30th and 40th.
        int kkk = 20;
        for(int i=0; i< gameToLoad.ProgressIncidents.Length; i++)
        {
            MAUProgress.Instance.UpdateIncidentValue(gameToLoad.ProgressIncidents[i].m_Key, gameToLoad.ProgressIncidents[i].m_Reached);

            kkk--;
            if (kkk <= 0)
            {
                kkk = 10;
                yield return null;
            }
        }

        // Reiniciamos las incidencias de tipo mundo
        UnityEngine.Debug.Log("[MAUSavedGamesManager] Number of incidents: " + gameToLoad.Incidents.Length);
        // World incidents yield every 20. They are cloned so the stored save game stays unchanged
        // if it is loaded again.
        kkk = 20;
        for (int i = 0; i < gameToLoad.Incidents.Length; i++)
        {
            MAUWorld.Instance.RegisterIncident(gameToLoad.Incidents[i].Clone());

            kkk--;
            if (kkk <= 0)
            {
                kkk = 20;
                yield return null;
            }
        }

        // true hasta el ulitmo segundo del cargado, si es false a veces no se carga la escena
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;

        // Se desbloquea click isquiero en cargados (hay incidencias que interactuan con estos bools y hay que dejarlos bien saneados)
        MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = false;
        MAUViewportManager.Instance.AvoidCloseViewportWithClick = false;

        UnityEngine.Debug.Log("[MAUSavedGamesManager] Loaded succesfully!");
        
        MAUMessaging.Send(GameEvent.LoadedGame);

        // The listener is registered before OpenScene so it is already in place when the new scene
        // applies its settings.
        MAUMessaging.AddListener(GameEvent.SceneSettingsApplied, OnSceneSettingsApplied, true);

        // Fondo en negro para que no se vea la nueva escena hasta aplicar la posición del player
        MAUWorld.Instance.Veil.FadeOut(0f, 0f);

        yield return null; // Es necesario un frame de delay despues del FadeOut

        // An EntryPoint of -1 opens the level by name alone. Any other value is appended after
        // "|", for example "Level|3".
        MAUWorld.Instance.OpenScene(gameToLoad.CurrentLevel + (gameToLoad.EntryPoint == -1 ? string.Empty : "|" + gameToLoad.EntryPoint), false);
    }

    /// <summary>
    /// The position and rotation arrays are indexed 0 for player one and 1 for player two, so two
    /// entries are needed whenever PlayerTwo exists. The agent is disabled while the transform is
    /// set directly and re-enabled afterwards. When the saved position or rotation is null,
    /// placement is skipped.
    /// </summary>
    protected virtual bool OnSceneSettingsApplied(GameEvent gameEvent, object[] param)
    {
        MAUWorld.Instance.ChangePlayerControl(gameToLoad.CurrentPlayer);

        if (gameToLoad.PlayerPosition != null && gameToLoad.PlayerRotation != null)
        {
            // Player 1
            if (MAUSceneSettings.Instance.PlayerOne != null)
            {
                MAUSceneSettings.Instance.PlayerOne.LockMovement(true);
                if (MAUSceneSettings.Instance.PlayerOne.agent != null)
                    MAUSceneSettings.Instance.PlayerOne.agent.enabled = false;

                MAUSceneSettings.Instance.PlayerOne.transform.position = gameToLoad.PlayerPosition[0].V3;
                MAUSceneSettings.Instance.PlayerOne.transform.rotation = gameToLoad.PlayerRotation[0].Q;

                if (MAUSceneSettings.Instance.PlayerOne.agent != null)
                    MAUSceneSettings.Instance.PlayerOne.agent.enabled = true;
                MAUSceneSettings.Instance.PlayerOne.LockMovement(false);

                // Forzar update "suave" del escalado del objeto, en caso de que se esté usando el script MAURescaler pero sin falsear el escalado inicial asignado en el editor.
                MAURescaler rescaler = MAUSceneSettings.Instance.PlayerOne.GetComponent<MAURescaler>();
                if (rescaler != null && rescaler.enabled)
                    rescaler.ForceUpdateScale();
            }

            // Player 2
            if (MAUSceneSettings.Instance.PlayerTwo != null)
            {
                MAUSceneSettings.Instance.PlayerTwo.LockMovement(true);
                if (MAUSceneSettings.Instance.PlayerTwo.agent != null)
                    MAUSceneSettings.Instance.PlayerTwo.agent.enabled = false;

                MAUSceneSettings.Instance.PlayerTwo.transform.position = gameToLoad.PlayerPosition[1].V3;
                MAUSceneSettings.Instance.PlayerTwo.transform.rotation = gameToLoad.PlayerRotation[1].Q;

                if (MAUSceneSettings.Instance.PlayerTwo.agent != null)
                    MAUSceneSettings.Instance.PlayerTwo.agent.enabled = true;
                MAUSceneSettings.Instance.PlayerTwo.LockMovement(false);

                // Forzar update "suave" del escalado del objeto, en caso de que se esté usando el script MAURescaler pero sin falsear el escalado inicial asignado en el editor.
                MAURescaler rescaler = MAUSceneSettings.Instance.PlayerTwo.GetComponent<MAURescaler>();
                if (rescaler != null && rescaler.enabled)
                    rescaler.ForceUpdateScale();
            }
        }

        // Only the used-with counts are restored, onto items that already exist. Unknown
        // inventories or items are logged and skipped.
        MAUInventory lInventory = null;
        MAUInventoryItem lItem = null;
        if (gameToLoad.Inventories != null)
        {
            for (int i = 0; i < gameToLoad.Inventories.Length; ++i)
            {
                lInventory = MAUInventoryManager.Instance.inventories[gameToLoad.Inventories[i].inventoryID];
                if (lInventory == null)
                {
                    UnityEngine.Debug.LogError("[MAUSavedGamesManager][OnSceneSettingsApplied] No existe el inventario con ID=" + gameToLoad.Inventories[i].inventoryID);
                    continue;
                }

                for (int j = 0; j < gameToLoad.Inventories[i].items.Length; ++j)
                {
                    lItem = lInventory.GetItem(gameToLoad.Inventories[i].items[j].itemName);
                    if (lItem == null)
                    {
                        UnityEngine.Debug.LogError("[MAUSavedGamesManager][OnSceneSettingsApplied] No existe el el item " + gameToLoad.Inventories[i].items[j].itemName + " en el inventario con ID=" + gameToLoad.Inventories[i].inventoryID);
                        continue;
                    }

                    foreach (MAUSaveInventoryItemTimesUsedWith itemTimesUsedWith in gameToLoad.Inventories[i].items[j].timesUsedWith)
                        lItem.UsedWithDictionary[itemTimesUsedWith.otherItemName] = itemTimesUsedWith.usedTimes;
                }
            }
        }

        StartCoroutine(FadeInIfNecesary());

        MAUWorld.Instance.UIController.UIButtonsLocked = false;
        MAUMessaging.Send(GameEvent.ShowUIButtons, true);
        MAUInventoryManager.Instance.Lock = false;
        MAUSL.UnlockInputAndShowCursor();

		MAUTutorial.Instance.StartTutorial();

        // gameToLoad is cleared and m_bLoading dropped only after everything above has been
        // applied.
        gameToLoad = null;
        m_bLoading = false;
        

        MAUTimer.End("LoadGame");
		return false;
    }

    /// <summary>
    /// Waits two frames, then fades in over 2 s, but only if the veil is still hidden.
    /// </summary>
    private IEnumerator FadeInIfNecesary()
    {
        yield return null; // Primer frame después de cargar la escena, aún con Veil a opaco (solo si la escena es cargada instantáneamente, de otro modo se debe ejecutar inmediatamente al acabar el "OnSceneSettingsApplied")
        yield return null; // Segundo frame, para asegurarme que la escena terminó de cargar por completo y ya no se está ocultando la pantalla

        if (MAUWorld.Instance.Veil.State == UIElementState.Hidden)
            MAUWorld.Instance.Veil.FadeIn(2f);
    }

    /// <summary>
    /// Para borrar un slot por parametro
    /// </summary>
    /// <param name="slot"></param>
    public virtual void DeleteSlot(int slot)
    {
        UnityEngine.Debug.Log("[MAUSavedGamesManager] deleting: " + GetSaveFilePath(slot));

        if (FileExists(GetSaveFilePath(slot)))
        {
            // Se borra
            File.Delete(GetSaveFilePath(slot));
        }
    }

	/// <summary>
	/// Método empleado para cargar los slots, usados únicamente en el singleton MAUSavedGamesManager
	/// </summary>
	public virtual IEnumerator LoadSlots()
	{
		m_slotsLoaded = false;
		m_busy = true;
		savedSlots.Clear();
        
        // Cargamos los MAX_SLOTS slots
        for (int i = 0; i < MAX_SLOTS; i++)
        {
            // Si el slot existe lo cargamos
			if (FileExists(GetSaveFilePath(i + 1)))
            {
                // Se generar el path para el load
                string path = (binaryMode ? string.Empty : "file:///") + GetSaveFilePath(i + 1);
                UnityEngine.Debug.Log("[MAUSavedGamesManager] loading: " + path);

                if (binaryMode)
                {
                    FileStream file = new FileStream(path, FileMode.Open);
                    try
                    {
                        BinaryFormatter bf = new BinaryFormatter();

                        MAUSaveGameSlot loadedSlot = (MAUSaveGameSlot)bf.Deserialize(file);
                        
                        savedSlots.Add(i + 1, loadedSlot);

                        UnityEngine.Debug.Log("[MAUSavedGamesManager] File Loaded: " + path);
                    }
                    catch (Exception e)
                    {
                        m_corruptedSlot = i + 1;
                        UnityEngine.Debug.LogError("[MAUSavedGamesManager] Load Error: " + e);
                    }
                    finally
                    {
                        if (file != null)
                            file.Close();
                    }
                }
                else
                {
                    WWW savedGameFile = new WWW(path);
                    yield return savedGameFile;

                    // File exists!
                    if (savedGameFile.text != null)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(MAUSaveGameSlot));
                        
                        try
                        {
                            using (StringReader Stream = new StringReader(savedGameFile.text))
                            {
                                MAUSaveGameSlot loadedSlot = (MAUSaveGameSlot)serializer.Deserialize(Stream);

                                savedSlots.Add(i + 1, loadedSlot);

                                UnityEngine.Debug.Log("[MAUSavedGamesManager] File Loaded: " + savedGameFile.url);
                            }
                        }
                        catch (Exception e)
                        {
                            m_corruptedSlot = i + 1;
                            UnityEngine.Debug.LogError("[MAUSavedGamesManager] Load Error: " + e);
                        }
                    }
                }
            }
        }

		m_slotsLoaded = true;

        UnityEngine.Debug.Log("[MAUSavedGamesManager] slots loaded: " + savedSlots.Count);

        // Outside "KickStart", the selected slot is applied again once the world reports it is
        // initialized.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "KickStart")
	        MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized);

        m_busy = false;
	}

	private bool OnMAUWorldInitialized (GameEvent gameEvent, object[] param)
	{
		SelectSaveSlot(SelectedSlot);
		return false;
	}

	/// <summary>
	/// Método empleado para cargar la configuración del sgmanager en el singleton MAUSavedGamesManager
	/// </summary>
	public virtual IEnumerator LoadConfig()
	{
        m_busy = true;
        
        if (FileExists(GetConfigFilePath()))
        {
            // Se cargar la configuracion
            string path = (binaryMode ? string.Empty : "file:///") + GetConfigFilePath();

            UnityEngine.Debug.Log("[MAUSavedGamesManager] loading config file: " + path);
            if (binaryMode)
            {
                FileStream file = new FileStream(path, FileMode.Open);
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();

                    m_config = (MAUSaveConfig)bf.Deserialize(file);

                    m_config.CheckSanityAchievements();

                    UnityEngine.Debug.Log("[MAUSavedGamesManager] Config Loaded: " + path);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("[MAUSavedGamesManager] Load Error saveConfig: " + e);
                }
                finally
                {
                    if (file != null)
                        file.Close();
                }
            }
            else
            {
                WWW savedConfigFile = new WWW(path);
                yield return savedConfigFile;

                // File exists!
                if (savedConfigFile.text != null)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(MAUSaveConfig));
                    using (StringReader stream = new StringReader(savedConfigFile.text))
                    {
                        m_config = (MAUSaveConfig)serializer.Deserialize(stream);

                        m_config.CheckSanityAchievements();

                        UnityEngine.Debug.Log("[MAUSavedGamesManager] Config Loaded: " + savedConfigFile.url);
                    }
                }
            }
        }
        else
        {
            // Si la configuracion no existe, se crea una nueva
            GenerateConfig();
        }

        m_busy = false;
    }

    /// <summary>
    /// Se selecciona un slot
    /// </summary>
    public virtual void SelectSaveSlot(int _iSlot)
    {
        UnityEngine.Debug.Log("[MAUSavedGamesManager] Selected game slot: " + _iSlot);

		// Se borran los checkpoints cargados
		ClearCache();

		// Se asigna el nuevo valor del slot actual
		s_iLoadSlot = _iSlot;

		// La informacion del slot seleccionado se guarda en memoria para cuando vayamos a guardar los datos
		if (currentSlot != null)
		{
            if (currentSlot.UserSettings != null)
            {
                currentSlot.UserSettings.Restore();
            }

            MAUProgress.Instance.HighestProgress = currentSlot.GameProgress;

			// Se recogen los checkpoints
			for (int i=0; i < currentSlot.SavedCheckpoints.Length; i++)
			{
				savedCheckpoints.Add(currentSlot.SavedCheckpoints[i].SaveName, currentSlot.SavedCheckpoints[i]);
			}

			// Se recogen los flags de los tutoriales
			if (currentSlot.tutorialFlags != null)
			{
				MAUTutorial.Instance.flags = currentSlot.tutorialFlags;
			}

            // Se recogen los logros
            if (currentSlot.m_achievementsActivatedHotspots != null)
            {
                MAUAchievementsManager.LoadAchievementActivatedHotspots(currentSlot.m_achievementsActivatedHotspots);
            }
		}
        else
        {
            savedSlots[s_iLoadSlot] = new MAUSaveGameSlot();
            savedSlots[s_iLoadSlot].UserSettings = new MAUUserSettings();
            savedSlots[s_iLoadSlot].m_itemsCollected = new System.Collections.Generic.List<string>();
            MAUProgress.Instance.HighestProgress = 0;
            MAUProgress.Instance.CurrentProgress = 0;
            savedCheckpoints = new System.Collections.Generic.Dictionary<string, MAUSaveGame>();
            MAUTutorial.Instance.flags = new MAUTutorial.TutorialFlags();
        }
    }

    protected virtual void ClearCache()
    {
        savedCheckpoints.Clear();
    }

	/// <summary>
	/// Método empleado para generar la ruta del archivo de partida guardada.
	/// </summary>
	/// <returns>String con la ruta completa y nombre del archivo de partida guardada.</returns>
	public virtual string GetSaveFilePath(int _iSlot)
	{
        // In binary mode, slot 2 becomes "<persistentDataPath>/YesterdayOriginsSaveGame2.yo".
        return persistentDataPath + "/" + SAVE_GAME_NAME + _iSlot + (binaryMode ? ".yo" : ".xml");
	}

	/// <summary>
	/// Método empleado para generar la ruta del archivo de config.
	/// </summary>
	/// <returns>String con la ruta completa y nombre del archivo de config.</returns>
	public virtual string GetConfigFilePath()
	{
        return persistentDataPath + "/" + CONFIG_FILE_NAME + (binaryMode ? ".yo" : ".xml");
    }

    #endregion

    /// <summary>
    /// Se comprueban los ficheros
    /// </summary>
    protected bool FileExists(string path)
    {
        return File.Exists(path);
    }

    #region Aux Incidents

    protected Dictionary<string, MAUIncidentObject> pendingIncidents = new Dictionary<string, MAUIncidentObject>();

	public bool ExistsPendingIncident(string incidentKey)
	{
		return pendingIncidents.ContainsKey(incidentKey);
	}
	
	/// <summary>
	/// Throws when the key is absent; check it first with ExistsPendingIncident.
	/// </summary>
	public MAUIncidentObject GetPendingIncident(string incidentKey)
	{
		return pendingIncidents[incidentKey];
	}
	
	/// <summary>
	/// An existing key is overwritten, so the last incident added wins.
	/// </summary>
	public void AddPendingIncident(string incidentKey, MAUIncidentObject incident)
	{
        UnityEngine.Debug.Log("[MAUSavedGamesManager][AddPendingIncident] Agregando incidencia " + incident.IncidentType.ToString() + " pendiente: " + incidentKey);

        if (pendingIncidents.ContainsKey(incidentKey))
        {
            UnityEngine.Debug.LogWarning("[MAUSavedGamesManager][AddPendingIncident] CUIDADO: Se esta sobreescribiendo una incidencia pendiente (esto puede provocar cambios al cargar): " + incidentKey);
        }

		pendingIncidents[incidentKey] = incident;
	}
	
	public void RemovePendingIncident(string incidentKey)
	{
        UnityEngine.Debug.Log("[MAUSavedGamesManager][RemovePendingIncidents] Eliminando incidencia pendiente: " + incidentKey);

        if (pendingIncidents.ContainsKey(incidentKey))
		    pendingIncidents.Remove(incidentKey);
	}

    public void RemoveAllPendingIncidents()
    {
        pendingIncidents.Clear();
    }

    #endregion

    /// <summary>
    /// Runs only in debug builds or the Windows editor. It replaces slot 4 in memory only and
    /// writes nothing to disk. A missing resource ends in the catch below.
    /// </summary>
    public void HACK_WriteStoryBoardDebug()
    {
        if (Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor)
        {
            try
            {
                TextAsset fileToLoad = (Resources.Load("YesterdayOriginsSaveDebugFull") as TextAsset);
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream(fileToLoad.bytes))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    savedSlots[4] = ((MAUSaveGameSlot)bf.Deserialize(stream));
                    UnityEngine.Debug.LogError("[MAUSavedGamesManager] Hack Loaded");
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[MAUSavedGamesManager] Load Error: " + e);
            }
        }
    }

    /// <summary>
    /// Returns null for any letter not listed, such as 'L'.
    /// </summary>
    private string GetInitSceneName(char blockLetter)
    {
        switch(blockLetter)
        {
            case 'A':
                return "A01_Cell";
            case 'B':
                return "B01_Paris";
            case 'C':
                return "C02_Taller";
            case 'D':
                return "D01_MainEntrance";
            case 'E':
                return "E02_Toribio";
            case 'F':
                return "F01_Goodbye";
            case 'G':
                return "G01_Plane";
            case 'H':
                return "H01_SellingNiou";
            case 'I':
                return "I05_NYhotel";
            case 'J':
                return "J06_CaytirsRoom";
            case 'K':
                return "K01_Houseboat";
            case 'M':
                return "M02_Intro";
            case 'N':
                return "N06_Cell_Chandelier";
        }

        return null;
    }

    /// <summary>
    /// Null position and rotation make OnSceneSettingsApplied skip player placement, and the empty
    /// arrays make the restore loops run zero times.
    /// </summary>
    private MAUSaveGame GenerateHackInitBlockSaveGame(string saveName, string levelName)
    {
        return new MAUSaveGame()
        {
            SaveName = saveName,
            CurrentLevel = levelName,
            CurrentPlayer = 1,
            CurrentProgress = 0,
            PlayerPosition = null,
            PlayerRotation = null,
            Incidents = new MAUIncidentObject[0],
            ProgressIncidents = new MAUProgressScriptableIncidents.MAUProgressIncident[0],
            Inventories = new MAUSaveInventory[0]

        };
    }
	

}
#pragma warning restore 219
