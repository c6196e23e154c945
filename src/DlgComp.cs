using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every modal dialog. Show places the dialog at its depth and plays its entrance, after
/// which the in-end events run; RemoveWithEffect plays the exit, destroys the dialog and then runs
/// the out-end events and the AddEvent receiver. Subclasses keep their own private Awake/Start, so
/// all of this is set up in Show.
/// </summary>
public class DlgComp : MonoBehaviour
{
	public delegate void VoidFn();

	#region field variable
	private List<VoidFn> in_end_events = new List<VoidFn>();
	private List<VoidFn> out_end_events = new List<VoidFn>();

	private GameObject receiver;
	private string receive_func;

	private bool is_in_end;
	private bool is_removing;
	#endregion

	#region show / remove
	/// <summary>
	/// Puts the dialog at depth z and starts its entrance. The entrance begins on the next frame,
	/// after DlgItem has faded the panel out and the caller has added its in-end events.
	/// </summary>
	public DlgComp Show(float z)
	{
		Vector3 pos = transform.localPosition;
		pos.z = z;
		transform.localPosition = pos;

		is_in_end = false;
		is_removing = false;

		StartCoroutine("CoShowEffect");

		return this;
	}

	/// <summary>
	/// Plays the exit; when it ends the dialog is destroyed, then the out-end events run, then the
	/// receiver set by AddEvent gets its message.
	/// </summary>
	public void RemoveWithEffect()
	{
		if (is_removing) return;
		is_removing = true;

		StopCoroutine("CoShowEffect");

		if (gameObject.activeInHierarchy) {
			StartCoroutine("CoHideEffect");
		} else {
			OnHideEffectEnd();
		}
	}

	private IEnumerator CoShowEffect()
	{
		yield return null;

		// The entrance fades the panel in; the effect has no length of its own, so it ends here.
		UIPanelAlpha panel = this.FGetComp<UIPanelAlpha>();
		panel.alpha = 1f;
		panel.mLevel = 2;

		OnShowEffectEnd();
	}

	private IEnumerator CoHideEffect()
	{
		yield return null;

		this.FGetComp<UIPanelAlpha>().alpha = 0f;

		OnHideEffectEnd();
	}

	private void OnShowEffectEnd()
	{
		is_in_end = true;

		// Events may add further events or close the dialog, so a copy is run.
		List<VoidFn> events = new List<VoidFn>(in_end_events);
		in_end_events.Clear();

		foreach (VoidFn fn in events) {
			if (is_removing) break;
			fn();
		}
	}

	private void OnHideEffectEnd()
	{
		Destroy(gameObject);

		List<VoidFn> events = new List<VoidFn>(out_end_events);
		out_end_events.Clear();

		foreach (VoidFn fn in events) {
			fn();
		}

		if (receiver != null && !string.IsNullOrEmpty(receive_func)) {
			receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	#region events
	/// <summary>
	/// Runs fn once the entrance has ended; at once when it already has.
	/// </summary>
	public void AddInEndEvent(VoidFn fn)
	{
		if (fn == null) return;

		if (is_in_end) {
			fn();
			return;
		}

		in_end_events.Add(fn);
	}

	/// <summary>
	/// Runs fn after the dialog has closed and been destroyed.
	/// </summary>
	public void AddOutEndEvent(VoidFn fn)
	{
		if (fn == null) return;

		out_end_events.Add(fn);
	}

	/// <summary>
	/// Sends fn to receiver after the dialog has closed. A later call replaces the receiver.
	/// </summary>
	public void AddEvent(GameObject receiver, string fn)
	{
		this.receiver = receiver;
		this.receive_func = fn;
	}
	#endregion

	/// <summary>
	/// Closes this dialog when it is the top one, so a second tap on a closing dialog cannot close
	/// the one under it.
	/// </summary>
	protected void PopIfTop()
	{
		DlgComp top = App.mdm.Peek();

		if (top == null || top.gameObject != gameObject) return;

		App.mdm.Pop();
	}
}
