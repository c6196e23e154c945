/*
 * Runs the friend invite tab. A friend list passed to UpdateInviteList_From_SDK gets last-invite
 * times from UpdateInviteList_From_Server. It is shown 100 entries per page in a scroll list, with
 * more items that jump to the previous or next page. UpdateRewardInfo must be called before the
 * tab is switched on, because OnSetting indexes reward_info. send_user names the friend that the
 * request methods and UpateSendInfo act on, so it has to be set before they run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;



public class GoKakaoInvite : MonoBehaviour
{
	#region invite friend
	private const int KAKAO_INVITE_SHOWING_CNT = 100;

	private NScrollList scroll_list;

	/// <summary>
	/// Holds up to three entries of invite count, item kind, and card uid or quantity; a null entry
	/// hides that milestone's panel.
	/// </summary>
	private List<object> reward_info;

	[NonSerialized] public KakaoFriend send_user;
	#endregion

	private List<KakaoFriend> invite_list = new List<KakaoFriend>();

	private void Awake()
	{
		scroll_list = gameObject.FGetComp<NScrollList>("grp_grid");

		scroll_list.Init(
			App.prefab.LoadPrefab("ScrollList/itm_kakao_invite_cover"), 
			(int)NScrollList.MARGIN.ONE, 
			true);
	}

	/// <summary>
	/// SetTab(false) calls OnDisable directly to clear the list, and Unity also calls OnDisable
	/// when the object is disabled.
	/// </summary>
	public void SetTab(bool is_set)
	{
		if (is_set)
		{
			OnSetting();
		}
		else
		{
			OnDisable();
		}
	}

	private void OnSetting()
	{
		App.fn.UpdateKakaoMyInfo(
			gameObject.GetGobj("my_rank_info"), 
			Def.KAKAO_STATE.KAKAO_INVITE);

		UpdateScrollListPage(0);

		// Milestone i maps to the panel grp_result_itm_(i+1), so index 0 fills grp_result_itm_1.
		for (int i = 0; i < 3; ++i)
		{
			List<object> reward = reward_info.Get<List<object>>(i);
			string reward_go_path = "grp_result_itm_" + (i + 1);
			UIPanel reward_go = gameObject.FGetComp<UIPanel>(reward_go_path);

			UILabel lbl_condition = gameObject.FGetComp<UILabel>(reward_go_path + "/lbl_condition");
			UILabel lbl_item_name = gameObject.FGetComp<UILabel>(reward_go_path + "/lbl_item_name");
			UISprite spr_item_energy = gameObject.FGetComp<UISprite>(reward_go_path + "/spr_item_energy");

			if (reward != null)
			{
				int invite_cnt = reward.Get<int>(0);
				string item_kind = reward.Get<string>(1);

				string condition_txt =
					string.Format("{0}회 초대",
					invite_cnt);

				lbl_condition.SetText(condition_txt);

				// For "card" rewards the third value is a card uid, used for both the name and the
				// thumbnail. For any other kind it is a quantity, shown as the item locale
				// followed by X and the number, such as ...X3.
				if (item_kind == "card")
				{
					int card_uid = reward.Get<int>(2);

					lbl_item_name.SetText(App.fn.GetCardName(card_uid));

					AppTools.ChangeCardSpriteAtlas(spr_item_energy, card_uid, Def.SPRITE_SUBSET._thumbnail_image);
				}
				else
				{
					int item_qty = reward.Get<int>(2);

					lbl_item_name.SetText(string.Format("{0}X{1}", App.fn.GetItemLocale(item_kind), item_qty));

					AppTools.ChangeUIThumnail(spr_item_energy, item_kind);
				}
			}
			else
			{
				reward_go.SetActiveR(false);
			}
		}
	}

	private void OnDisable()
	{
		if (scroll_list != null)
		{
			scroll_list.Clear();
		}
	}

	public void UpdateRewardInfo(List<object> reward)
	{
		reward_info = reward;
	}


	#region update invite list
	public void UpdateInviteList_From_SDK(List<KakaoFriend> f_list)
	{
		invite_list = f_list;
	}

	/// <summary>
	/// Each entry is a kakao uid and an invite time. A matching friend gets the time and becomes
	/// invitable only when more days than invitecool_max have passed since it. Unmatched ids are
	/// only logged, and friends absent from the server list keep their previous values.
	/// </summary>
	public void UpdateInviteList_From_Server(List<object> info_list)
	{
		foreach (var item in info_list)
		{
			var f_info = item as List<object>;

			var target = invite_list.Find(
				delegate (KakaoFriend v)
				{
					return v.kkuid.Equals(f_info.Get<string>(0));
				});

			if (target != null)
			{
				target.inviteitme = f_info.Get<uint>(1);

				bool can_show_invite_btn =
					App.clock.GetBetweenTimeSpan(target.inviteitme).Days > 
					App.my.kakao_info.invitecool_max;

				target.is_invitable = can_show_invite_btn;
			}
			else
			{
				DebugEmptyLogger.Log("unknown friend ... id : " + f_info.Get<string>(0));
			}
		}
	}
	#endregion


	#region on msg connect
	public void UpateSendInfo(string kakao_id, uint invite_time, Dictionary<string, object> reward = null)
	{
		// Items without a friend, which include the more buttons, are filtered out first so the
		// uid comparison below never reads a null friend.
		var items = scroll_list.GetItems<ItmKakaoInviteCover>()
			.FindAll(
			delegate (ItmKakaoInviteCover itm)
			{
				return itm.kkfriend != null;
			});

		var target =
			items.Find(delegate (ItmKakaoInviteCover itm)
			{
				return itm.kkfriend.kkuid == send_user.kkuid;
			});

		// The matched item is marked uninvitable with invite_time and redrawn through UpdateInfo.
		if (target != null)
		{
			var com = target;

			com.kkfriend.inviteitme = invite_time;
			com.kkfriend.is_invitable = false;

			com.UpdateInfo();
		}

		if (reward != null)
		{
			// The counter is raised before UpdateKakaoMyInfo runs, so that call already sees the
			// new value.
			App.my.kakao_info.total_invite_send_cnt++;
		}

		App.fn.UpdateKakaoMyInfo(
			gameObject.GetGobj("my_rank_info"),
			Def.KAKAO_STATE.KAKAO_INVITE);

		if (reward != null)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();

			param["reward"] = reward;

			App.mdm.PushComp<DlgkakaoInviteResult>(
				"dlg_select_kakao_invite_result",
				param);
		}
	}
	#endregion


	#region on message
	public void SendReqInviteSendMsg()
	{
		App.lp.ReqKakaoinvite(send_user.kkuid);
	}

	public void SendReqInvitedenyMsg()
	{
		App.lp.ReqKakaoinvitedeny(send_user.kkuid);
	}
	#endregion


	#region scroll_list
	/// <summary>
	/// Page 0 covers indices 0 to 99 and page 2 starts at 200. A page whose start is past the end,
	/// such as page 1 with 100 friends, is logged and leaves the list as it was.
	/// </summary>
	public void UpdateScrollListPage(int page)
	{
		int st_idx = KAKAO_INVITE_SHOWING_CNT * page;

		if (st_idx < 0 || st_idx >= invite_list.Count)
		{
			DebugEmptyLogger.Log("out of idx");

			return;
		}

		List<KakaoFriend> show_list =
			invite_list.Skip(st_idx).Take(KAKAO_INVITE_SHOWING_CNT).ToList<KakaoFriend>();


		int aft_idx = st_idx + show_list.Count;


		scroll_list.Clear();


		// Every page but the first begins with a back item to page-1. A forward item to page+1
		// ends the page when friends remain after it, so with 250 friends page 1 shows indices 100
		// to 199 with both.
		if (st_idx != 0)
		{
			int target_page = page - 1;

			var itm = scroll_list.Add();

			itm.FGetComp<ItmKakaoInviteCover>().SetMoreBtn(target_page, this);
		}


		foreach (var v in show_list)
		{
			var itm = scroll_list.Add();

			itm.FGetComp<ItmKakaoInviteCover>().SetItem(v, this);
		}

		if (aft_idx < invite_list.Count)
		{
			int target_page = page + 1;

			var itm = scroll_list.Add();

			itm.FGetComp<ItmKakaoInviteCover>().SetMoreBtn(target_page, this);
		}


		scroll_list.MoveFront();
		scroll_list.PreOnLoad(0, 10);
	}
	#endregion
}
