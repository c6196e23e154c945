using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of rows built from one prefab. The rows go under the list's "drag_pnl/grid"
/// child (or the list itself), in a line from start_p, scrolled so that the focused row sits at
/// standard_slot; each row is named after the prefab and its place ("itm_x_0", "itm_x_1"...). Each row carries an NScrollItem, added by the caller after Add:
/// <list type="bullet">
/// <item>a tap on a row calls its FixedOnClick; the list's predicate then selects it (up to the
/// selection limit given to Init; with a limit of 1 the other rows are deselected) and its callback
/// focuses the row and sends the confirm event (limit 1) or the select event (more), with the
/// row's NScrollItem as the argument;</item>
/// <item>the focused row gets OnFocused(true) and becomes the latest selected row; the focus event
/// is sent with it;</item>
/// <item>the rows near the focus are loaded (OnLoaded(true)), the others unloaded.</item>
/// </list>
/// </summary>
public class NScrollList : MonoBehaviour
{
	/// <summary>
	/// Selection limits for Init.
	/// </summary>
	public enum MARGIN
	{
		ONE = 1,
	}

	#region field variable
	const float ITEM_SPACE = 180f;
	const int DEFAULT_LOAD_CNT = 10;

	/// <summary>
	/// Position of the first row in the grid.
	/// </summary>
	public Vector2 start_p = Vector2.zero;

	/// <summary>
	/// The slot (counted from the first visible one) where the focused row is shown.
	/// </summary>
	public int standard_slot = 0;

	GameObject item_prefab;
	int select_limit = 1;
	bool is_horizontal = false;
	float drag_amount = ITEM_SPACE;
	float drag_sum = 0f;
	int load_cnt = DEFAULT_LOAD_CNT;

	List<GameObject> m_rows = new List<GameObject>();
	int focus_idx = -1;
	GameObject latest_row;
	bool is_dirty = false;

	GameObject confirm_obj;
	string confirm_func;
	GameObject select_obj;
	string select_func;
	GameObject focus_obj;
	string focus_func;
	#endregion

	#region property
	public int Count
	{
		get { return m_rows.Count; }
	}
	#endregion

	#region init / add / remove
	/// <summary>
	/// select_limit is how many rows may be selected at once (1: single selection). The rows of an
	/// earlier Init are dropped.
	/// </summary>
	public void Init(GameObject item_prefab, int select_limit, bool is_horizontal = false)
	{
		Clear();

		this.item_prefab = item_prefab;
		this.select_limit = Mathf.Max(1, select_limit);
		this.is_horizontal = is_horizontal;
	}

	/// <summary>
	/// A new row from the prefab, last in the list.
	/// </summary>
	public GameObject Add()
	{
		GameObject row = Instantiate(item_prefab) as GameObject;
		GetGrid().AddChild(row);

		// NGUI sends a tap to the tapped row; this passes it on to the list.
		UIButtonMessage bm = row.AddComponent<UIButtonMessage>();
		bm.AddEvent(gameObject, "OnItmClick");

		m_rows.Add(row);
		LayoutRow(m_rows.Count - 1);
		is_dirty = true;

		return row;
	}

	public void Remove(Component itm)
	{
		if (itm == null) return;

		Remove(itm.gameObject);
	}

	public void Remove(GameObject row)
	{
		int idx = m_rows.IndexOf(row);
		if (idx < 0) return;

		m_rows.RemoveAt(idx);
		if (latest_row == row) latest_row = null;
		Destroy(row);

		if (m_rows.Count == 0)
		{
			focus_idx = -1;
			return;
		}

		if (idx < focus_idx)
		{
			--focus_idx;
		}
		else if (idx == focus_idx)
		{
			// The focus passes to the row that took the removed one's place.
			Focus(Mathf.Min(idx, m_rows.Count - 1), true);
			return;
		}

		AligningItems();
		UpdateLoadedRows();
	}

	/// <summary>
	/// Drops every row; each row's ItmDestroy runs first.
	/// </summary>
	public void Clear()
	{
		foreach (GameObject row in m_rows)
		{
			if (row == null) continue;

			NScrollItem itm = row.GetComponent<NScrollItem>();
			if (itm != null) itm.ItmDestroy();

			Destroy(row);
		}

		m_rows.Clear();
		focus_idx = -1;
		latest_row = null;
		drag_sum = 0f;
	}
	#endregion

	#region events
	/// <summary>
	/// fn receives the row's NScrollItem when a row is confirmed (single selection).
	/// </summary>
	public void AddConfirmEvt(GameObject recv, string fn)
	{
		confirm_obj = recv;
		confirm_func = fn;
	}

	/// <summary>
	/// fn receives the row's NScrollItem when a row is selected or deselected (multi selection).
	/// </summary>
	public void AddSelectEvt(GameObject recv, string fn)
	{
		select_obj = recv;
		select_func = fn;
	}

	/// <summary>
	/// fn receives the row's NScrollItem when a row gets the focus; (null, null) clears it.
	/// </summary>
	public void AddFocusEvt(GameObject recv, string fn)
	{
		focus_obj = recv;
		focus_func = fn;
	}
	#endregion

	#region items
	public List<GameObject> GetAllItems()
	{
		return new List<GameObject>(m_rows);
	}

	/// <summary>
	/// The rows' components in list order, or null when there is none (as GetSelectedItems).
	/// </summary>
	public List<T> GetItems<T>() where T : Component
	{
		List<T> items = new List<T>();
		foreach (GameObject row in m_rows)
		{
			if (row == null) continue;

			T comp = row.GetComponent<T>();
			if (comp != null) items.Add(comp);
		}
		return (items.Count == 0) ? null : items;
	}

	/// <summary>
	/// The row last selected or focused, or null.
	/// </summary>
	public GameObject GetLatestSelectedItem()
	{
		return (latest_row == null) ? null : latest_row;
	}

	public T GetLatestSelectedItem<T>() where T : Component
	{
		GameObject row = GetLatestSelectedItem();

		return (row == null) ? null : row.GetComponent<T>();
	}

	/// <summary>
	/// The selected rows in list order, or null when none is selected.
	/// </summary>
	public List<T> GetSelectedItems<T>() where T : Component
	{
		List<T> items = new List<T>();
		foreach (GameObject row in m_rows)
		{
			NScrollItem itm = GetItm(row);
			if (itm == null || !itm.is_selected) continue;

			T comp = row.GetComponent<T>();
			if (comp != null) items.Add(comp);
		}
		return (items.Count == 0) ? null : items;
	}

	public bool IsSingleSelect()
	{
		return select_limit == 1;
	}

	public int GetItmIdx(NScrollItem itm)
	{
		if (itm == null) return -1;

		return m_rows.IndexOf(itm.gameObject);
	}
	#endregion

	#region scroll
	/// <summary>
	/// Focuses row idx (kept within the list) and scrolls it to standard_slot.
	/// </summary>
	public void MoveTo(int idx)
	{
		if (m_rows.Count == 0) return;

		Focus(Mathf.Clamp(idx, 0, m_rows.Count - 1), true);
	}

	public void MoveFront()
	{
		MoveTo(0);
	}

	/// <summary>
	/// Loads rows start to start + count - 1 now; later focus moves keep that many rows loaded.
	/// </summary>
	public void PreOnLoad(int start, int count)
	{
		load_cnt = Mathf.Max(1, count);

		for (int i = Mathf.Max(0, start); i < m_rows.Count && i < start + count; ++i)
		{
			NScrollItem itm = GetItm(m_rows[i]);
			if (itm != null) itm.OnLoaded(true);
		}
	}

	/// <summary>
	/// Lays all rows out again (after adding many) and names them by their place.
	/// </summary>
	public void AligningItems()
	{
		for (int i = 0; i < m_rows.Count; ++i)
		{
			LayoutRow(i);
		}
	}

	/// <summary>
	/// How far a drag must go to move the focus by one row.
	/// </summary>
	public void SetDragAmount(float drag_amount)
	{
		this.drag_amount = Mathf.Max(1f, drag_amount);
	}
	#endregion

	#region mono behaviour
	void Update()
	{
		if (!is_dirty) return;
		is_dirty = false;

		foreach (GameObject row in m_rows)
		{
			GetItm(row);
		}
		UpdateLoadedRows();
	}

	void OnDrag(Vector2 delta)
	{
		if (m_rows.Count == 0) return;

		drag_sum += is_horizontal ? -delta.x : delta.y;

		int step = (int)(drag_sum / drag_amount);
		if (step == 0) return;

		drag_sum -= step * drag_amount;
		MoveTo(Mathf.Max(0, focus_idx) + step);
	}

	void OnItmClick(GameObject row)
	{
		NScrollItem itm = GetItm(row);
		if (itm == null) return;

		itm.FixedOnClick();
	}
	#endregion

	#region private method
	GameObject GetGrid()
	{
		Transform grid = transform.FindChild("drag_pnl/grid");

		return (grid != null) ? grid.gameObject : gameObject;
	}

	/// <summary>
	/// The row's NScrollItem, tied to this list's selection the first time it is asked for.
	/// </summary>
	NScrollItem GetItm(GameObject row)
	{
		if (row == null) return null;

		NScrollItem itm = row.GetComponent<NScrollItem>();
		if (itm != null && itm.select_cb == null)
		{
			itm.select_pred = SelectPred;
			itm.select_cb = SelectCb;
		}
		return itm;
	}

	bool SelectPred(NScrollItem itm)
	{
		if (IsSingleSelect()) return true;
		if (itm.is_selected) return false;

		List<NScrollItem> selected = GetSelectedItems<NScrollItem>();

		return selected == null || selected.Count < select_limit;
	}

	void SelectCb(NScrollItem itm)
	{
		int idx = m_rows.IndexOf(itm.gameObject);
		if (idx < 0) return;

		if (IsSingleSelect())
		{
			foreach (GameObject row in m_rows)
			{
				NScrollItem other = GetItm(row);
				if (other != null && other != itm && other.is_selected) other.SetSelected(false);
			}
		}

		Focus(idx, true);

		if (IsSingleSelect())
		{
			Send(confirm_obj, confirm_func, itm);
		}
		else
		{
			Send(select_obj, select_func, itm);
		}
	}

	void Focus(int idx, bool send_evt)
	{
		if (focus_idx >= 0 && focus_idx < m_rows.Count && focus_idx != idx)
		{
			NScrollItem old_itm = GetItm(m_rows[focus_idx]);
			if (old_itm != null) old_itm.OnFocused(false);
		}

		focus_idx = idx;
		latest_row = m_rows[idx];

		NScrollItem itm = GetItm(latest_row);
		if (itm != null) itm.OnFocused(true);

		AligningItems();
		UpdateLoadedRows();

		if (send_evt && itm != null)
		{
			Send(focus_obj, focus_func, itm);
		}
	}

	/// <summary>
	/// Places row idx on its slot; the list is scrolled so that the focused row is at
	/// standard_slot.
	/// </summary>
	void LayoutRow(int idx)
	{
		GameObject row = m_rows[idx];
		row.name = item_prefab.name + "_" + idx;

		int slot = idx - GetFirstVisible();
		Vector3 pos = row.transform.localPosition;
		if (is_horizontal)
		{
			pos.x = start_p.x + slot * ITEM_SPACE;
			pos.y = start_p.y;
		}
		else
		{
			pos.x = start_p.x;
			pos.y = start_p.y - slot * ITEM_SPACE;
		}
		row.transform.localPosition = pos;
	}

	int GetFirstVisible()
	{
		return Mathf.Max(0, focus_idx - standard_slot);
	}

	/// <summary>
	/// Keeps load_cnt rows loaded from the first visible one (the focused row less standard_slot).
	/// </summary>
	void UpdateLoadedRows()
	{
		int first = Mathf.Max(0, Mathf.Min(GetFirstVisible(), m_rows.Count - load_cnt));

		for (int i = 0; i < m_rows.Count; ++i)
		{
			NScrollItem itm = GetItm(m_rows[i]);
			if (itm != null) itm.OnLoaded(i >= first && i < first + load_cnt);
		}
	}

	void Send(GameObject recv, string fn, NScrollItem itm)
	{
		if (recv == null || string.IsNullOrEmpty(fn)) return;

		recv.SendMessage(fn, itm, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
}
