using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages between the child panels of its object (the main screen's community, explore and
/// management panels, laid out side by side). A drag sideways further than DRAG_PAGE moves to the
/// next panel that way; the object slides so that panel sits at the centre, and receive_func is then
/// sent to receive_object with the new panel.
/// </summary>
public class NCRPanelControlSlide : MonoBehaviour
{
	#region field variable
	const float DRAG_PAGE = 100f;
	const float SLIDE_TIME = 0.3f;

	public GameObject receive_object;
	public string receive_func = string.Empty;

	string cur_child_name = string.Empty;
	float drag_x = 0f;

	bool is_sliding = false;
	float slide_time = 0f;
	Vector3 slide_from;
	Vector3 slide_to;
	#endregion

	#region public method
	/// <summary>
	/// Shows the named child at the centre at once, without a page event.
	/// </summary>
	public void SetStartChildPanelName(string child_name)
	{
		Transform child = transform.FindChild(child_name);
		if (child == null) return;

		cur_child_name = child_name;
		is_sliding = false;
		transform.localPosition = GetCenterPos(child);
	}
	#endregion

	#region mono behaviour
	void Update()
	{
		if (!is_sliding) return;

		slide_time += Time.deltaTime;
		transform.localPosition = Vector3.Lerp(slide_from, slide_to, slide_time / SLIDE_TIME);

		if (slide_time < SLIDE_TIME) return;

		is_sliding = false;

		Transform child = transform.FindChild(cur_child_name);
		if (receive_object != null && !string.IsNullOrEmpty(receive_func))
		{
			receive_object.SendMessage(receive_func, (child != null) ? child.gameObject : null, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnPress(bool is_pressed)
	{
		if (is_pressed)
		{
			drag_x = 0f;
		}
		else
		{
			if (drag_x <= -DRAG_PAGE) MovePage(1);
			else if (drag_x >= DRAG_PAGE) MovePage(-1);
			drag_x = 0f;
		}
	}

	void OnDrag(Vector2 delta)
	{
		drag_x += delta.x;
	}
	#endregion

	#region private method
	/// <summary>
	/// dir 1 goes to the panel on the right, -1 to the one on the left; at either end nothing
	/// happens.
	/// </summary>
	void MovePage(int dir)
	{
		if (is_sliding) return;

		List<Transform> children = GetChildren();
		int idx = children.FindIndex(t => t.gameObject.name == cur_child_name);
		int next_idx = idx + dir;
		if (idx < 0 || next_idx < 0 || next_idx >= children.Count) return;

		cur_child_name = children[next_idx].gameObject.name;

		is_sliding = true;
		slide_time = 0f;
		slide_from = transform.localPosition;
		slide_to = GetCenterPos(children[next_idx]);
	}

	/// <summary>
	/// The active children from left to right.
	/// </summary>
	List<Transform> GetChildren()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) children.Add(child);
		}
		children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));

		return children;
	}

	Vector3 GetCenterPos(Transform child)
	{
		Vector3 pos = transform.localPosition;
		pos.x = -child.localPosition.x;

		return pos;
	}
	#endregion
}
