/*
 * Holds lip-sync data in static state that is loaded in two steps. PrepareLipSyncDataResources
 * copies the bytes of a Resources text asset into rawData and unloads the asset. LoadLipSyncData
 * then deserializes those bytes with BinaryFormatter into lipSyncData, configures its dictionary
 * and clears rawData. If the steps run out of order, rawData is still null and the load only logs
 * an error.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class MAULipSync{

	public static byte[] rawData = null;
	public static LipSyncData lipSyncData;

	/// <summary>
	/// A 9 by 9 table of times in seconds; every diagonal entry is zero.
	/// </summary>
	public static float[,] TransitionTableTimes = new float[,] {
		{0f, 0.2f, 0.1f, 0.1f, 0.1f, 0.15f, 0.1f, 0.1f, 0.1f},
		{0.2f, 0f, 0.1f, 0.1f, 0.15f, 0.1f, 0.2f, 0.15f, 0.1f},
		{0.1f, 0.1f, 0f, 0.05f, 0.1f, 0.1f, 0.15f, 0.1f, 0.05f},
		{0.1f, 0.1f, 0.05f, 0f, 0.1f, 0.05f, 0.15f, 0.1f, 0.1f},
		{0.1f, 0.15f, 0.1f, 0.05f, 0f, 0.1f, 0.1f, 0.1f, 0.05f},
		{0.15f, 0.1f, 0.1f, 0.05f, 0.1f, 0f, 0.15f, 0.1f, 0.1f},
		{0.1f, 0.2f, 0.15f, 0.05f, 0.1f, 0.15f, 0f, 0.1f, 0.1f},
		{0.1f, 0.2f, 0.1f, 0.1f, 0.05f, 0.15f, 0.1f, 0f, 0.05f},
		{0.1f, 0.1f, 0.05f, 0.1f, 0.05f, 0.1f, 0.1f, 0.05f, 0f}
	};

	/// <summary>
	/// The length is the end time of the last phoneme, so this relies on the array being ordered by
	/// end time; null or empty input gives 0.
	/// </summary>
	public static float GetLength(MAUPhoneme[] phonemes){
		if(phonemes != null && phonemes.Length > 0){
			return phonemes[phonemes.Length - 1].endSeconds;
		}
		else {
			return 0;
		}
	}
	
	public static void PrepareLipSyncDataResources(){
		TextAsset rawLipSyncData = Resources.Load("Voice/LipSyncData") as TextAsset;
		if(rawLipSyncData != null){
			rawData = rawLipSyncData.bytes;
			Resources.UnloadAsset(rawLipSyncData);
		}		
	}


	public static void LoadLipSyncData(){
		IFormatter formatter = new BinaryFormatter();
		byte[] data = rawData;
		if(data != null){
			Stream stream = new MemoryStream(data); 
			if(stream != null){
				lipSyncData = (LipSyncData) ((BinaryFormatter)formatter).Deserialize(stream);		
				stream.Close();
				if(lipSyncData != null){
					lipSyncData.ConfigureDictionary();
					// rawData is cleared only on success; on failure the bytes are kept.
					rawData = null;
					return; // SUCCESS
				}
			}
		}
		Debug.LogError("[MAULipSync] Error al cargar LipSyncData.");
	}

	public static MAUPhoneme phonemeMouthClosed = new MAUPhoneme((byte)40, 0.0f, 0.0f);
}
