using UnityEngine;

/// <summary>
/// Runs HttpCaller's requests (it sits on the Manager object) and asks the player what to do when a
/// request got no answer.
/// </summary>
public class GoHttpUpdater : MonoBehaviour
{
	/// <summary>
	/// The server did not see our last action: the player may send it again or go back to the title.
	/// </summary>
	public void ShowSelectDlg()
	{
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_RETRY), () => {
			App.mdm.Pop();
			App.lp.Resend();
		}, () => {
			App.lp.CloseNet();
			App.lp.GotoTitle();
		});
	}

	/// <summary>
	/// The server did handle our last action: its reply is fetched again.
	/// </summary>
	public void ShowConfirmDlg()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK)).AddOutEndEvent(() => {
			App.lp.ReqLastPacket();
		});
	}
}
