/*
 * Plays a character's dialogue clip and drives mouth and expression changes in step with it. Talk
 * loads the clip, starts playback and fetches the matching phoneme and expression timings. Update
 * then compares the audio source's playback time with each entry's start time and broadcasts the
 * entries in order. Skip stops playback and closes the mouth. The voice registers with the world's
 * sound controller in Start and unregisters when destroyed.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Clase que representa la voz de un personaje.
/// 
/// Controla el movimiento de la boca del personaje.
/// </summary>
public class MAUVoice : MonoBehaviour {

    public MAUChannelVoice channelVoice;

    public MAUPhoneme[] phonemes = null;
	public MAUKeyFrame[] expressions = null;

    public string characterName;

    /// <summary>
    /// -1 means idle: Update sends nothing until Talk sets both indices to 0, and Skip returns them
    /// to -1.
    /// </summary>
    int currentPhonemeIndex = -1, currentExpressionIndex = -1;

    MAUSoundController soundController = null;
    
    void Awake()
    {
        channelVoice = GetComponent<MAUChannelVoice>();
        if(channelVoice == null)
        {
            Debug.LogError("[MAUVoice] No se encuentra el MAUChannelVoice");
        }
    }

    // Use this for initialization
    void Start () {
        soundController = MAUWorld.Instance.SoundController;
        // If the controller refuses the registration, the whole game object is destroyed.
        if(!soundController.RegisterVoice(this))
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // soundController is only set in Start, so objects destroyed before Start skip
        // unregistering.
        if(soundController != null)
        {
            soundController.UnregisterVoice(this);
        }
    }

	// Update is called once per frame
	void Update () 
	{
	    // process phoneme
        if(phonemes != null && currentPhonemeIndex >= 0 && currentPhonemeIndex < phonemes.Length)
        {
            // At most one phoneme is sent per frame, so if several start times have already passed
            // they go out on consecutive frames.
            if(channelVoice.AudioSource.time >= phonemes[currentPhonemeIndex].initSeconds)
            {
                MAUMessaging.Send(GameEvent.NewPhoneme, new object[] { characterName, phonemes[currentPhonemeIndex] });
                currentPhonemeIndex++;
            }
        }

		// process expression
		if(expressions != null && currentExpressionIndex >= 0 && currentExpressionIndex < expressions.Length)
		{
			if(channelVoice.AudioSource.time >= expressions[currentExpressionIndex].startTime)
			{
				MAUMessaging.Send(GameEvent.NewExpression, new object[] { expressions[currentExpressionIndex] });
				currentExpressionIndex++;
			}
		}
	}

    public void Talk(MAUScriptRow dialogRow, float volume, bool forceStart = false)
    {
        string filepath = MAUConstants.voiceFolder + "/" 
            + MAUWorld.Instance.LanguageManager.currentAudioLanguage + "/" 
            + characterName + "/" + dialogRow.AudioKey;

        AudioClip clip = Resources.Load<AudioClip>(filepath);

        if (clip != null)
        {
            // The dialog row lasts the clip length plus 0.2 s, e.g. a 2.5 s clip keeps the row for
            // 2.7 s.
            MAUDialogManager.Instance.SetDialogRowTime(clip.length + 0.2f);

            channelVoice.AudioSource.clip = clip;
			channelVoice.AudioSource.volume = 1f;
            channelVoice.Play(0, forceStart);

            // Either lookup may return null; Update's null checks then skip that track.
            phonemes = MAULipSync.lipSyncData.GetPhonemes(dialogRow.AudioKey, MAUWorld.Instance.LanguageManager.currentAudioLanguage);
			expressions = MAUExpressionsData.GetExpressions(dialogRow.AudioKey, MAUWorld.Instance.LanguageManager.currentAudioLanguage);
			currentPhonemeIndex = 0; // start processing phonemes
			currentExpressionIndex = 0; // start processing expressions
        }
        else
        {
            // Without a clip the row still advances after 3 s, and the previous phonemes,
            // expressions and indices are left unchanged.
            MAUDialogManager.Instance.SetDialogRowTime(3f);
            Debug.LogError("[MAUVoice] Phrase '" + dialogRow.AudioKey + "' from character '" + characterName + "' not found. File: " + filepath);
        }
    }

    //added for adjustment of the autoplay
    public AudioClip GetAudioClip(MAUScriptRow dialogRow)
    {
        // clears lipsync and expressions
        phonemes = null;
        // Clearing both arrays stops Update from sending anything until the next Talk; the indices
        // keep their values.
        expressions = null;

        return Resources.Load<AudioClip>(MAUConstants.voiceFolder + "/"
            + MAUWorld.Instance.LanguageManager.currentAudioLanguage + Path.DirectorySeparatorChar
            + characterName + Path.DirectorySeparatorChar 
            + dialogRow.AudioKey);
    }

    public void Skip()
    {
        if(channelVoice != null)
        {
            channelVoice.Stop();
        }

        // Sends the closed-mouth phoneme so the character does not stay on the last mouth shape
        // sent.
        MAUMessaging.Send(GameEvent.NewPhoneme, new object[] { characterName, MAULipSync.phonemeMouthClosed });
        currentPhonemeIndex = -1;
        currentExpressionIndex = -1;
    }
}
