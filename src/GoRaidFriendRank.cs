/*
 * Builds the raid friend ranking. UpdateFriendRank turns server rows into RaidFriend entries, adds
 * the player's own entry and sorts by process, highest first. UpdateScrollListPage then shows 100
 * per page and refreshes the player's own info panel. UpdateFriendRank must run first, since
 * UpdateRaidMyInfo reads my_info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GoRaidFriendRank : MonoBehaviour
{
	private const int KAKAO_FRANK_SHOWING_CNT = 100;

	private NScrollList scroll_list;

	[NonSerialized] public RaidFriend send_user = new RaidFriend();
	private RaidFriend my_info;

	/// <summary>
	/// Starts at 1 and changes only when the player's uid appears on the drawn page. It holds the
	/// 1-based position on that page, so index 105 on page 1 gives 6 here while the row shows 106.
	/// </summary>
	private int my_rank = 1;

	private List<RaidFriend> friend_Rank_list = new List<RaidFriend>();

	private void Awake()
	{
		scroll_list = gameObject.FGetComp<NScrollList>("grp_list");

		scroll_list.Init(
			App.prefab.LoadPrefab("ScrollList/itm_raid_boss_kakao_rank_cover"),
			(int)NScrollList.MARGIN.ONE,
			true);
	}

	public void UpdateFriendRank(List<object> list)
	{
		friend_Rank_list.Clear();

		if (list != null)
		{
			foreach (var v in list)
			{
				// Each row is uid, nickname, process, party rank and leader id, in that order.
				var fv = v as List<object>;

				RaidFriend cur = new RaidFriend();
				cur.uid = fv.Get<int>(0);
				cur.nickname = fv.Get<string>(1);
				cur.process = fv.Get<int>(2);
				cur.party_rank = fv.Get<string>(3);
				cur.leader_id = fv.Get<int>(4);
				friend_Rank_list.Add(cur);
			}
		}
		// The player's own entry joins the list so it is ranked with friends; a null list yields a
		// list holding only the player.
		my_info = new RaidFriend();

		my_info.uid = int.Parse(App.my.user_info._useruid);
		my_info.nickname = App.my.user_info.Get_nickname();
		my_info.process = App.my.user_info.Get_raid_record();
		my_info.party_rank = App.my.user_info.Get_party_rank();
		my_info.leader_id = App.my.user_info.Get_party_leader();

		friend_Rank_list.Add(my_info);
	
		// y.process - x.process sorts in descending order, so 500 comes before 300; List.Sort is
		// not stable, so equal scores may appear in any order.
		friend_Rank_list.Sort(
			delegate(RaidFriend x, RaidFriend y)
			{
				return y.process - x.process;
			});
	}

	public void UpdateScrollListPage(int page)
	{
		int st_idx = KAKAO_FRANK_SHOWING_CNT * page;

		if (st_idx < 0 || st_idx >= friend_Rank_list.Count)
		{
			DebugEmptyLogger.Log("out of idx");
			return;
		}


		List<RaidFriend> show_list =
			friend_Rank_list.Skip(st_idx).Take(KAKAO_FRANK_SHOWING_CNT).ToList<RaidFriend>();


		int aft_idx = st_idx + show_list.Count;


		scroll_list.Clear();


		int ftm = 1;
		if (st_idx != 0)
		{
			int target_page = page - 1;

			var itm = scroll_list.Add();

			itm.FGetComp<ItmRaidFriendRankCover>().SetMoreBtn(target_page, null);
		}


		foreach (var v in show_list)
		{
			var itm = scroll_list.Add();

			// The shown rank is ftm + st_idx, so the first row on page 1 reads 101.
			itm.FGetComp<ItmRaidFriendRankCover>().SetItem(v, ftm + st_idx, null);


			// int.Parse throws if _useruid is not a number.
			if (v.uid == int.Parse(App.my.user_info._useruid))
			{
				my_rank = ftm;
			}

			ftm++;
		}


		if (aft_idx < friend_Rank_list.Count)
		{
			int target_page = page + 1;

			var itm = scroll_list.Add();

			itm.FGetComp<ItmRaidFriendRankCover>().SetMoreBtn(target_page, null);
		}


		scroll_list.MoveFront();
		scroll_list.PreOnLoad(0, 10);
		// Runs after the page loop so my_rank reflects the page just drawn.
		UpdateRaidMyInfo(gameObject.GetGobj("grp_my_info"));
	}

	private void UpdateRaidMyInfo(GameObject base_go)
	{
		UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
		UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
		UILabel lbl_my_damage = base_go.FGetComp<UILabel>("lbl_my_damage");
		UISprite spr_kakao_profile = base_go.FGetComp<UISprite>("spr_kakao_profile");

		AppTools.ChangeCardSpriteAtlas(spr_kakao_profile, my_info.leader_id, Def.SPRITE_SUBSET._thumbnail_image);
		lbl_name.SetText(my_info.nickname);

		lbl_rank.SetText(string.Format("{0}{1}", my_rank, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK)));

		lbl_my_damage.SetText(string.Format("{0}", my_info.process));
	}
}
