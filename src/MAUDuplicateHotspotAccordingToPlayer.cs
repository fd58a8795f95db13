/*
 * On start, clones its own object under the same parent at the same local position, points the
 * clone's MAUHotspot at m_DuplicatedParentHotspot, and removes this component from the clone.
 */
using UnityEngine;

public class MAUDuplicateHotspotAccordingToPlayer : MonoBehaviour
{
    public MAUHotspot m_DuplicatedParentHotspot;

	// Use this for initialization
	void Start ()
    {
        GameObject go = (GameObject)Instantiate((GameObject)gameObject);
        go.name = gameObject.name;
        go.transform.parent = gameObject.transform.parent;
        go.transform.localPosition = gameObject.transform.localPosition;
        MAUHotspot hs = go.GetComponent<MAUHotspot>();
        hs.m_ParentHotspot = m_DuplicatedParentHotspot;
        Destroy(go.GetComponent<MAUDuplicateHotspotAccordingToPlayer>());
    }

    // Update is called once per frame
    void Update ()
    {
	    
	}
}
