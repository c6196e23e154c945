using UnityEngine;

/// <summary>
/// The game's image button. A tap arrives as OnClick; the button then sends functionName to
/// recieveObject and onclick_func to onclick_obj (set by the Extensions AddEvent wrappers), each
/// with the button's object as the argument, so a handler may take the GameObject or nothing.
/// A disabled button ignores taps.
/// </summary>
public class EUIImageButton : MonoBehaviour
{
	#region field variable
	public MonoBehaviour recieveObject;
	public string functionName;

	public MonoBehaviour onclick_obj;
	public string onclick_func;

	bool is_enabled = true;
	#endregion

	#region property
	/// <summary>
	/// Also switches the button's collider, as NGUI's image button does.
	/// </summary>
	public bool isEnabled
	{
		get { return is_enabled; }
		set
		{
			is_enabled = value;

			foreach (Collider col in GetComponentsInChildren<Collider>(true))
			{
				if (col.gameObject == gameObject)
				{
					col.enabled = value;
				}
			}
		}
	}
	#endregion

	#region mono behaviour
	void OnClick()
	{
		if (!enabled || !is_enabled) return;

		Send(recieveObject, functionName);
		Send(onclick_obj, onclick_func);
	}
	#endregion

	#region private method
	void Send(MonoBehaviour receiver, string fn)
	{
		if (receiver == null || string.IsNullOrEmpty(fn)) return;

		receiver.SendMessage(fn, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
}
