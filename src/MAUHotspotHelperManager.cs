/*
 * Builds one on-screen helper for each active top-level hotspot that is not hidden on the UI,
 * shuffles them, and reveals them one after another. Active runs the steps in order: an optional
 * Clear, then GetHotspots (which calls AddHelper for each qualifying hotspot), then
 * ShuffleHotspots, then ActiveAll. All of them share the m_helpers list. Without forceClear,
 * helpers from an earlier call stay in the list and the new ones are appended after them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MAUHotspotHelperManager : MonoBehaviour
{
	public MAUHotspotHelper m_helperTemplate;
	public float m_activeHotspotOffset = 1.0f;
	public int m_helperAnimTimes = 2;

	private List<MAUHotspotHelper> m_helpers = new List<MAUHotspotHelper>();

	public void Active(bool forceClear = false)
    {
        if (forceClear)
        {
			Clear();
        }
		GetHotspots();
		ShuffleHotspots();
		ActiveAll();
    }

	public void AddHelper(MAUHotspot hotspot)
	{
		MAUHotspotHelper tempHelper = Instantiate(m_helperTemplate) as MAUHotspotHelper;
		tempHelper.transform.SetParent(transform);
		tempHelper.rect.localScale = Vector3.one;
		tempHelper.name = hotspot.FullName;
		// Each helper gets a back-reference to this manager.
		tempHelper.m_manager = this;
		if (hotspot.OverrideButtonHotspotPosition)
		{
			// A hotspot's custom button position is used as given. Otherwise the hotspot's world
			// position is converted to screen space. Both are raised by BottomSpace.
			tempHelper.SetPosition(hotspot.customButtonHotspotPosition + new Vector2(0f, MAUResolutionManager.BottomSpace), null, null, null);
		}
		else
		{
			tempHelper.SetPosition(MAUResolutionManager.GetCalcFinalScreenPosition(hotspot.transform.position) + new Vector3(0, MAUResolutionManager.BottomSpace, 0), null, null, null);
		}
		m_helpers.Add(tempHelper);
	}

	public void RemoveHelper(MAUHotspotHelper helper)
	{
		// Only helpers owned by this list are destroyed. Any other helper passed in is left
		// untouched.
		if(m_helpers.Contains(helper))
		{
			m_helpers.Remove(helper);
			Destroy(helper.gameObject);
		}
	}

	public void Clear()
	{
		foreach(MAUHotspotHelper m in m_helpers)
		{
			Destroy(m.gameObject);
		}
		m_helpers.Clear();
	}

	private void GetHotspots()
	{
		foreach (KeyValuePair<string, Dictionary<string, MAUHotspot>> category in MAUHotspotManager.Instance.HotspotsDictionary)
		{
			foreach (KeyValuePair<string, MAUHotspot> hotspotPair in category.Value)
			{
				if (!hotspotPair.Value.IsSubHotspot && !hotspotPair.Value.IsHiddenOnUI && hotspotPair.Value.gameObject.activeSelf)
				{
					AddHelper(hotspotPair.Value);
				}
			}
		}
	}

	private void ShuffleHotspots()
	{
		int n = m_helpers.Count;
		System.Random random = new System.Random();
		while (n > 1)
		{
			n--;
			// This is a Fisher–Yates pass: k is drawn from 0..n inclusive, so each order is
			// equally likely. Empty and one-element lists are left as they are.
			int k = random.Next(n + 1);
			MAUHotspotHelper value = m_helpers[k];
			m_helpers[k] = m_helpers[n];
			m_helpers[n] = value;
		}
	}

	private void ActiveAll()
	{
		for (int i = 0; i < m_helpers.Count; i++)
		{
			// The shuffled index sets the delay. With m_activeHotspotOffset 1.0, the third helper
			// (i = 2) calls Show after 2 seconds.
			m_helpers[i].Invoke("Show", i*m_activeHotspotOffset);
		}
	}
}
