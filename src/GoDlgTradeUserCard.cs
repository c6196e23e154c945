/*
 * Read-only view of the other trader's card and message. Start hides the card views, then shows
 * them with the card under "user_card" if the context holds one, and sets the message from
 * "user_msg". Tapping the card front opens a card detail dialog with the stored card.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoDlgTradeUserCard : MonoBehaviour
{
	private UILabel lbl_card_level;
	private UILabel lbl_card_name;
	private UILabel lbl_msg;

	private GoCard crf;
	private GameObject gcf;

	private GameObject grp_card;

	/// <summary>
	/// Set on the first UpdateInfo so the views are revealed only once; nothing here clears it.
	/// </summary>
	private bool card_selected;

	private Card card;


	private void Awake()
	{
		InitComponent();
	}

	private void Start ()
	{
		Invalidate();
	}

	private void InitComponent()
	{
		lbl_card_level = gameObject.FGetComp<UILabel>("lbl_card_level");
		gameObject.FGetComp<UIButtonMessage>("grp_card_front").AddEvent(
			gameObject, "OnBtnCardDetail");

		string path = "grp_card_name";

		lbl_card_name = gameObject.FGetComp<UILabel>(path + "/lbl_card_name");

		path = "grp_msg";
		lbl_msg = gameObject.FGetComp<UILabel>(path + "/lbl_msg");

		crf = gameObject.FGetComp<GoCard>("grp_card_front");
		gcf = crf.gameObject;

		grp_card = gameObject.GetGobj("grp_card_name");
	}

	#region 데이터 출력
	private void Invalidate()
	{
		App.hom.Hide(gcf);
		App.hom.Hide(lbl_card_level.gameObject);
		App.hom.Hide(grp_card);

		var ctx = App.sm.PeekCTX();

		// A missing or null "user_card" leaves the card views hidden, while "user_msg" is cast
		// without a check and must exist as a string.
		if (ctx.ContainsKey("user_card") && ctx["user_card"] != null)
		{
			UpdateInfo((Card)ctx["user_card"]);
		}

		string user_msg = (string)ctx["user_msg"];
		lbl_msg.SetText(user_msg);
	}
	#endregion

	private void UpdateInfo(Card cd)
	{
		card = cd;

		if (!card_selected)
		{
			App.hom.Show(gcf);
			App.hom.Show(lbl_card_level.gameObject);
			App.hom.Show(grp_card);

			card_selected = true;
		}

		BattleCard bc = new BattleCard(cd);

		crf.SetCard(cd, Def.SPRITE_SUBSET._card, 0);

		lbl_card_level.SetText("Lv." + bc.level);
		lbl_card_name.SetText(bc.Name);
	}

	private void OnBtnCardDetail()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("card", card);

		App.mdm.Push("dlg_card_detail", param);
	}
}
