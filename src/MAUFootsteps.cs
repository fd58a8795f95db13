using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

using System.Collections.Generic;

[System.Serializable]
public class StepsByType
{
    public StepType stepType;

    public List<AudioClip> clips;
}

public class MAUFootsteps : MAUChannelFX
{
    [Range(0.0f, 10.0f)]
    public float volumeScale = 1.0f;
    public List<StepsByType> stepsByType = new List<StepsByType>();

    public StepType m_currentStepType;

    private int currentStepIndex = 0; // hay que guardar el índice par que no se repita el último paso.

    private UnityEngine.AI.NavMeshAgent m_agent;

	// Use this for initialization
	IEnumerator Start ()
    {
        // Fetched before waiting so NewStep can play sounds even before the world has loaded.
        audioSource = gameObject.GetComponent<AudioSource>();
        m_agent = GetComponent<UnityEngine.AI.NavMeshAgent>();

        SetDefault();

        // The mixer is only reached through MAUWorld, so routing has to wait until the world is
        // loaded.
        while (!MAUWorld.isLoaded)
        {
            yield return null;
        }
        AudioMixerGroup[] groups = MAUWorld.Instance.SoundController.AudioMixer.FindMatchingGroups("FX");
        if(groups.Length > 0)
        {
            // The first group whose name matches FX is used.
            audioSource.outputAudioMixerGroup = groups[0];
        }
        else
        {
            Debug.LogError("[MAUSoundPlayOnce] No se ha encontrado el mixing group: FX");
        }
    }

    public void SetDefault()
    {
        // The first entry is the default step type; an empty list leaves the current type as it
        // was.
        if (stepsByType.Count > 0)
        {
            m_currentStepType = stepsByType[0].stepType;
        }
    }

    public void NewStep(string type)
    {
        // Si se indica el parámetro type, asignaremos el nuevo tipo de paso que tendremos que usar.
        if (!string.IsNullOrEmpty(type))
        {
            // Enum.Parse throws when the name isn't a StepType member; null or empty keeps the
            // current type.
            m_currentStepType = (StepType)System.Enum.Parse(typeof(StepType), type);
        }

        if (stepsByType.Count > 0)
        {
            StepsByType e = null;
            foreach (var item in stepsByType)
            {
                if (item.stepType == m_currentStepType)
                {
                    e = item;
                    break;
                }
            }

            if (e != null)
            {
                // Nos aseguramos de que no tocará el golpe anterior, que ha guardado el índice anterior incluso cuando se ha cargado un clip distinto.
                int oldIndex = currentStepIndex;
                // Rerolls until the index differs; with one clip it takes the only index, and with
                // zero clips the clip read below throws.
                do
                {
                    currentStepIndex = Random.Range(0, e.clips.Count);
                }
                while (currentStepIndex == oldIndex && e.clips.Count > 1);

                // The volume is set on each step; volumeScale ranges from 0 to 10.
                AudioSource.volume = volumeScale;
                AudioSource.clip = e.clips[currentStepIndex];
                Play();
            }
            else
            {
                Debug.LogError("No se han encontrado los pasos del tipo " + m_currentStepType.ToString());
            }
        }
    }
}
