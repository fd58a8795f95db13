/*
 * Keeps a list of item names on a GameObject, replaced whole by SetItemsName.
 */
using UnityEngine;


public class MAUNeedsItems : MonoBehaviour {
	public string[] m_ItemsName;
	public string[] ItemsName {get { return m_ItemsName; }}

	public void SetItemsName(string[] _vNames) {
		m_ItemsName = _vNames;
	}
}
