/*
 * Runs the top bar's scrolling notice ticker and its go-to-top button. While no message is
 * showing, Update polls GoRollingNoticeManager. Update_noti sets the label and tweens it from
 * right to left, and the tween's finish callback clears is_display so the next queued message is
 * taken. The button asks for confirmation and then returns to the main explore screen.
 */
using UnityEngine;

public class GoPnlNoti : MonoBehaviour 
{
	private EUIImageButton	btn_top;

	private UILabel   lbl_noti;
	private UIAnchor  anc_noti;
	private TweenPosition ts_noti;
	/// <summary>
	/// Set when a tween starts and cleared by EnableDisplay when it finishes; while it is set,
	/// Update takes no new message.
	/// </summary>
	private bool is_display = false;

	private readonly Vector3 START_POS = new Vector3(440.0f, 1.0f, -2.0f);
	private readonly Vector3 END_POS = new Vector3(-570.0f, 1.0f, -2.0f);

	private void Awake () 
	{
		InitComponent();
	}

	private void InitComponent() 
	{
		btn_top.AddEvent(this, "anc_noti/offset/btn_top", "OnBtnTop");

		lbl_noti = this.FGetComp<UILabel> ("anc_noti/offset/pnl_flow/lbl_noti");
		lbl_noti.SetText (string.Empty);

		anc_noti = this.GetComp<UIAnchor>("anc_noti");
		anc_noti.uiCamera = Camera.mainCamera;

		ts_noti = lbl_noti.FGetComp<TweenPosition>();
	}

	private void Start() 
	{
	}

	private void OnBtnTop ()
	{
		// Blocked while inside a dungeon whose current state is not stepable.
		if (App.my.dungeon != null && !App.my.dungeon.is_stepable)
		{
			return;
		}

		if (App.sm.Peek().pnl_name.Equals("pnl_edit_party"))
		{
			ScEditParty edit_sc = App.sm.PeekComp<ScEditParty>();
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN_EXPLORE_TOP_BUTTON), edit_sc.MoveBack, true);
		}
		else if (App.sm.Peek().pnl_name != "pnl_cash_shop")
		{
			// Other screens confirm with MoveTop instead of the party editor's MoveBack.
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN_EXPLORE_TOP_BUTTON), MoveTop);
		}
		else 
		{
			// On the cash shop screen the dialog is moved forward to z -165.
			DlgSelect dlg = App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN_EXPLORE_TOP_BUTTON), MoveTop);
			dlg.transform.localPosition = new Vector3(0, 0, -165);
		}
	}

	private void MoveTop() 
	{
		App.mdm.Pop();

		// After the dialog closes, nothing more happens if a main screen is already showing.
		if (App.sm.Peek().pnl_name.StartsWith("pnl_main_")) 
		{
			return;
		}

		App.lp.ReqMainExplore();
	}


	private void Update_noti( string msg  ) 
	{
		lbl_noti.SetText (msg);

		float relativeSizeX = (lbl_noti.relativeSize.x * lbl_noti.cachedTransform.localScale.x);
		Vector3 to = END_POS;
		// Subtracting the scaled label width lets the text's right edge leave view too: a label
		// 300 wide ends at x = -870 instead of -570.
		to.x -= relativeSizeX;

		ts_noti.delay	 = 1f;
		ts_noti.duration = 10f;
		ts_noti.from = START_POS;
		ts_noti.to = to;
		ts_noti.eventReceiver = this.gameObject;
		ts_noti.callWhenFinished = "EnableDisplay";
		ts_noti.style = UITweener.Style.Once;
		ts_noti.Reset();
		ts_noti.Play (true);

		this.is_display = true;
	}

	private void TakeNewMsg() 
	{
		if (GoRollingNoticeManager.Inst != null && GoRollingNoticeManager.Inst.Has_Msg()) {
			string msg = GoRollingNoticeManager.Inst.PopMsg();
			Update_noti( msg );
		}
	}

	private void EnableDisplay()
	{
		is_display = false;
	}

	private void Update() 
	{
		if (is_display == false) 
		{
			TakeNewMsg();
		}
	}

}
