/*
 * Runs a three-card pick for a dungeon step: the row of cards slides up, the player taps one, the
 * choice goes to a walk-effect receiver, and later the cards flip to show their faces before the
 * row slides back down. Awake turns each child object into an ExpCardObject and loads a weighted
 * chance row for the current dungeon. The tapped card shows the real step reward from ConvertType,
 * while each other card gets a decoy drawn from a chance row, or all cards take types from lists
 * passed in from outside. SetCardInfo uses the CARD_EVENT value as an index into the icon and
 * label tables, and RotateFinishCard applies the result when a card turns face up. Receivers hear
 * of card-up, selection and card-down through SendMessage, using the function names that AddEvent
 * sets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NCRExploreCard : MonoBehaviour {
	/// <summary>
	/// Holds the widgets of one card child, plus the icon name, label text and flip direction that
	/// SetCardInfo fills and RotateFinishCard later shows.
	/// </summary>
	private class ExpCardObject {
		public GameObject go;

		public UIButtonMessage btn_msg;
		public UISprite spr_back;
		public UISprite spr_back_cover;
		public UISprite spr_back_selected;
		public UISprite spr_front_event;
		public UISprite spr_front_back;
		public Animan rotate_ani;
		
		/// <summary>
		/// Set by SetCardInfo before the flip and read only when the card turns face up.
		/// </summary>
		public string name_spr_event;
		public string name_text;
		/// <summary>
		/// True only for EVENT_COIN cards; RotateFinishCard uses it to pick the event atlas instead
		/// of the dungeon atlas.
		/// </summary>
		public bool is_event_icon;
		/// <summary>
		/// RotateFinishCard reveals the face only while this is true; ResetData sets it back to
		/// true for each new round.
		/// </summary>
		public bool is_rotate_forward = true;
		
		public BoxCollider bc;
		public UILabel lbl_card_name;

		/// <summary>
		/// Finds each widget by child name; the front icon, front background and label are looked
		/// up under the grp_card_front child, and the rest on the card object itself.
		/// </summary>
		public ExpCardObject (GameObject go) {
			this.go = go;

			this.rotate_ani = go.FGetComp<Animan>();
			this.btn_msg = go.FGetComp<UIButtonMessage>();
			this.spr_back_selected = go.FGetComp<UISprite>("spr_btn_card_selected");

			this.spr_back = go.FGetComp<UISprite>("spr_btn_card_back");
			this.spr_back_cover = go.FGetComp<UISprite>("spr_btn_card_cover");
			
			GameObject grp_card_front = go.GetGobj("grp_card_front");
			this.spr_front_event = grp_card_front.FGetComp<UISprite>("dspr_icon");
			this.spr_front_back = grp_card_front.FGetComp<UISprite>("spr_btn_card_front");
			this.lbl_card_name = grp_card_front.FGetComp<UILabel>("lbl_card_name");
			
			this.bc = go.FGetComp<BoxCollider>();
		}

		/// <summary>
		/// The button is disabled in both branches so the card can't be tapped while it turns. With
		/// callback, RotateFinish on the given object is registered with the animation; without it,
		/// a null target and an empty name are registered instead, the form PlayRotateEachCards
		/// uses because it re-enables the buttons itself rather than hiding the row.
		/// </summary>
		public void PlayRotate(GameObject gameObject, bool forward, bool callback = true) {
			is_rotate_forward = forward;
			if(callback) {
				rotate_ani.AddCallBack(gameObject, "RotateFinish");
				this.btn_msg.enabled = false;
			} else {
				rotate_ani.AddCallBack(null, string.Empty);
				this.btn_msg.enabled = false;
			}
			
			rotate_ani.PlayAnimation("ani_dungeon_grp_card_btn", false, true);
		}
		
		/// <summary>
		/// Hides the face parts and both overlays so the card shows only its back at the start of a
		/// round.
		/// </summary>
		public void ResetData() {
			spr_front_event.SetActiveR(false);
			spr_front_back.SetActiveR(false);
			
			spr_back_cover.SetActiveR(false);
			spr_back_selected.SetActiveR(false);
			
			lbl_card_name.SetActiveR(false);
			
			is_rotate_forward = true;
		}
	}

	/// <summary>
	/// Moves the whole row between y -800 and y -15 (set in Awake); forward play raises it and
	/// backward play lowers it.
	/// </summary>
	private TweenPosition twn_pos;
	public GameObject receive_walk_effect_class;
	public string receive_walk_effect_play_func;
	public string receive_walk_effect_play_func_view;
	public GameObject m_finish_card_up_receiver;
	public string m_finish_card_up_function;
	public GameObject m_finish_card_down_receiver;
	public string m_finish_card_down_function;
	public GameObject m_select_card_receiver;
	public string m_select_card_function;
	/// <summary>
	/// Index of the tapped card, written by SelectCard and read by SetExploreCard to decide which
	/// card gets the real reward.
	/// </summary>
	private int m_select_card;
	/// <summary>
	/// CARD_EVENT value of the real step reward, as ConvertType computes it.
	/// </summary>
	private int m_type;
	private PRESENTATION_TYPE m_presentation;
    /// <summary>
    /// Cached in Awake; GetSprName reads it to pick the EVENT_COIN icon.
    /// </summary>
    private bool is_dun_event;

	/// <summary>
	/// Values double as indexes into EVENT_ICON_FILENAME and locale_lst, which hold 22 entries
	/// each, one per value below CARD_EVENT_MAX, so a new value needs a matching entry in both
	/// arrays.
	/// </summary>
	public enum CARD_EVENT {
		NOTHING = 0,
		LOOTING_COIN = 1,
		LOOTING_EXP = 2,
		LOOTING_CARD = 3,
		EVENT_COIN = 4,
		DISCOVERY_HEAL = 5,
		DISCOVERY_WATCHPOINT = 6,
		DISCOVERY_MOVE_CELL = 7,
		BATTLE_NORMAL = 8,
		BATTLE_RARE = 9,
		BATTLE_BOSS = 10,
		BATTLE_RAID = 11,
		NOTHING_FRIEND = 12,
		DISCOVERY_KIND_OUTER = 13,
		DISCOVERY_KIND_HEAVEN = 14,
		DISCOVERY_KIND_DEVILDOM = 15,
        LOOTING_HP_POTION = 16,			    
        LOOTING_PARTY_HP_POTION = 17,			
        LOOTING_WATCH_POTION = 18,	
        LOOTING_ENERGY_POTION = 19,	
        LOOTING_TRANSFER_POTION = 20,
        LOOTING_CASH = 21,
		CARD_EVENT_MAX
	}

	public enum PRESENTATION_TYPE {
		NORMAL,
		VIEW_AFTER_WARK
	}
    /// <summary>
    /// Entry 4 (EVENT_COIN) is empty because GetSprName chooses that icon from is_dun_event instead
    /// of reading this table.
    /// </summary>
    private readonly string[] EVENT_ICON_FILENAME = {
            "Icon_cardbtn_nothing", "Icon_cardbtn_looting_1", "Icon_cardbtn_looting_2",
            "Icon_cardbtn_looting_3", string.Empty, "Icon_cardbtn_discovery_1", "Icon_cardbtn_discovery_2",
            "Icon_cardbtn_discovery_3", "Icon_cardbtn_battle_normal", "Icon_cardbtn_battle_rare",
            "Icon_cardbtn_battle_boss", "Icon_cardbtn_battle_raid", "Icon_cardbtn_nothing",
            "Icon_cardbtn_discovery_4", "Icon_cardbtn_discovery_6", "Icon_cardbtn_discovery_5", "icon_cardbtn_looting_4",
            "icon_cardbtn_looting_5","icon_cardbtn_looting_6","icon_cardbtn_looting_7","icon_cardbtn_looting_8","icon_cardbtn_looting_9"
        };
	/// <summary>
	/// Same order as CARD_EVENT; SetCardInfo indexes it with the card type to get the label text.
	/// </summary>
	private LOCALE_DB.UI_LOCALE[] locale_lst = {
            LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE, LOCALE_DB.UI_LOCALE.CARD_FRONT_SILVER,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_EXP, LOCALE_DB.UI_LOCALE.CARD_FRONT_CARD,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_EVENT, LOCALE_DB.UI_LOCALE.CARD_FRONT_HP,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_WATCH, LOCALE_DB.UI_LOCALE.CARD_FRONT_LOAD,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_BATTLE, LOCALE_DB.UI_LOCALE.CARD_FRONT_RARE_BATTLE,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_BOSS_BATTLE, LOCALE_DB.UI_LOCALE.CARD_FRONT_RAID,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE, LOCALE_DB.UI_LOCALE.CARD_FRONT_OUTER,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_HEAVEN, LOCALE_DB.UI_LOCALE.CARD_FRONT_DEVILDOM,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM, LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM, LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
            LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM, LOCALE_DB.UI_LOCALE.CARD_FRONT_CASH
        };

	/// <summary>
	/// One entry per child of this object, in child order, so index i matches the SelectCard
	/// handler with suffix i.
	/// </summary>
	List<ExpCardObject> card_list = new List<ExpCardObject>();
    /// <summary>
    /// Weights read by GetEventImgIndex; Awake removes the cell at index 0, so index k of the
    /// remaining cells maps to CARD_EVENT value k.
    /// </summary>
    List<object> m_chance_table = new List<object>();

	void Awake () {
        bool _is_dungeon_events = App.em.Is_Dun_Event();
        is_dun_event = _is_dungeon_events;
		int new_index = 0;
		// Each child's button sends SelectCard plus its index, so children 0 to 2 reach
		// SelectCard0 to SelectCard2; those handlers, BtnEnable, BtnDisable and the reveal
		// coroutines all cover exactly three cards.
		foreach(Transform child in gameObject.transform) {
			ExpCardObject card = new ExpCardObject (child.gameObject);
			card.btn_msg.AddEvent(gameObject, "SelectCard" + new_index);
			card_list.Add(card);
			
			Vector3 scale = child.gameObject.transform.localScale;
			scale.Set(1, 1, 1);

			new_index++;
		}
		// The tween reports to this object, so callWhenFinished names such as OnFinishCardUp
		// resolve here; it stays disabled until a show or hide call turns it on.
		twn_pos = gameObject.FGetComp<TweenPosition>();
		twn_pos.eventReceiver = gameObject;
		twn_pos.from = new Vector3(0, -800, -2);
		twn_pos.to = new Vector3(0, -15, -2);
		twn_pos.enabled = false;
		twn_pos.duration = 0.25f;
		transform.localPosition.Set(0, -800, -2);

        // A dungeon id of 0 falls back to the row keyed 1.
        if (App.my.dungeon.dungeon_id != 0)
        {
            m_chance_table = App.db.GetRow(DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW, App.my.dungeon.dungeon_id.ToString());
            
        }
        else
        {
            m_chance_table = App.db.GetRow(DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW,"1");
        }
        m_chance_table.RemoveAt(0);
        App.rand.ResetSeed_Time();
	}

	public void SetPresentationType (PRESENTATION_TYPE type) {
		m_presentation = type;
	}
	public PRESENTATION_TYPE GetPresentationType (PRESENTATION_TYPE type) {
		return m_presentation;
	}
	/// <summary>
	/// Starts a new round: every card is cleared, the buttons are enabled and the row rises;
	/// OnFinishCardUp then enables the colliders.
	/// </summary>
	public void ShowExploreCard () {
		App.sound.Play(Def.SOUND.se_cardcome);
		card_list.ForEach(c => {
			c.ResetData();
			c.btn_msg.enabled = true;
		});

		twn_pos.enabled = true;
		twn_pos.Play(true);
		twn_pos.callWhenFinished = "OnFinishCardUp";
	}

	//보기 전용
	public void ShowExploreCard4View () {
		// Only clears the faces: no sound, no button change and no slide.
		card_list.ForEach(c => {
			c.ResetData();
		});
	}

	/// <summary>
	/// Raises the row like ShowExploreCard but skips ResetData, so faces and overlays already shown
	/// stay in place.
	/// </summary>
	public void WalkEndShowCard () {
		App.sound.Play(Def.SOUND.se_cardcome);
		card_list.ForEach(c => {
			c.btn_msg.enabled = true;
		});

		twn_pos.enabled = true;
		twn_pos.Play(true);
		twn_pos.callWhenFinished = "OnFinishCardUp";
	}

	/// <summary>
	/// Depends on SelectCard having set m_select_card: the tapped card gets the real reward type
	/// and each other card a decoy. A decoy is the boss card when CheckBossEvent holds, a draw from
	/// row 0 when the ScDungeon watchpoint is exactly 100, and otherwise a draw from
	/// m_chance_table.
	/// </summary>
	public void SetExploreCard () {
		StepReward sr = App.my.dungeon.step_reward;
		m_type = ConvertType(sr);

		for(int i = 0; i < card_list.Count; i++) {
			if(i != m_select_card) {
                ScDungeon script = App.sm.PeekComp< ScDungeon>();

                if (CheckBossEvent())
                {
                    SetCardInfo(i, 10);
                }
                else if (script != null && script.watchpoint == 100)
                {
                    int _bgid = GetEventImgIndex4MaxWatch();
                    SetCardInfo(i, _bgid);
                }
                else
                {
                    int _bgid = GetEventImgIndex();
                    SetCardInfo(i, _bgid);
                }
			}
			else {
				SetCardInfo(i, m_type);
			}
		}
	}

	/// <summary>
	/// Sets card i from entry i of two parallel lists of type codes and ids; returns early when
	/// either list is null or both are empty.
	/// </summary>
	public void SetExploreCard (List<object> type, List<object> type_ids) {
		if(type == null || type_ids == null) {
			return;
		}
		if(type.Count <= 0 && type_ids.Count <= 0) {
			return;
		}
		for(int i = 0; i < card_list.Count; i++) {
			string pType = type.Get<string>(i);
			int pType_id = type_ids.Get<int>(i);
			SetCardInfo(i, ConvertType(pType, pType_id));
		}
	}

    /// <summary>
    /// Draws an index from cumulative weights. With weights 0.5, 0.3 and 0.2 and a draw of 0.65,
    /// the running sum is 0.5 and then 0.8, so index 1 (LOOTING_COIN) is returned. An empty table,
    /// or weights that add up to less than the draw, give 0 (NOTHING).
    /// </summary>
    private int GetEventImgIndex()
    {
        float nSum = 0.0f;

        float nRateAccount = App.rand.Range(0.0f,1.0f);

        int index =0;
        foreach (object nRate in m_chance_table)
        {
            nSum+=Convert.ToSingle(nRate);
            if (nSum >= nRateAccount)
            {
                return index;
            }
            index++;
        }
        return 0;
    }

    private int GetEventImgIndex4MaxWatch()
    {
        float nSum = 0.0f;
        
        float nRateAccount = App.rand.Range(0.0f,1.0f);

        int index =0;

        // Row 0 supplies the weights used at full watchpoint; it is fetched on each call and its
        // first cell is dropped, as with m_chance_table.
        List<object> workList = App.db.GetRow(DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW,"0");

        if ( workList == null )
        {
            // Without that row, an even split picks BATTLE_RARE (9) or BATTLE_BOSS (10).
            return nRateAccount < 0.5f ? 9 : 10;
        }
        
        
        workList.RemoveAt(0);

        foreach (object nRate in workList)
        {

            nSum+=Convert.ToSingle(nRate);
            if (nSum >= nRateAccount)
            {
                return index;
            }
            index++;
        }
        return 0;
        
    }

    /// <summary>
    /// True on the last cell (cur_p equal to max_p) of a dungeon whose id is nonzero and outside
    /// 10000 to 20000 inclusive; for example, id 15000 on its last cell gives false and id 500
    /// gives true.
    /// </summary>
    private bool CheckBossEvent()
    {
        bool _lastcell = App.my.dungeon.cur_p == (App.my.dungeon.max_p);
        bool _tutorial = App.my.dungeon.dungeon_id != 0;
        bool _event = App.my.dungeon.dungeon_id < 10000 || App.my.dungeon.dungeon_id > 20000;

        return _tutorial && _lastcell && _event;
    }

	/// <summary>
	/// Lowers the row, and when the tween ends OnFinishCardDown notifies the card-down receiver.
	/// </summary>
	void HideExploreCard () {
		App.sound.Play(Def.SOUND.se_cardcome);
		twn_pos.enabled = true;
		twn_pos.Play(false);
		twn_pos.callWhenFinished = "OnFinishCardDown";
	}

	/// <summary>
	/// Lowers the row with the finish callback cleared, so no receiver is notified.
	/// </summary>
	public void HideCard () {
		App.sound.Play(Def.SOUND.se_cardcome);
		twn_pos.enabled = true;
		twn_pos.Play(false);
		twn_pos.callWhenFinished = string.Empty;
	}

	/// <summary>
	/// Colliders come on only once the row is fully up; SelectCard turns them off again.
	/// </summary>
	void OnFinishCardUp () {
		card_list.ForEach(c => c.bc.enabled = true);
		if(m_finish_card_up_receiver != null) {
			m_finish_card_up_receiver.SendMessage(m_finish_card_up_function, SendMessageOptions.DontRequireReceiver);
		}
		twn_pos.enabled = false;
	}

	void OnFinishCardDown () {
		if(m_finish_card_down_receiver != null) {
			m_finish_card_down_receiver.SendMessage(m_finish_card_down_function, SendMessageOptions.DontRequireReceiver);
		}
	}

	void SelectCard0 () {
		SelectCard(0);
	}

	void SelectCard1 () {
		SelectCard(1);
	}

	void SelectCard2 () {
		SelectCard(2);
	}

	/// <summary>
	/// Colliders and buttons go off first so a second tap can't pick another card. The tapped card
	/// gets the selected overlay and the others the cover overlay, and then the index goes to the
	/// walk-effect receiver through the NORMAL function or the view function.
	/// receive_walk_effect_class must be set, through AddEvent or the inspector, before any tap.
	/// </summary>
	void SelectCard (int i_select) {
		card_list.ForEach(c => c.bc.enabled = false);
		if(m_select_card_receiver != null) {
			m_select_card_receiver.SendMessage(m_select_card_function, SendMessageOptions.DontRequireReceiver);
		}
		m_select_card = i_select;
		card_list[i_select].spr_back_selected.gameObject.SetActive(true);
		for(int i = 0; i < card_list.Count; i++) {
			if(i != i_select) {
				card_list[i].spr_back_cover.gameObject.SetActive(true);
			}
			card_list[i].btn_msg.enabled = false;
		}
		App.sound.Play(Def.SOUND.se_walk);
		if (m_presentation == PRESENTATION_TYPE.NORMAL) {
			receive_walk_effect_class.SendMessage(receive_walk_effect_play_func, i_select, SendMessageOptions.DontRequireReceiver);
		} else {
			receive_walk_effect_class.SendMessage(receive_walk_effect_play_func_view, i_select, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Maps the step reward to a CARD_EVENT value; a battle type other than NORMAL or RARE, an
	/// unlisted looting or discovery type, or any other step type falls through to 0 (NOTHING).
	/// </summary>
	int ConvertType (StepReward sr) {
		switch(sr.step_type) {
			case DUNGEON.DUNGEON_STEP_TYPE.BATTLE: {
				if(sr.brt == Def.BATTLE_TYPE.NORMAL) {
					return (int)CARD_EVENT.BATTLE_NORMAL;
				} else if(sr.brt == Def.BATTLE_TYPE.RARE) {
					return (int)CARD_EVENT.BATTLE_RARE;
				}
				break;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE: {
				return (int)CARD_EVENT.BATTLE_BOSS;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE: {
				return (int)CARD_EVENT.BATTLE_RAID;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.FRIEND: {
				return (int)CARD_EVENT.NOTHING_FRIEND;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.NOTHING: {
				return (int)CARD_EVENT.NOTHING;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.LOOTING: {
				switch(sr.lrt) {
					case Def.LOOTING_TYPE.coin: {
						return (int)CARD_EVENT.LOOTING_COIN;
					}
					case Def.LOOTING_TYPE.user_exp: {
						return (int)CARD_EVENT.LOOTING_EXP;
					}
					case Def.LOOTING_TYPE.card: {
						return (int)CARD_EVENT.LOOTING_CARD;
					}
					case Def.LOOTING_TYPE.event_coin: {
						return (int)CARD_EVENT.EVENT_COIN;
					}
                    case Def.LOOTING_TYPE.hp_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_HP_POTION;
                        }
                    case Def.LOOTING_TYPE.party_hp_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_PARTY_HP_POTION;
                        }
                    case Def.LOOTING_TYPE.watch_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_WATCH_POTION;
                        }
                    case Def.LOOTING_TYPE.energy_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_ENERGY_POTION;
                        }
                    case Def.LOOTING_TYPE.transfer_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_TRANSFER_POTION;
                        }
                    case Def.LOOTING_TYPE.cash:
                        {
                            return (int)CARD_EVENT.LOOTING_CASH;
                        }
				}
				break;
			}
			case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER: {
				switch(sr.drt) {
					// All three heal kinds share one card.
					case Def.DISCOVERY_TYPE.hp_heal_without_death:
					case Def.DISCOVERY_TYPE.hp_heal_all:
					case Def.DISCOVERY_TYPE.hp_heal_all_max: {
						return (int)CARD_EVENT.DISCOVERY_HEAL;
					}
					case Def.DISCOVERY_TYPE.watchpoint:
					case Def.DISCOVERY_TYPE.watchpoint_max: {
						return (int)CARD_EVENT.DISCOVERY_WATCHPOINT;
					}
					case Def.DISCOVERY_TYPE.pos: {
						return (int)CARD_EVENT.DISCOVERY_MOVE_CELL;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_outer: {
						return (int)CARD_EVENT.DISCOVERY_KIND_OUTER;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_heaven: {
						return (int)CARD_EVENT.DISCOVERY_KIND_HEAVEN;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_devildom: {
						return (int)CARD_EVENT.DISCOVERY_KIND_DEVILDOM;
					}
				}
				break;
			}
		}
		return 0;
	}

	/// <summary>
	/// Same mapping as the StepReward overload, keyed by a short type code; for codes l and d the
	/// id is cast to the looting or discovery enum, and unmatched codes or ids give 0.
	/// </summary>
	int ConvertType (string type, int id) {
		switch(type) {
			case "n": {
				return (int)CARD_EVENT.BATTLE_NORMAL;
			}
			case "r": {
				return (int)CARD_EVENT.BATTLE_RARE;
			}
			case "b": {
				return (int)CARD_EVENT.BATTLE_BOSS;
			}
			case "RB": {
				return (int)CARD_EVENT.BATTLE_RAID;
			}
			case "f": {
				return (int)CARD_EVENT.NOTHING_FRIEND;
			}
			case "x": {
				return (int)CARD_EVENT.NOTHING;
			}
			case "l": {
				switch((Def.LOOTING_TYPE)id) {
					case Def.LOOTING_TYPE.coin: {
						return (int)CARD_EVENT.LOOTING_COIN;
					}
					case Def.LOOTING_TYPE.user_exp: {
						return (int)CARD_EVENT.LOOTING_EXP;
					}
					case Def.LOOTING_TYPE.card: {
						return (int)CARD_EVENT.LOOTING_CARD;
					}
					case Def.LOOTING_TYPE.event_coin: {
						return (int)CARD_EVENT.EVENT_COIN;
					}
                    case Def.LOOTING_TYPE.hp_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_HP_POTION;
                        }
                    case Def.LOOTING_TYPE.party_hp_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_PARTY_HP_POTION;
                        }
                    case Def.LOOTING_TYPE.watch_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_WATCH_POTION;
                        }
                    case Def.LOOTING_TYPE.energy_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_ENERGY_POTION;
                        }
                    case Def.LOOTING_TYPE.transfer_potion:
                        {
                            return (int)CARD_EVENT.LOOTING_TRANSFER_POTION;
                        }
                    case Def.LOOTING_TYPE.cash:
                        {
                            return (int)CARD_EVENT.LOOTING_CASH;
                        }
				}
				break;
			}
			case "d": {
				switch((Def.DISCOVERY_TYPE)id) {
					case Def.DISCOVERY_TYPE.hp_heal_without_death:
					case Def.DISCOVERY_TYPE.hp_heal_all:
					case Def.DISCOVERY_TYPE.hp_heal_all_max: {
						return (int)CARD_EVENT.DISCOVERY_HEAL;
					}
					case Def.DISCOVERY_TYPE.watchpoint:
					case Def.DISCOVERY_TYPE.watchpoint_max: {
						return (int)CARD_EVENT.DISCOVERY_WATCHPOINT;
					}
					case Def.DISCOVERY_TYPE.pos: {
						return (int)CARD_EVENT.DISCOVERY_MOVE_CELL;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_outer: {
						return (int)CARD_EVENT.DISCOVERY_KIND_OUTER;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_heaven: {
						return (int)CARD_EVENT.DISCOVERY_KIND_HEAVEN;
					}
					case Def.DISCOVERY_TYPE.hp_by_kind_devildom: {
						return (int)CARD_EVENT.DISCOVERY_KIND_DEVILDOM;
					}
				}
				break;
			}
		}
		return 0;
	}

	/// <summary>
	/// type indexes both lookup tables directly, so it must lie in 0 to 21.
	/// </summary>
	void SetCardInfo (int index, int type) {
		card_list[index].name_spr_event = GetSprName(type);
		card_list[index].name_text = App.db.GetLocale(locale_lst[type]);
		// 4 is EVENT_COIN, whose icon RotateFinishCard takes from the event atlas.
		card_list[index].is_event_icon = (type == 4); 
	}

	string GetSprName (int type) {
        string _filename;
        if (type == (int)CARD_EVENT.EVENT_COIN)
        {
            _filename = is_dun_event ? "Icon_cardbtn_event" : "Icon_cardbtn_nothing";
        }
        else
        {
            _filename = EVENT_ICON_FILENAME[type];
        }
		return _filename;
	}

	/// <summary>
	/// Flips every card at once with RotateFinish as the animation callback and reveals all three
	/// faces after 0.325 s; RotateFinish then waits 0.65 s and lowers the row.
	/// </summary>
	public void PlayRotateAllCards () {
		App.sound.Play(Def.SOUND.se_cardobversion);
		card_list.ForEach(c => c.PlayRotate(gameObject, c.is_rotate_forward));

		StartCoroutine(SpriteChange(0.325f));
	}

	IEnumerator SpriteChange (float sec) {
		yield return new WaitForSeconds(sec);

		RotateFinishCard(0);
		RotateFinishCard(1);
		RotateFinishCard(2);
	}

	/// <summary>
	/// Flips the cards one after another, 0.325 s apart, and reveals each face 0.325 s after its
	/// own flip starts; no hide is scheduled, and the last reveal at 0.975 s re-enables the
	/// buttons.
	/// </summary>
	public void PlayRotateEachCards () {
		App.sound.Play(Def.SOUND.se_cardobversion);
		card_list[0].PlayRotate(gameObject, card_list[0].is_rotate_forward, false);
		StartCoroutine(SpriteChange(0.325f, 0));

		StartCoroutine(DelayRotate(0.325f, gameObject, card_list[1], false));
		StartCoroutine(SpriteChange(0.65f, 1));
		
		StartCoroutine(DelayRotate(0.65f, gameObject, card_list[2], false));
		StartCoroutine(SpriteChange(0.975f, 2));
	}

	/// <summary>
	/// Delays a single card's flip for the staggered order.
	/// </summary>
	IEnumerator DelayRotate (float sec, GameObject go, ExpCardObject card, bool callback) {
		yield return new WaitForSeconds(sec);
		card.PlayRotate(go, card.is_rotate_forward, callback);
	}

	/// <summary>
	/// Only the reveal of index 2 turns the buttons back on, so taps stay blocked until all three
	/// faces show.
	/// </summary>
	IEnumerator SpriteChange (float sec, int index) {
		yield return new WaitForSeconds(sec);
		RotateFinishCard(index);

		if(index == 2) {
			BtnEnable();
		}
	}

	/// <summary>
	/// Argument-free entry points for each index, in the same pattern as SelectCard0 to
	/// SelectCard2.
	/// </summary>
	void RotateFinishCard0 () {
		RotateFinishCard(0);
	}

	void RotateFinishCard1 () {
		RotateFinishCard(1);
	}

	void RotateFinishCard2 () {
		RotateFinishCard(2);
	}

	/// <summary>
	/// Acts only on cards flipping forward: it shows the front background, switches the icon to the
	/// event or dungeon atlas by is_event_icon, and sets the label. In NORMAL presentation the
	/// button stays off after the reveal; in view mode it is left as it was.
	/// </summary>
	void RotateFinishCard (int i) {
		if(card_list[i].is_rotate_forward) {
			card_list[i].spr_front_back.SetActiveR(true);
			string event_atlas_path = card_list[i].is_event_icon ? "Gstar/event/event_dungeon_explore" : "Gstar/UI/dungeon_event";
			AppTools.ChangeUISpriteAtlas(card_list[i].spr_front_event, event_atlas_path, card_list[i].name_spr_event);
			card_list[i].spr_front_event.SetActiveR(true);

			card_list[i].lbl_card_name.SetActiveR(true);
			card_list[i].lbl_card_name.SetText(card_list[i].name_text);
			
			if(m_presentation == PRESENTATION_TYPE.NORMAL) {
				card_list[i].btn_msg.enabled = false;
			}
		}
	}

	/// <summary>
	/// Reached when a flip started with its callback ends; the row is lowered 0.65 s later.
	/// </summary>
	public void RotateFinish () {
		StartCoroutine(WaitHide());
	}

	IEnumerator WaitHide () {
		yield return new WaitForSeconds(0.65f);
		HideExploreCard();
	}
	
	/// <summary>
	/// One receiver object gets all four notifications; only the function names differ.
	/// </summary>
	public void AddEvent(GameObject reciever, string receive_walk_effect_play_func, string receive_walk_effect_play_func_view, string m_finish_card_down_function, string m_finish_card_up_function, string m_select_card_function){
		receive_walk_effect_class = m_finish_card_down_receiver = m_finish_card_up_receiver = m_select_card_receiver = reciever;
		this.receive_walk_effect_play_func = receive_walk_effect_play_func;
		this.receive_walk_effect_play_func_view = receive_walk_effect_play_func_view;
		this.m_finish_card_down_function = m_finish_card_down_function;
		this.m_finish_card_up_function = m_finish_card_up_function;
		this.m_select_card_function = m_select_card_function;
	}

	/// <summary>
	/// Indexes 0 to 2 are fixed, matching the three SelectCard handlers.
	/// </summary>
	public void BtnDisable() {
		card_list[0].btn_msg.enabled = false;
		card_list[1].btn_msg.enabled = false;
		card_list[2].btn_msg.enabled = false;
	}

	public void BtnEnable() {
		card_list[0].btn_msg.enabled = true;
		card_list[1].btn_msg.enabled = true;
		card_list[2].btn_msg.enabled = true;
	}
}
