/*
 * Implements Unity's pointer-exit handler with an empty body, so pointer exits do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MAUScrollContent : MonoBehaviour, IPointerExitHandler
{
	public void OnPointerExit (PointerEventData eventData)
	{
	}
}
