// Stand-in for the NGUI UI library (2.x): buttons, check boxes, inputs, sliders and scroll bars;
// written for this project. NGUI delivers a tap as OnClick to the object under it (the host's "tap"
// does the same), and these components answer it as NGUI does.
using UnityEngine;

/// <summary>
/// On a click, sends functionName to target (its own object when target is null), passing its own
/// object as the argument.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	// SendMessage reaches disabled components too, so a disabled button ignores the click here.
	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;

		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Turns over on each click. Each change sends functionName to eventReceiver with the new state.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool m_checked = false;

	public bool isChecked
	{
		get { return m_checked; }
		set
		{
			if (m_checked == value) return;
			m_checked = value;

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, m_checked, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}

/// <summary>
/// A text field. Its text is shown by the first label under it; until the text is set it is that
/// label's text. Submit (the keyboard's return) sends functionName with the text to eventReceiver
/// (its own object when none is set).
/// </summary>
public class UIInput : MonoBehaviour
{
	string m_text = null;

	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	public void Submit()
	{
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, text, SendMessageOptions.DontRequireReceiver);
	}

	public string text
	{
		get
		{
			if (m_text == null)
			{
				UILabel label = GetComponentInChildren<UILabel>();
				m_text = (label != null) ? label.text : "";
			}
			return m_text;
		}
		set
		{
			m_text = value ?? "";
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = m_text;
		}
	}
}

/// <summary>
/// A progress bar or slider; sliderValue runs from 0 to 1.
/// </summary>
public class UISlider : MonoBehaviour
{
	float m_value = 1f;

	public float sliderValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A scroll bar; scrollValue runs from 0 to 1, and each change of it calls onChange.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;

	float m_value = 0f;

	public float scrollValue
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value) return;
			m_value = v;
			if (onChange != null) onChange(this);
		}
	}
}
