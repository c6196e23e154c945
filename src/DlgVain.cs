using UnityEngine;
using System.Collections;

/// <summary>
/// The "nothing found" event of a dungeon cell: the small exp and coin it still gives. It is not
/// one of the stacked dialogs, so when it ends (after a while or on a tap) it removes itself and
/// then sends the end event.
/// </summary>
public class DlgVain : MonoBehaviour {
	/// <summary>
	/// Seconds the text stays up without a tap, as long as the item event's.
	/// </summary>
	private const float SHOW_TIME = 2f;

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

	public void PlayVainText(int exp, int coin) {
		this.is_end = false;

		this.FGetComp<UILabel> ("lbl_exp").SetText ("+" + exp);
		this.FGetComp<UILabel> ("lbl_coin").SetText ("+" + coin);

		this.StopAllCoroutines ();
		this.StartCoroutine (this.CoEnd ());
	}

	private IEnumerator CoEnd() {
		yield return new WaitForSeconds (SHOW_TIME);

		this.End ();
	}

	private void OnClick() {
		this.End ();
	}

	private void End() {
		if (this.is_end) return;
		this.is_end = true;

		this.StopAllCoroutines ();
		Destroy (this.gameObject);

		if (this.receiver != null) {
			this.receiver.SendMessage (this.receive_func, SendMessageOptions.DontRequireReceiver);
		}
	}
}
