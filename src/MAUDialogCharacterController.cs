/*
 * Animates a named dialogue character from global messaging events, ignoring any event addressed
 * to another character or arriving while inactive. Phoneme events switch the Animator to a state
 * named after the simplified phoneme number, either cross-faded with a time looked up from the
 * previous and current phoneme or played instantly. Expression events snapshot the current layer
 * weights, and Update then blends every layer except layer 0 from that snapshot toward the
 * expression's targets along the keyframe curve.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MAUDialogCharacterController : MonoBehaviour
{
	public string characterName;
	public bool blendPhonemes = true;

	string m_CurrentExpression = string.Empty;
	Dictionary<int, string> layerNamePerIndex = new Dictionary<int, string>();
	Animator m_Animator;
	MAUVoice m_MAUVoice;
	/// <summary>
	/// Starts at 0, so the first blended transition reads row 0 of the transition table.
	/// </summary>
	int lastPhoneme;

	MAUKeyFrame currentExpressionKeyframe;
	float currentExpressionStartTime;
	float[] initValue;

	private void Start()
	{
		m_Animator = GetComponent<Animator>();
		m_MAUVoice = (MAUWorld.Instance.SoundController != null) ? MAUWorld.Instance.SoundController.GetVoice(this.characterName) : null;

		for (int i = 0; i < m_Animator.layerCount; ++i)
		{
			layerNamePerIndex[i] = m_Animator.GetLayerName(i);
		}

		MAUMessaging.AddListener(GameEvent.NewPhoneme, OnNewPhoneme);
		MAUMessaging.AddListener(GameEvent.NewExpression, OnNewExpression);
	}

	private void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.NewPhoneme, OnNewPhoneme);
		MAUMessaging.RemoveListener(GameEvent.NewExpression, OnNewExpression);
	}

	private bool OnNewPhoneme(GameEvent gameEvent, object[] param)
	{
		if (this.gameObject.activeInHierarchy && param.Length == 2)
		{
			string name = (string)param[0];
			if (name == this.characterName)
			{
				MAUPhoneme phoneme = (MAUPhoneme)param[1];
				int current = phoneme.GetSimplifiedPhonemeNumber();
				if (blendPhonemes)
				{
					// The table is indexed [from, to], so each transition time depends on both the
					// previous and the new phoneme.
					float transitionTime = MAULipSync.TransitionTableTimes[lastPhoneme, current];
					m_Animator.CrossFadeInFixedTime(current.ToString(), transitionTime);
				}
				else
				{
					m_Animator.Play(current.ToString());
				}

				lastPhoneme = current;
			}
		}

		return false;
	}

	private bool OnNewExpression(GameEvent gameEvent, object[] param)
	{
		if (this.gameObject.activeInHierarchy && param.Length == 1)
		{
			MAUKeyFrame keyFrame = (MAUKeyFrame)param[0];
			if (keyFrame.character == this.characterName)
			{
				Debug.Log("[MAUDialogCharacterController] New Expression! " + keyFrame.character);
				currentExpressionKeyframe = keyFrame;
				currentExpressionStartTime = Time.time;
				// Index 0 is never filled or used because layer 0 is left to the base animation.
				initValue = new float[m_Animator.layerCount];
				for (int i = 1; i < m_Animator.layerCount; ++i)
				{
					initValue[i] = m_Animator.GetLayerWeight(i);
				}
			}
		}

		return false;
	}

	private void Update()
	{
		if (currentExpressionKeyframe != null)
		{
			float elapsed = Time.time - currentExpressionStartTime;
			// Elapsed time is normalised to 0..1 over the keyframe's transition time before
			// sampling the curve.
			float relativeTime = Mathf.Clamp(elapsed/currentExpressionKeyframe.transitionTime, 0.0f, 1.0f);
			float curveValue = 0.0f;

			//Error In unity4 - evaluate doesn't clamp at curve start and end
			if (relativeTime <= currentExpressionKeyframe.curve.keys[0].time)
				curveValue = currentExpressionKeyframe.curve.keys[0].value;
			// At or past the last key the last key's value is used directly instead of evaluating
			// the curve.
			if (relativeTime >= currentExpressionKeyframe.curve.keys[currentExpressionKeyframe.curve.length - 1].time)
				curveValue = currentExpressionKeyframe.curve.keys[currentExpressionKeyframe.curve.length - 1].value;
			else
				curveValue = currentExpressionKeyframe.curve.Evaluate(relativeTime);
		
			for (int i = 1; i < m_Animator.layerCount; ++i)
			{
				var layerWeight = currentExpressionKeyframe.GetExpression(layerNamePerIndex[i]);
				if (layerWeight != null)
				{
					// Linear blend from the snapshot: start weight 0.2, target 1.0 and curve 0.5
					// give 0.5 × 0.8 + 0.2 = 0.6.
					m_Animator.SetLayerWeight(i, (curveValue * (layerWeight.weight-initValue[i]))+initValue[i]);
				}
				else if (layerNamePerIndex[i].ToUpper() == "LIPSYNC")
				{
					// A layer named LIPSYNC in any letter case that the expression does not list
					// is driven toward 0.7 instead of 0.
					m_Animator.SetLayerWeight(i, (curveValue * (0.7f-initValue[i]))+initValue[i]);
				}
				else 
				{
                    m_Animator.SetLayerWeight(i, (curveValue * (0.0f - initValue[i])) + initValue[i]);
				}
			}

			// The blend ends only when the curve reaches 1; until then Update keeps overwriting
			// the layer weights every frame.
			if (curveValue >= 1.0f)
				currentExpressionKeyframe = null;
		}
	}
}
