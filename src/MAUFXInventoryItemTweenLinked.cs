/*
 * Shows and hides groups of objects according to the status of one incident, cross-fading the
 * alpha of their renderers. Each FXTweenLinkedObject lists the statuses in which it is visible. On
 * enable, the current status is applied instantly. Later IncidentChanged messages for the same
 * incident key run the same coroutine with timed fades. shownObjects records which objects should
 * be visible, so a pending fade-out gives up disabling an object that was shown again meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MAUFXInventoryItemTweenLinked : MonoBehaviour 
{
	public string							itemIncident;
	
	public FXTweenLinkedObject[]			objects;

	public float 							fadeSpeed = 3;

	[Range(0.0f, 1.0f)]
	public float 							crossfade = 0.35f;
	
	private float 							fadeTime;
	private float 							waitTime;

	private HashSet<GameObject>				shownObjects = new HashSet<GameObject>();
	
	void Awake()
	{
		// Example: fadeSpeed 3 and crossfade 0.35 give fadeTime 1.5, waitTime 1.5 - 0.525 = 0.975
		// and final fadeTime 2.025, so fade-ins start 0.975 s into 2.025 s fade-outs.
		fadeTime = fadeSpeed / 2;
		waitTime = fadeTime - fadeTime * crossfade;
		fadeTime += fadeTime * crossfade;

		// Renderer children are cached once here; FadeIn and FadeOut work only on this cached
		// list.
		for(int i = 0; i < objects.Length; i++)
		{
			objects[i].FindRenderers();
		}
	}

	void Start() 
	{
		MAUMessaging.AddListener(GameEvent.IncidentChanged, OnIncidentChanged, false);
	}
	
	void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.IncidentChanged, OnIncidentChanged);
	}
	
	bool OnIncidentChanged(GameEvent gameEvent, object[] param)
	{
		// Inactive objects ignore status changes; OnEnable re-applies the current status when they
		// become active again.
		if(!gameObject.activeInHierarchy)
		{
			return false;
		}
		if(param != null && param.Length > 0)
		{
			MAUIIncident incidentToCheck = param[0] as MAUIIncident;
			// param[0] must be an MAUIIncident whose key equals itemIncident; anything else is
			// ignored.
			if(incidentToCheck != null && incidentToCheck.IncidentKey == itemIncident)
			{
				StartCoroutine(UpdateObjectState(incidentToCheck.CurrentStatus));
			}
		}
		return false;
	}
	
	void OnEnable()
	{
		MAUIIncident itemIncident = MAUWorld.Instance.GetIncident(this.itemIncident);

		if(itemIncident != null)
		{
			StartCoroutine(UpdateObjectState(itemIncident.CurrentStatus, true));
		}
		else
		{
			Debug.LogError("[MAUFXTweenLinked] Incidencia de Item no encontrada para objeto '" + gameObject.name + "'");
		}
	}

	/// <summary>
	/// Coroutine for updating the item state activated/deactivated, with fade effect.
	/// </summary>
	/// <returns>The object state.</returns>
	/// <param name="incidentState">The incident state.</param>
	/// <param name="instantFade">If set to <c>true</c> instant fade.</param>
	IEnumerator UpdateObjectState(string incidentState, bool instantFade = false)
	{
		List<FXTweenLinkedObject> fadeInObjects = new List<FXTweenLinkedObject>();
		
		for(int i = 0; i < objects.Length; i++)
		{
			if(objects[i].gameObject == null)
			{
				Debug.LogError("[MAUFXTweenLinked] En la lista de objetos del Item '" + gameObject.name + "' hay algunos que no estan asignados :(");
				continue;
			}
			
			// Split objects states
            bool mustFadeOut = true;
            // Spaces are removed, so "open | closed" matches both "open" and "closed"; the
            // comparison is case-sensitive.
            string[] states = objects[i].states.Replace(" ", string.Empty).Split ('|');
            for(int j = 0; j < states.Length; j++)
            {
                // If the object must be shown on current state
				if(states[j] == incidentState)
				{
					mustFadeOut = false;
					fadeInObjects.Add (objects[i]);
					shownObjects.Add (objects[i].gameObject);
					break;
				}
			}
			
			// Else hide
			if(mustFadeOut)
			{
                Tweener tween = null;
				shownObjects.Remove(objects[i].gameObject);
				// FadeOut returns only the tween of the last renderer, or null when there are
				// none, in which case the object is disabled without waiting.
				tween = objects[i].FadeOut(instantFade ? 0.0f : fadeTime);
                StartCoroutine(DisableGameObjectOnTweenEnds(tween, objects[i].gameObject));
			}
		}

		// In instant mode there is no wait, so fade-outs and fade-ins start in the same frame.
		if(!instantFade)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		for(int i = 0; i < fadeInObjects.Count; i++)
		{
			// Reactivated first, since an earlier fade-out may have disabled it.
			fadeInObjects[i].gameObject.SetActive(true);
			fadeInObjects[i].FadeIn(instantFade ? 0.0f : fadeTime);
		}

		// Visible objects have changed, so the current viewport rescans its hotspots.
		RefindHotspots();
	}

    IEnumerator DisableGameObjectOnTweenEnds(Tweener tween, GameObject go)
    {
        // Waits while the tween is still running and the object has not been marked shown again.
        while (tween != null && tween.enabled && !shownObjects.Contains(go))
        {
            yield return null;
        }
        if (shownObjects.Contains(go))
        {
            yield break;
        }
        go.SetActive(false);

		RefindHotspots();
    }

	void RefindHotspots()
	{
		if(MAUViewportManager.Instance.CurrentViewport != null)
		{
			MAUViewportManager.Instance.CurrentViewport.RefindSubhotspots(true);
		}
	}
}

/// <summary>
/// One object with the '|'-separated statuses in which it is visible and its cached renderer
/// children; FindRenderers must run before FadeIn or FadeOut.
/// </summary>
[System.Serializable]
public class FXTweenLinkedObject
{
	public GameObject						gameObject;

	public string							states;

	[HideInInspector]
	public GameObject[]						childrenWithRenderers;

	public void FindRenderers()
	{
		if(gameObject != null)
		{
			// Includes inactive children, so objects disabled by a fade-out can still be tweened
			// later.
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			childrenWithRenderers = new GameObject[renderers.Length];
			for(int i = 0; i < renderers.Length; i++)
			{
				childrenWithRenderers[i] = renderers[i].gameObject;
			}
		}
	}

	public TweenAlpha FadeOut(float time)
	{
		TweenAlpha tween = null;
		for(int i = 0; i < childrenWithRenderers.Length; i++)
		{
			// Every renderer child gets its own tween; only the last one is returned.
			tween = TweenAlpha.Begin(childrenWithRenderers[i], time, 0.0f);
		}
		return tween;
	}

	public TweenAlpha FadeIn(float time)
	{
		TweenAlpha tween = null;
		for(int i = 0; i < childrenWithRenderers.Length; i++)
		{
			tween = TweenAlpha.Begin(childrenWithRenderers[i], time, 1.0f);
		}
		return tween;
	}
}
