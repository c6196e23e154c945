/*
 * Fills the dungeon cell dialog with one reward: PlayMeetEvent picks the discovery or looting view
 * from its flag, sets the title and amount labels, and then passes show_time to StartShow of the
 * DlgCellEvt base. The looting view builds a one-entry dictionary keyed by reward kind and lets
 * App.fn.UpdateItemInfo draw the icon, name and count from it. The discovery view hides the icon
 * and writes the amount text itself, as a percentage, a plain count or nothing. Both views write
 * their labels before StartShow is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Content of the dungeon event dialog for a looting or a discovery cell: what was found and how
/// much. It ends after the given time or on a tap, and then sends the end event; the dungeon's
/// next step closes the dialog.
/// </summary>
public class DlgItemGetEvt : DlgCellEvt {
	/// <summary>
	/// Shows the reward of sr for show_time seconds; is_discovery tells a discovery cell from a
	/// looting cell.
	/// </summary>
	public void PlayMeetEvent(StepReward sr, int show_time, bool is_discovery) {
		if (is_discovery) {
			this.ShowDiscovery (sr);
		} else {
			this.ShowLooting (sr);
		}

		this.StartShow (show_time);
	}

	#region show
	private void ShowLooting(StepReward sr) {
		UILabel lbl_title = this.FGetComp<UILabel> ("lbl_title");
		Dictionary<string, object> info = new Dictionary<string, object> ();

		// Reward keys as the cell reward sends them.
		switch (sr.lrt) {
		case Def.LOOTING_TYPE.coin:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_SILVER));
			info.Add ("coin", sr.goods.coin);
			break;
		case Def.LOOTING_TYPE.user_exp:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_EXP));
			info.Add ("exp", sr.goods.exp);
			break;
		case Def.LOOTING_TYPE.card:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_CARD));
			// A card reward without its card adds no entry, so it ends in the hidden-icon branch
			// below, like the default case.
			if (sr.card != null) {
				// The card entry is a two-element list, the card uid first and then the card id.
				info.Add ("card", new List<object> { sr.card.carduid, sr.card.id });
			}
			break;
		case Def.LOOTING_TYPE.event_coin:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_EVENT));
			info.Add ("ec", sr.goods.eventcoin);
			break;
		case Def.LOOTING_TYPE.hp_potion:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM));
			info.Add ("hpo", sr.goods.hpo);
			break;
		case Def.LOOTING_TYPE.party_hp_potion:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM));
			info.Add ("phpo", sr.goods.phpo);
			break;
		case Def.LOOTING_TYPE.watch_potion:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM));
			info.Add ("wppo", sr.goods.wppo);
			break;
		case Def.LOOTING_TYPE.energy_potion:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM));
			info.Add ("epo", sr.goods.epo);
			break;
		case Def.LOOTING_TYPE.cash:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_CASH));
			info.Add ("cash", sr.goods.cash);
			break;
		default:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE));
			break;
		}

		UISprite dspr_item = this.FGetComp<UISprite> ("grp_item/dspr_item");
		// Info is empty for unknown looting types and for a card reward with no card. The icon is
		// then hidden and UpdateItemInfo is skipped, so the name and count labels are not written
		// here.
		if (info.Count == 0) {
			dspr_item.SetActiveR (false);
			return;
		}

		App.fn.UpdateItemInfo (info, dspr_item,
			this.FGetComp<UILabel> ("grp_item/lbl_item_name"),
			this.FGetComp<UILabel> ("grp_item/lbl_item_cnt"));
	}

	private void ShowDiscovery(StepReward sr) {
		UILabel lbl_title = this.FGetComp<UILabel> ("lbl_title");
		UILabel lbl_cnt = this.FGetComp<UILabel> ("grp_item/lbl_item_cnt");

		// A discovery never shows an item icon, so the sprite is hidden before any case is chosen.
		this.FGetComp<UISprite> ("grp_item/dspr_item").SetActiveR (false);

		switch (sr.drt) {
		case Def.DISCOVERY_TYPE.hp_heal_without_death:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_HP));
			lbl_cnt.SetText ("+" + sr.hp_heal_without_death + "%");
			break;
		case Def.DISCOVERY_TYPE.hp_heal_all:
		// Both heal-all types show the same hp_heal amount. The two watchpoint types below
		// likewise share one label.
		case Def.DISCOVERY_TYPE.hp_heal_all_max:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_HP));
			lbl_cnt.SetText ("+" + sr.hp_heal + "%");
			break;
		case Def.DISCOVERY_TYPE.watchpoint:
		case Def.DISCOVERY_TYPE.watchpoint_max:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_WATCH));
			lbl_cnt.SetText ("+" + sr.watchpoint);
			break;
		case Def.DISCOVERY_TYPE.pos:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_LOAD));
			// A pos discovery has no amount, so the count is cleared rather than left with earlier
			// text.
			lbl_cnt.SetText (string.Empty);
			break;
		case Def.DISCOVERY_TYPE.hp_by_kind_outer:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_OUTER));
			lbl_cnt.SetText (GetKindAmountText (sr, Def.KIND.outer));
			break;
		case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_HEAVEN));
			lbl_cnt.SetText (GetKindAmountText (sr, Def.KIND.heaven));
			break;
		case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_DEVILDOM));
			lbl_cnt.SetText (GetKindAmountText (sr, Def.KIND.devildom));
			break;
		default:
			lbl_title.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE));
			lbl_cnt.SetText (string.Empty);
			break;
		}
	}

	/// <summary>
	/// The HP change of the cards of one kind, e.g. "+30%" or "-30%".
	/// </summary>
	private static string GetKindAmountText(StepReward sr, Def.KIND kind) {
		// A missing list, or one too short for this kind's index, gives an empty amount instead of
		// an index error. For example, kind index 2 needs a Count of at least 3.
		if (sr.kind_amount == null || sr.kind_amount.Count <= (int)kind) return string.Empty;

		int amount = sr.kind_amount[(int)kind];
		// The amount 30 gives "+30%" and -30 gives "-30%". Zero gets the plus sign too, giving
		// "+0%".
		return (amount >= 0 ? "+" : string.Empty) + amount + "%";
	}
	#endregion
}
