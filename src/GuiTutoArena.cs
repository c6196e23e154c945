/*
 * Fills the tutorial arena screen from the player's cached user and arena info. Start first binds
 * the buttons and looks up the labels, sprite and panels, then InvalidateInfo writes the name,
 * level, rank, class, rating, season and win counts. The queue notice shows only while the arena
 * result time is not yet behind the synced clock. A server result request is made when the arena
 * info says a result should be shown. InvalidateInfo is public and relies on InitComponent having
 * filled the fields.
 */
using UnityEngine;

public class GuiTutoArena : MonoBehaviour
{
	private EUIImageButton m_btn_duel_start;

	private EUIImageButton m_btn_reward;

	private EUIImageButton m_btn_rank;

	private EUIImageButton m_btn_back;

	private GuiTutoArenaInfo m_pnl_party_info;

	private UILabel m_lbl_arena_level;

	private UILabel m_lbl_level;

	private UILabel m_lbl_my_rank;

	private UILabel m_lbl_my_rating;

	private UILabel m_lbl_name;

	private UILabel lbl_arena_season;

	private UILabel m_lbl_my_amount;

	private UILabel m_lbl_my_win;

	private UISprite m_dspr_arena_level;

	private UIButtonMessage m_btn_devil;

	private UIPanel m_grp_arena_queue;

	private UILabel m_Notice;

	private void Start()
	{
		InitComponent();
		InvalidateInfo();
	}

	private void InitComponent()
	{
		m_btn_duel_start.AddEvent(this, "pnl_bottom/grp_button/btn_duel_start", "OnBtnDuelStart");
		m_btn_reward.AddEvent(this, "pnl_bottom/grp_button/btn_reward", "OnBtnReward");
		m_btn_rank.AddEvent(this, "pnl_bottom/grp_button/btn_rank", "OnBtnRank");
		m_btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		m_pnl_party_info = this.FGetComp<GuiTutoArenaInfo>(new string[]
		{
			"pnl_mid/pnl_party_info"
		});
		m_grp_arena_queue = this.FGetComp<UIPanel>(new string[]
		{
			"pnl_mid/grp_arena_queue"
		});
		m_Notice = this.FGetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_arena_queue/lbl_help_text"
		});
		// The help text is the schedule caption followed by the result time. The group stays
		// hidden until InvalidateInfo decides.
		m_Notice.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RESULT_SCHEDULE) + " " + App.my.arena_info.GetResultTime());
		m_grp_arena_queue.SetActiveR(false);
		m_lbl_arena_level = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_arena_level"
		});
		m_lbl_level = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_level"
		});
		m_lbl_my_rank = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_my_rank"
		});
		m_lbl_my_rating = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_my_rating"
		});
		m_lbl_name = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_name"
		});
		m_lbl_my_amount = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_my_amount"
		});
		m_lbl_my_win = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_my_win"
		});
		lbl_arena_season = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/grp_top/lbl_arena_season"
		});
		m_dspr_arena_level = this.GetComp<UISprite>(new string[]
		{
			"pnl_mid/grp_top/grp_z/dspr_arena_level"
		});
		m_btn_devil = this.FGetComp<UIButtonMessage>(new string[]
		{
			"pnl_mid/grp_top/grp_thumnail"
		});
		m_btn_devil.AddEvent(base.gameObject, "OnDevilClick");
	}

	public void InvalidateInfo()
	{
		UserInfo user_info = App.my.user_info;
		m_lbl_name.SetText(user_info.Get_nickname());
		m_lbl_level.SetText("Lv." + user_info.Get_lvl());
		ArenaInfo arena_info = App.my.arena_info;
		int rank = arena_info.Get_rank();
		// A rank of 0 is shown as the out-of-rank text. Any other value becomes the number
		// followed by the WHO_RANK suffix, e.g. 12 and then the suffix.
		if (rank != 0)
		{
			m_lbl_my_rank.SetText(string.Format("{0}{1}", rank, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK)));
		}
		else
		{
			m_lbl_my_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		}
		m_lbl_arena_level.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), arena_info.Get_class()));
		m_lbl_my_rating.SetText(arena_info.Get_rating());
		// The class number picks both the level caption and the badge sprite, e.g. class 3 gives
		// arena_level_3.
		m_dspr_arena_level.spriteName = string.Format("arena_level_{0}", arena_info.Get_class());
		lbl_arena_season.SetText(arena_info.Get_seasonid());
		// Games played is wins plus losses; the win label shows wins alone.
		int play_count = arena_info.Get_win() + arena_info.Get_lose();
		m_lbl_my_amount.SetText(play_count);
		m_lbl_my_win.SetText(arena_info.Get_win());
		// Equal times still count as pending, so the notice stays up at the exact result moment.
		if (App.my.arena_info.GetResultTime() >= App.clock.GetSyncUtcTime())
		{
			m_grp_arena_queue.SetActiveR(true);
		}
		else
		{
			m_grp_arena_queue.SetActiveR(false);
		}
		if (App.my.arena_info.IsShowResult())
		{
			App.lp.ReqArenaResult();
		}
	}

	private void UpdateMyPartyInfo()
	{
		m_pnl_party_info.UpdateInfo();
	}
}
