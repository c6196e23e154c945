/*
 * Runs the explore lobby screen. Awake wires the bottom and middle buttons by hierarchy path,
 * links the event banner texture when a banner event is active and hides both boss title images.
 * Start plays the lobby music, shows a secretary message and then runs the Invalidate methods,
 * which set the gift and phone indicators, raid button, story and menu badges, jackpot effect and
 * boss raid display from App.my state. Handlers push panels, open dialogs, launch SDK pages or
 * send App.lp requests, and explore and gacha are refused while their server control flag is 0.
 * Secretary messages cycle through msg_id, and voice_delay throttles the voice button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiMainExplore : MonoBehaviour {

	private const int WAIT_SEC = 7;
	EUIImageButton	btn_explore;
	EUIImageButton	btn_gacha;
	EUIImageButton	btn_menu;
	EUIImageButton	btn_request;
	UIButtonMessage	evt_raid;
	UIButtonMessage boss_raid_btn;
	UILabel	lbl_message,lbl_gift_cnt;
	/// <summary>
	/// Cursor into the secretary message ids; it wraps to 0 in ChangeMsg.
	/// </summary>
	int		msg_id;
	UISprite dspr_icon_new_gift;
	UISprite dspr_icon_new_phone;
	UISprite dspr_event_banner;
	
	UISprite spr_text_image_boss;
	UISprite dspr_text_image_boss;
	UISprite dspr_icon_boss;
	GameObject ani_text_image_boss;
	GameObject dungeon_full_charge;

	bool voice_delay = false;

	public List<KakaoFriend> friend_list;
	
	void Awake() {
		InitComponent();
	}
	
	void Start() {
		App.sound.Play("bg_lobby");
		ChangeMsg();
		
		// Inbox count drives the phone fanfare, and gift count drives the gift badge and its
		// number.
		InvalidateScrGiftLabel( App.my.com_info.GetInboxCnt(),
		                      App.my.com_info.GetGiftCnt(),
		                      App.my.com_info.GetKakaoGiftCnt());  
		InvalidateScrGiftIcon();
		InvalidateRaidBtn();
		InvalidateStoryNewIcon();
		InvalidateJackPotEffect();
		InvalidateMenuNewIcon();
		InvalidateBossRaidIcon();
	}
	
	void InitComponent() {
		btn_explore.AddEvent(this, "pnl_bottom/grp_button/btn_explore","BtnExplore");
		// The button keeps the reference returned by AddEvent, because InvalidateJackPotEffect
		// reads its position later.
		btn_gacha = btn_gacha.AddEvent( this, "pnl_bottom/grp_button/btn_gacha", "BtnGacha" );
		btn_menu.AddEvent(this, "pnl_bottom/grp_button/btn_menu","BtnMenu" );
		btn_request.AddEvent(this, "pnl_bottom/grp_button/btn_request","BtnRequest" );
		
		UIButtonMessage	voice = this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice");
		voice.AddEvent(this.gameObject, "OnBtnVoice" );
		voice.FGetComp<UIDragPanelContents>();
		
		lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");
		
		UIButtonMessage btn_banner = this.FGetComp<UIButtonMessage>("pnl_mid/btn_event_banner");
		btn_banner.AddEvent(this.gameObject,"BtnBanner");
		if(App.em.Is_Banner_Event())
		{
			btn_banner.SetActiveR (true);
			UISprite spr_event = btn_banner.GetComp<UISprite>("spr_event");
			// The texture name is built from the event id; for example, id 5 gives
			// "event_banner_5".
			string name = "event_banner_" + App.em.Get_BannerEvent_id();
			GoTextureLinker.Inst.LinkTexture(spr_event.material, name);
		}
		else
		{
			btn_banner.SetActiveR (false);			
		}

		UIButtonMessage btn_gift = this.FGetComp<UIButtonMessage>("pnl_mid/btn_gift");
		btn_gift.AddEvent(this.gameObject,"BtnGift");
		
		UIButtonMessage btn_cacao = this.FGetComp<UIButtonMessage>("pnl_mid/btn_cacao");
		btn_cacao.AddEvent(this.gameObject,"BtnKakao");
		
		UIButtonMessage btn_phone = this.FGetComp<UIButtonMessage>("pnl_mid/btn_phone");
		btn_phone.AddEvent(this.gameObject,"BtnPhone");
		
		UIButtonMessage btn_navigation = this.FGetComp<UIButtonMessage>("pnl_mid/btn_navigation");
		btn_navigation.AddEvent(this.gameObject,"BtnNavigation");
		
		UIButtonMessage btn_event_banner = this.FGetComp<UIButtonMessage>("pnl_mid/btn_event_banner");
		btn_event_banner.AddEvent(this.gameObject,"BtnEventBanner"); 
		
		UIButtonMessage btn_help = this.FGetComp<UIButtonMessage>("pnl_mid/btn_help");
		btn_help.AddEvent(this.gameObject,"BtnHelp"); 
		// Outside the Korean locale the help button is hidden again right after it is wired.
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean) {
			UIButtonMessage btn_help_end = this.FGetComp<UIButtonMessage>("pnl_mid/btn_help");
			btn_help_end.SetActiveR(false);
		}
		
		
		dspr_icon_new_gift = this.GetComp<UISprite>("pnl_mid/dspr_icon_new_gift");
		dspr_icon_new_phone = this.GetComp<UISprite>("pnl_mid/dspr_icon_new_phone");

		
		// A click anywhere on this panel's root object calls ChangeMsg to show the next message.
		UIButtonMessage btn_message = this.gameObject.AddComponent<UIButtonMessage>();
		btn_message.trigger = UIButtonMessage.Trigger.OnClick;
		btn_message.AddEvent(this.gameObject,"ChangeMsg");
		
		
		evt_raid = this.FGetComp<UIButtonMessage>("pnl_mid/grp_raid");
		evt_raid.FGetComp<UIDragPanelContents>();
		evt_raid.AddEvent(this.gameObject, "OnEnterRaid");
		

		boss_raid_btn = this.FGetComp<UIButtonMessage>("pnl_mid/grp_boss");
        boss_raid_btn.FGetComp<UIDragPanelContents>();
        boss_raid_btn.AddEvent(this.gameObject, "OnEnterBossRaid");
		
		lbl_gift_cnt = this.GetComp<UILabel>("pnl_mid/lbl_int_gift");
		// Shows 0 until InvalidateScrGiftLabel writes the real gift count.
		lbl_gift_cnt.SetText(0);
		
		
		ani_text_image_boss = this.GetGobj("pnl_mid/grp_boss/grp_icon/ani_text_image_boss");
		spr_text_image_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/spr_text_image_boss");
		dspr_text_image_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/ani_text_image_boss/dspr_text_image_boss");
		dspr_icon_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/dspr_icon_boss");
		
		dungeon_full_charge = this.GetGobj("pnl_mid/grp_boss/dungeon_full_charge");
		
		// Both title images start hidden; InvalidateBossRaidIcon in Start turns on the one that
		// matches the raid state.
		ani_text_image_boss.SetActiveR(false);
		spr_text_image_boss.SetActiveR(false);

	}
	
	void Btnbanner()
	{
		PalmpleSDK.LaunchUI (PalmpleSDK.PALMPLEUI_URI_WEB_EVENT);
	}
	
	
	
	void ChangeMsg() {
		List<int> ids = GetMsgIds(2);
		if( msg_id >= ids.Count )
			msg_id = 0;
		
		string text = App.db.GetLocale( LOCALE_DB.LT.UI_LOCALE, ids[msg_id++] );
		
		lbl_message.SetText( text );
	}
	
	void VisibleGiftIcon( bool visible )
	{
		// Badge and count label are shown or hidden together through App.hom.
		if( visible )
		{
			App.hom.Show( dspr_icon_new_gift.gameObject );
			App.hom.Show( lbl_gift_cnt.gameObject );
		}
		else
		{			
			App.hom.Hide( dspr_icon_new_gift.gameObject );
			App.hom.Hide( lbl_gift_cnt.gameObject );
		}
	}
	
	void VisibleMessageIcon( bool visible )
	{
		// The new-phone sprite is hidden in every case; the flag controls only the fanfare
		// animation node, which is looked up on each call.
		App.hom.SetVisible( dspr_icon_new_phone.gameObject, false );
		GameObject grp_mail_fanfare = this.GetGobj("pnl_mid/btn_phone/ani_btn_phone_fanfare");
		App.hom.SetVisible( grp_mail_fanfare, visible );
	}	
	
	void InvalidateMenuNewIcon() {
		
		// The menu badge sprite's enabled state follows the new_mini_album_reward flag directly.
		this.FGetComp<UISprite>("pnl_bottom/grp_button/btn_menu/dspr_new_icon").enabled = App.my.new_mini_album_reward;
	}
	
	
	void InvalidateStoryNewIcon() {
		int enter_count = App.my.story_info.GetEnterStoryCount();
		// Tutorial clears are subtracted before comparing; with 5 entered, 6 completed and 1
		// tutorial clear, 5 equals 5 and the badge is off.
		int completed_count = App.my.story_info.GetCompletedCount() - App.my.story_info.IsTutorialClearCount();
		this.FGetComp<UISprite>("pnl_bottom/grp_button/btn_request/dspr_new_icon").enabled = !( enter_count == completed_count );
		
	}
	
	void InvalidateBossRaidIcon() {
		// NONE and SPECIAL_NONE show the static title and hide the full-charge node; ING and
		// SPECIAL show the animated title, differing only in its text sprite. Any other state
		// leaves the objects as Awake set them.
		switch(App.my.GetBossRaidState())
		{
			case Def.BOSS_RAID_STATE.NONE:
			case Def.BOSS_RAID_STATE.SPECIAL_NONE:
				dungeon_full_charge.SetActiveR(false);
				spr_text_image_boss.SetActiveR(true);
				break;
			case Def.BOSS_RAID_STATE.ING:
				dungeon_full_charge.SetActiveR(true);
				dspr_text_image_boss.spriteName = "icon_devil_appear_text";
				dspr_icon_boss.spriteName = "icon_devil_mark";
				
				//-- 제일 첫번째 타이틀 배너 애니, 이미지설정
				ani_text_image_boss.SetActiveR(true);
				spr_text_image_boss.SetActiveR(false);
				break;
			case Def.BOSS_RAID_STATE.SPECIAL:
				dungeon_full_charge.SetActiveR(true);
				dspr_text_image_boss.spriteName = "icon_strong_devil_appear_text";
				dspr_icon_boss.spriteName = "icon_devil_mark";
				
				//-- 제일 첫번째 타이틀 배너 애니, 이미지설정
				ani_text_image_boss.SetActiveR(true);
				spr_text_image_boss.SetActiveR(false);
				break;
		}
		
	}
	
	void InvalidateRaidBtn() {
		// The raid group is visible only while raid_boss_cnt is positive.
		if( App.my.com_info.raid_boss_cnt <= 0 )
		{
			evt_raid.SetActiveR( false );
		}
		else
		{
			evt_raid.SetActiveR( true );
		}
	}
	
	//현재선물함에 선물이 있냐
	public void InvalidateScrGiftIcon() {
		// The gift button is hidden only when all three counts are zero; nothing in this class
		// shows it again.
		if( App.my.com_info.gift_cnt == 0 && App.my.com_info.fp_cnt == 0 && App.my.com_info.kakao_gift_cnt == 0)
		{
			this.GetGobj("pnl_mid/btn_gift").SetActiveR(false);
		}
	}
	
	//받은메일, 받은쪽지, 교환요청이있냐
	void InvalidateScrPhoneIcon() {
		if( App.my.com_info.inbox_new_cnt == 0 && App.my.com_info.invitebox_new_cnt == 0 && App.my.com_info.trade_cnt == 0)
		{
			this.GetGobj("pnl_mid/btn_phone").SetActiveR(false);			
		}
	}

	//새로 들어온거 받았냐
	public void InvalidateScrGiftLabel(int inbox, int giftbox, int kakaobox ) {
		// A positive gift count shows the badge and writes the number into the label.
		if( giftbox > 0 )
		{
			VisibleGiftIcon(true);
			lbl_gift_cnt.SetText( giftbox );
		}
		else
		{
			VisibleGiftIcon(false);
		}
	
		if( inbox > 0 )
		{
			VisibleMessageIcon(true);
		}
		else
		{
			VisibleMessageIcon(false);
		}
	}
	
	
	void InvalidateJackPotEffect() {
		if( App.my.com_info.jackpot == 1 ) //1=가능, 0=불가능
		{	
			GameObject obj;
			// Japan and Taiwan get their own particle prefab; other locales get the default one.
			if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
				obj = App.prefab.InstantiatePrefab("Particle_fx/gacha_full_jpn");
			} else {	
				obj = App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
			}

			gameObject.AddChild(obj);
			// The world position is copied from the gacha button, but the next line overwrites it
			// with a fixed local offset under this object, so that offset decides the final
			// placement.
			obj.transform.position = btn_gacha.gameObject.transform.position;
			obj.transform.localPosition = new Vector3(90.0f, -557.0f,-20.0f);
		}
	}

	void BtnGift() {
		App.lp.ReqGiftList ();
	}
	
	void BtnKakao() {
		
		// Each locale check is a separate if; for English or Japan the panel is pushed, and the
		// final Taiwan/Korean pair still runs but matches neither.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.English) {
			App.sm.Push("pnl_facebook");
		} if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
			App.sm.Push("pnl_facebook");
		} if (App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			App.sm.Push("pnl_facebook");
		} else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean) {
			var list_param = new Dictionary<string, object>() {
				{"mail_list_state", ScLetterList.LETTER_LIST_STATE.MAIL_BOX}
			};

			App.sm.Push("pnl_kakao_talk", list_param);			
		}
	}
	
	void BtnPhone() {
		var list_param = new Dictionary<string, object>() {
			{"mail_list_state", ScLetterList.LETTER_LIST_STATE.MAIL_BOX}
		};
		
		// The mail list opens in mail-box state through the same parameter key the Kakao panel
		// uses.
		App.sm.Push("pnl_mail_list", list_param);
	}
	
	void BtnNavigation() {
		App.mdm.Push( "dlg_navigator" );
	}
	
	void BtnEventBanner() {
		PalmpleSDK.LaunchUI (PalmpleSDK.PALMPLEUI_URI_WEB_EVENT);
	}
	
	void BtnExplore() {
		// A dungeon control flag of 0 shows the server-off notice and stops before the sound and
		// the dungeon list request.
		if(App.sv.control_flag.dungeon == 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}

		App.fn.PlaySoundSituation( Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE, true );
		App.lp.ReqDungunList(0);
	}
	
	void BtnGacha() {
		if(App.sv.control_flag.gacha == 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}

		// The current mileage is stored in mileage_temp before the gacha panel opens.
		App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
		App.sm.PushCom<ScPnlGacha>("pnl_gacha");
	}
	
	void BtnMenu() {
		App.sm.Push("pnl_menu");
	}
	
	void BtnRequest() {
		App.sm.PushCom<ScRequestSelect>("pnl_request_select");
	}
	
	void OnEnterRaid() {
		App.lp.ReqRaidBossList( false );
	}

	 void OnEnterBossRaid() {
		// The global raid request is made for the temple_boss monster id, cast to int.
		App.lp.ReqGlobalRaidInfo( (int)NET_MON_INFO.temple_boss );
	}

	
	List<int> GetMsgIds( int seq ) {
		// Same lookup as the community screen, but this screen reads row 2.
		return App.db.Get<List<object>>( DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, seq ).ConvertAll( o => (int)o );
	}
	
	void OnBtnVoice() {
		// A tap starts a one-second cooldown; taps before Delay clears the flag are ignored.
		if( voice_delay == false )
		{
			voice_delay = true;
			App.fn.PlaySoundSituation( Def.SOUND_SITUATION.TOUCH_EXPLORE_CHARACTER, false );
			StartCoroutine( Delay(1f) );
		}
	}
	
	IEnumerator Delay( float time )
	{
		yield return new WaitForSeconds(time);
		voice_delay = false;
	}
	
	void BtnHelp() {
		PalmpleSDK.LaunchUI (PalmpleSDK.PALMPLEUI_URI_WEB_FAQ);
	}
	
}
