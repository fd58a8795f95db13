/*
 * Captures one save point. The constructor records the active scene name and both players'
 * positions and rotations. Prepare then fills in progress, the controlled player, progress
 * incidents, incident snapshots and, for normal saves, every inventory. Both steps read live
 * singletons such as MAUWorld, MAUProgress, MAUSavedGamesManager and MAUInventoryManager, so the
 * data reflects the game at the moment of each call. QuickPrepare takes those values from an
 * existing save instead. Either method ends by setting prepareCompleted, which is marked
 * NonSerialized and so is not written.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class MAUSaveGame
{
    public MAUSaveGame()
    {
    }

    /// <summary>
    /// isInitofBlock chooses the block-start branch of Prepare. A missing player is stored as
    /// Vector3.zero and Quaternion.identity, so both arrays always have two entries: index 0 is
    /// PlayerOne and index 1 is PlayerTwo.
    /// </summary>
    public MAUSaveGame(string saveName, bool isInitofBlock = false, int entryPoint = -1)
    {
        this.SaveName = saveName;
        this.isInitBlock = isInitofBlock;
        this.EntryPoint = entryPoint;
        CurrentLevel = SceneManager.GetActiveScene().name;

        MAUUtils.Vector3Serializer playerPos = new MAUUtils.Vector3Serializer();
            playerPos.V3 = MAUSceneSettings.Instance.PlayerOne != null ? MAUSceneSettings.Instance.PlayerOne.transform.position : Vector3.zero;
        MAUUtils.Vector3Serializer playerPos2 = new MAUUtils.Vector3Serializer();
            playerPos2.V3 = MAUSceneSettings.Instance.PlayerTwo != null ? MAUSceneSettings.Instance.PlayerTwo.transform.position : Vector3.zero;

        MAUUtils.QuaternionSerializer playerRot = new MAUUtils.QuaternionSerializer();
            playerRot.Q = MAUSceneSettings.Instance.PlayerOne != null ? MAUSceneSettings.Instance.PlayerOne.transform.rotation : Quaternion.identity;
        MAUUtils.QuaternionSerializer playerRot2 = new MAUUtils.QuaternionSerializer();
            playerRot2.Q = MAUSceneSettings.Instance.PlayerTwo != null ? MAUSceneSettings.Instance.PlayerTwo.transform.rotation : Quaternion.identity;

        PlayerPosition = new MAUUtils.Vector3Serializer[2] { playerPos, playerPos2 };
        PlayerRotation = new MAUUtils.QuaternionSerializer[2] { playerRot, playerRot2 };
    }
    
    public void Prepare() 
    {
        CurrentProgress = MAUProgress.Instance.CurrentProgress;
        // A pending player change, where NextScenePlayerControl is not -1, takes precedence over
        // the player currently in control.
        CurrentPlayer = MAUWorld.Instance.NextScenePlayerControl != -1 ? 
            MAUWorld.Instance.NextScenePlayerControl :
            MAUWorld.Instance.CurrentPlayerControl;
        
        ProgressIncidents = MAUProgress.Instance.GetProgressIncidentsArray();

        System.Collections.Generic.Dictionary<string,MAUIIncident> tempDict = MAUWorld.Instance.IncidentsDictionary;
        if(!isInitBlock)
        {
            System.Collections.Generic.List<MAUIncidentObject> incidents = new System.Collections.Generic.List<MAUIncidentObject>();

            // treat dictionary incidents
            foreach (MAUIIncident incident in tempDict.Values)
            {
                // An incident with a pending entry is skipped here because the pending version is
                // added below, so such a key appears only once.
                if (!MAUSavedGamesManager.Instance.ExistsPendingIncident(incident.IncidentKey))
                {
                    incidents.Add(((MAUIncidentObject)incident).Clone());
                }
            }

            // treat pending incidents
            foreach(System.Collections.Generic.KeyValuePair<string, MAUIncidentObject> tempPair in MAUSavedGamesManager.Instance.PendingIncidents)
            {
                // Every pending incident is added, whether or not its key is also in the world
                // dictionary.
                incidents.Add(tempPair.Value.Clone());
            }

            Incidents = incidents.ToArray();

            // Each array is sized from a collection count and then filled by a running index, so
            // no collection may change during the loop. For example, an inventory with 3 items
            // fills items[0] to items[2].
            this.Inventories = new MAUSaveInventory[MAUInventoryManager.Instance.inventories.Count];
            int inventoriesIndex = 0;
            int itemsIndex = 0;
            int timesUsedWithIndex = 0;

            foreach (System.Collections.Generic.KeyValuePair<int, MAUInventory> kvInventory in MAUInventoryManager.Instance.inventories)
            {
                this.Inventories[inventoriesIndex] = new MAUSaveInventory(kvInventory.Key, kvInventory.Value.GetItems().Count);
                itemsIndex = 0;
                foreach (System.Collections.Generic.KeyValuePair<string, MAUInventoryItem>kvItem in kvInventory.Value.GetItems())
                {
                    this.Inventories[inventoriesIndex].items[itemsIndex] = new MAUSaveInventoryItem(kvItem.Key,
                        kvItem.Value.UsedWithDictionary.Count);
                    timesUsedWithIndex = 0;
                    foreach (System.Collections.Generic.KeyValuePair<string, int> kvTimesUsedWith in kvItem.Value.UsedWithDictionary)
                    {
                        this.Inventories[inventoriesIndex].items[itemsIndex].timesUsedWith[timesUsedWithIndex] =
                            new MAUSaveInventoryItemTimesUsedWith(kvTimesUsedWith.Key, kvTimesUsedWith.Value);

                        timesUsedWithIndex++;
                    }
                    itemsIndex++;
                }
                inventoriesIndex++;
            }
        }
        else // Block Init save: incidents outside the current block, except audio ones
        {
            System.Collections.Generic.List<MAUIIncident> incidents = new System.Collections.Generic.List<MAUIIncident>();
            char? currentBlock = MAUWorld.Instance.CurrentLoadedBlock;

            foreach (MAUIIncident incident in tempDict.Values)
            {
                // Keeps incidents whose key starts with a character other than the loaded block's
                // and does not start with "Audio". If CurrentLoadedBlock is null, no character
                // matches it, so every non-Audio incident is kept. Inventories is not filled in
                // this branch.
                char temp = incident.IncidentKey[0];
                if (temp != currentBlock
                && !incident.IncidentKey.StartsWith("Audio"))
                {
                    incidents.Add(incident);
                }
            }

            this.Incidents = new MAUIncidentObject[incidents.Count];
            for (int i = 0; i < incidents.Count; ++i)
            {
                // Live incidents are collected first and cloned only here, once the array length
                // is known.
                this.Incidents[i] = ((MAUIncidentObject)incidents[i]).Clone();
            }
        }

        prepareCompleted = true;
    }

    public void QuickPrepare(MAUSaveGame otherSave)
    {
        // Arrays are assigned by reference, so this save and otherSave share the same Incidents,
        // ProgressIncidents and Inventories arrays. The scene name, player transforms and
        // EntryPoint are not copied.
        this.CurrentProgress = otherSave.CurrentProgress;
        this.CurrentPlayer = otherSave.CurrentPlayer;

        this.ProgressIncidents = otherSave.ProgressIncidents;
        this.Incidents = otherSave.Incidents;
        this.Inventories = otherSave.Inventories;

        prepareCompleted = true;
    }

    // XML File Fields
    public string SaveName;
    public string CurrentLevel;

	// Position de Alex y Evelyn
    public MAUUtils.Vector3Serializer[] PlayerPosition;
    public MAUUtils.QuaternionSerializer[] PlayerRotation;

	// prog de Alex y Evelyn
    public int CurrentProgress;
    public int ExtraProgress;

	// indica si fue un save al inicio de bloque
    public bool isInitBlock;
    [NonSerialized]
    public bool prepareCompleted = false;
    public MAUIncidentObject[] Incidents;

    // id del personaje activo
    public int CurrentPlayer;

	// entra en la escena por entrada 0 o entrada 1
    public int EntryPoint = -1;

    public MAUProgressScriptableIncidents.MAUProgressIncident[] ProgressIncidents;

    // inventario de Alex y Evelyn
    public MAUSaveInventory[] Inventories;
}
