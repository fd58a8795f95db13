using UnityEngine;

/// <summary>
/// Editor-only label shown on scene helpers such as MAUSceneEntryPoint (which requires it). It has
/// no run-time behaviour.
/// </summary>
public class MAUEditorLabel : MonoBehaviour
{
}
