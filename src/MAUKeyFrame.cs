using System;
using UnityEngine;

/// <summary>
/// One facial-expression change of a voiced line (MAUVoice.expressions). When the voice clip
/// reaches startTime, MAUVoice sends it with GameEvent.NewExpression; the character whose name is
/// <see cref="character"/> then blends each Animator layer (except layer 0) from its current weight
/// to the weight of the expression named like the layer, over transitionTime and along curve.
/// Layers without an expression here go to 0 (a "LIPSYNC" layer to 0.7).
/// </summary>
[Serializable]
public class MAUKeyFrame
{
    /// <summary>
    /// Target weight of one Animator layer, found by the layer's name.
    /// </summary>
    [Serializable]
    public class Expression
    {
        public string layerName;
        public float weight;
    }

    public string character;
    public float startTime;
    public float transitionTime;

    /// <summary>
    /// Blend progress over the transition (time 0 to 1); the blend ends once it reaches 1.
    /// </summary>
    public AnimationCurve curve;

    public Expression[] expressions;

    /// <summary>
    /// The expression for an Animator layer, or null when this keyframe leaves the layer out.
    /// </summary>
    public Expression GetExpression(string layerName)
    {
        if (expressions != null)
        {
            for (int i = 0; i < expressions.Length; ++i)
            {
                if (expressions[i] != null && expressions[i].layerName == layerName)
                {
                    return expressions[i];
                }
            }
        }

        return null;
    }
}
