using UnityEngine;
using System.Collections;

/// <summary>
/// The event text of a dungeon cell. It ends after the time given to StartShow or on a tap, once,
/// and then sends the end event given to AddEndEvent.
/// </summary>
public class DlgCellEvt : MonoBehaviour {
	private GameObject	receiver;
	private string		receive_func;
	private bool		is_end;

	/// <summary>
	/// receiver gets fn when the event ends.
	/// </summary>
	public void AddEndEvent(GameObject receiver, string fn) {
		this.receiver = receiver;
		this.receive_func = fn;
	}

	/// <summary>
	/// (Re)starts the event: it ends after show_time seconds unless a tap ends it first.
	/// </summary>
	protected void StartShow(float show_time) {
		this.is_end = false;

		this.StopAllCoroutines ();
		this.StartCoroutine (this.CoEnd (show_time));
	}

	/// <summary>
	/// Runs when the event ends, before the end event is sent; the object stays by default.
	/// </summary>
	protected virtual void Close() {
	}

	private IEnumerator CoEnd(float show_time) {
		yield return new WaitForSeconds (show_time);

		this.End ();
	}

	private void OnClick() {
		this.End ();
	}

	/// <summary>
	/// Sends the end event once, whether the time ran out or the player tapped first.
	/// </summary>
	private void End() {
		if (this.is_end) return;
		this.is_end = true;

		this.StopAllCoroutines ();
		this.Close ();

		if (this.receiver != null) {
			this.receiver.SendMessage (this.receive_func, SendMessageOptions.DontRequireReceiver);
		}
	}
}
