/*
 * Draws a solid editor sphere in the chosen colour at the object's position, with scale as the
 * radius.
 */
using UnityEngine;

public class MAUEditorPoint : MonoBehaviour
{
    public float scale = 1.0f;
    public Color color = Color.yellow; 

    void OnDrawGizmos()
    {
        Gizmos.color = color;
        Gizmos.DrawSphere(transform.position, scale);
    }

}
