using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tabs keyed by an enum value of the screen's own tab enum: each key has the objects shown while it
/// is the current tab (content, selected marker, the other tabs' buttons). SetTab hides every joined
/// object, then shows the chosen key's, so an object joined under several keys stays shown for
/// each of them.
/// </summary>
public class UITabControl2
{
	Dictionary<Enum, List<GameObject>> m_tabs = new Dictionary<Enum, List<GameObject>>();

	public UITabControl2()
	{
	}

	public void JoinTab(Enum key, params GameObject[] objs)
	{
		List<GameObject> gos;
		if (!m_tabs.TryGetValue(key, out gos))
		{
			gos = new List<GameObject>();
			m_tabs.Add(key, gos);
		}

		gos.AddRange(objs);
	}

	public void SetTab(Enum key)
	{
		foreach (List<GameObject> gos in m_tabs.Values)
		{
			foreach (GameObject go in gos)
			{
				if (go != null) go.SetActiveR(false);
			}
		}

		List<GameObject> cur_gos;
		if (!m_tabs.TryGetValue(key, out cur_gos)) return;

		foreach (GameObject go in cur_gos)
		{
			if (go != null) go.SetActiveR(true);
		}
	}
}
