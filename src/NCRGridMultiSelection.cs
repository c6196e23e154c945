using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of items built from item_prefab, with selection. A tap on an item selects it (in
/// MULTI_SELECTION a tap on a selected item deselects it, and at most limit_check_count items are
/// selected), sends receive_select_ready_func to receive_select_ready_object, then receive_func to
/// receive_object. After CompleteAddItem the item at center_slot is the selected one.
/// </summary>
public class NCRGridMultiSelection : MonoBehaviour
{
	public enum MULTI_SELECT_OPTION
	{
		SINGLE_SELECTION,
		MULTI_SELECTION,
	}

	#region field variable
	const float CELL_WIDTH = 180f;
	const float CELL_HEIGHT = 260f;
	const int COLUMN_CNT = 3;

	public MULTI_SELECT_OPTION option = MULTI_SELECT_OPTION.SINGLE_SELECTION;

	public GameObject receive_object;
	public string receive_func = string.Empty;

	public GameObject receive_select_ready_object;
	public string receive_select_ready_func = string.Empty;

	public int center_slot = 0;
	public GameObject item_prefab;
	public int limit_check_count = 1;

	List<GameObject> m_items = new List<GameObject>();
	List<GameObject> m_selected_items = new List<GameObject>();
	#endregion

	#region public method
	/// <summary>
	/// A new item from item_prefab, last in the grid.
	/// </summary>
	public GameObject Add()
	{
		GameObject item = Instantiate(item_prefab) as GameObject;
		gameObject.AddChild(item);
		item.name = item_prefab.name + "_" + m_items.Count;

		UIButtonMessage bm = item.AddComponent<UIButtonMessage>();
		bm.AddEvent(gameObject, "OnItemClick");

		m_items.Add(item);

		return item;
	}

	public void Clear()
	{
		foreach (GameObject item in m_items)
		{
			if (item != null) Destroy(item);
		}
		m_items.Clear();
		m_selected_items.Clear();
	}

	/// <summary>
	/// Lays the items out and selects the one at center_slot.
	/// </summary>
	public void CompleteAddItem()
	{
		for (int i = 0; i < m_items.Count; ++i)
		{
			m_items[i].transform.localPosition = new Vector3((i % COLUMN_CNT) * CELL_WIDTH, -(i / COLUMN_CNT) * CELL_HEIGHT, 0f);
		}

		m_selected_items.Clear();
		if (m_items.Count == 0) return;

		m_selected_items.Add(m_items[Mathf.Clamp(center_slot, 0, m_items.Count - 1)]);
		SendSelectReady();
	}

	/// <summary>
	/// The last selected item, or null.
	/// </summary>
	public GameObject GetSelectedItem()
	{
		m_selected_items.RemoveAll(item => item == null);
		if (m_selected_items.Count == 0) return null;

		return m_selected_items[m_selected_items.Count - 1];
	}
	#endregion

	#region private method
	void OnItemClick(GameObject item)
	{
		if (!m_items.Contains(item)) return;

		if (option == MULTI_SELECT_OPTION.SINGLE_SELECTION)
		{
			m_selected_items.Clear();
			m_selected_items.Add(item);
		}
		else if (m_selected_items.Contains(item))
		{
			m_selected_items.Remove(item);
		}
		else if (m_selected_items.Count < limit_check_count)
		{
			m_selected_items.Add(item);
		}
		else
		{
			return;
		}

		SendSelectReady();

		if (receive_object != null && !string.IsNullOrEmpty(receive_func))
		{
			receive_object.SendMessage(receive_func, item, SendMessageOptions.DontRequireReceiver);
		}
	}

	void SendSelectReady()
	{
		if (receive_select_ready_object != null && !string.IsNullOrEmpty(receive_select_ready_func))
		{
			receive_select_ready_object.SendMessage(receive_select_ready_func, GetSelectedItem(), SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
