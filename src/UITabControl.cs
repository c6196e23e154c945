using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tabs of a screen: each key has its tab buttons and the objects shown while it is the current
/// tab. SetState shows the key's objects, hides those of the other keys and disables the current
/// tab's button so it cannot be pressed again. The buttons' own handlers call SetState.
/// </summary>
public class UITabControl : MonoBehaviour
{
	#region field variable
	Dictionary<int, List<EUIImageButton>> m_tab_buttons = new Dictionary<int, List<EUIImageButton>>();
	Dictionary<int, List<GameObject>> m_tab_objects = new Dictionary<int, List<GameObject>>();
	List<int> m_keys = new List<int>();

	int cur_key = -1;
	#endregion

	#region public method
	public void AddTabButton(int key, EUIImageButton btn)
	{
		AddKey(key);
		if (btn != null)
		{
			m_tab_buttons[key].Add(btn);
		}
	}

	public void AddTabObject(int key, GameObject go)
	{
		AddKey(key);
		if (go != null)
		{
			m_tab_objects[key].Add(go);
		}
	}

	/// <summary>
	/// Opens the first tab added until a SetState chooses one.
	/// </summary>
	public void CompleteAdding()
	{
		if (m_keys.Count == 0) return;

		SetState(cur_key < 0 ? m_keys[0] : cur_key);
	}

	public void SetState(int key)
	{
		cur_key = key;

		// An object listed under several keys must end up shown when one of them is chosen, so
		// every object is hidden first.
		foreach (List<GameObject> gos in m_tab_objects.Values)
		{
			foreach (GameObject go in gos)
			{
				if (go != null) go.SetActiveR(false);
			}
		}

		List<GameObject> cur_gos;
		if (m_tab_objects.TryGetValue(key, out cur_gos))
		{
			foreach (GameObject go in cur_gos)
			{
				if (go != null) go.SetActiveR(true);
			}
		}

		foreach (KeyValuePair<int, List<EUIImageButton>> pair in m_tab_buttons)
		{
			foreach (EUIImageButton btn in pair.Value)
			{
				if (btn != null) btn.isEnabled = (pair.Key != key);
			}
		}
	}
	#endregion

	#region private method
	void AddKey(int key)
	{
		if (m_keys.Contains(key)) return;

		m_keys.Add(key);
		m_tab_buttons[key] = new List<EUIImageButton>();
		m_tab_objects[key] = new List<GameObject>();
	}
	#endregion
}
