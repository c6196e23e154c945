/*
 * Runs the community lobby screen. Awake resolves labels and wires button callbacks through
 * hierarchy paths. Start plays the lobby music, shows the first secretary message, fills the
 * friend and fp counters and sets the my-info new badge. Click handlers push another panel on
 * App.sm, open a help dialog through App.mdm, launch an SDK page or send an arena request through
 * App.lp. The secretary text cycles through ids from dynamic text data, with msg_id as the shared
 * cursor, and voice_delay limits voice playback to once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

	public class GuiMainCommunity : MonoBehaviour {

		private const int WAIT_SEC = 7;

		UISprite dspr_myinfo_new_icon;
		EUIImageButton btn_myinfo;
		EUIImageButton	btn_firend;
		EUIImageButton	btn_mail_box;
		EUIImageButton	btn_user_pvp;
		EUIImageButton	btn_fp_point;
		EUIImageButton	btn_friend_total;
		UILabel lbl_friend_now;
		UILabel lbl_friend_total;
		UILabel lbl_fp_now;
		UILabel lbl_fp_total;
		UILabel	lbl_message;
		/// <summary>
		/// Index of the next secretary message to show; ChangeMsg resets it to 0 once it passes the
		/// end of the id list.
		/// </summary>
		int		msg_id;
		EUIImageButton  btn_palmple;
		
		/// <summary>
		/// True while the Delay coroutine runs, so further voice taps are ignored until it clears.
		/// </summary>
		bool voice_delay = false;
		
		
		void Awake() {
			InitComponent();
		}
		
		void Start() {
			App.sound.Play("bg_lobby");
			ChangeMsg();
			UpdateUI();
			InvalidateNewIcon();
		}
		
		void UpdateUI() {
			// Each counter is split into a current label and a "/max" label; for example, 12
			// friends with a maximum of 30 shows "12" and "/30".
			lbl_friend_now.SetText( App.my.com_info.friends.Count );
			lbl_friend_total.SetText( string.Format( "/{0}", App.my.user_info.GetMaxFriendCnt() ) );
			
			lbl_fp_now.SetText( App.my.asset_info.Get_fp() );
			lbl_fp_total.SetText( string.Format( "/{0}", 1000 ) );
		
		}
		
		void InitComponent() {
			// Every lookup here depends on the prefab's node paths, so renaming or moving a node
			// in the hierarchy changes what these calls resolve.
			dspr_myinfo_new_icon = this.GetComp<UISprite>("pnl_bottom/grp_button/btn_myinfo/spr_icon_new");
			
			btn_myinfo.AddEvent(this, "pnl_bottom/grp_button/btn_myinfo","OnBtnMyInfo");
			btn_firend.AddEvent(this, "pnl_bottom/grp_button/btn_firend","OnBtnFriend");
			btn_mail_box.AddEvent(this, "pnl_bottom/grp_button/btn_mail_box","OnBtnMailBox");	
			btn_user_pvp.AddEvent(this, "pnl_bottom/grp_button/btn_user_pvp","OnBtnUserPvp");
			btn_friend_total.AddEvent(this, "pnl_mid/btn_friend_total","OnBtnFriendTotal");
			lbl_friend_now = this.GetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_now");
			lbl_friend_total = this.GetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_total");
			
			btn_fp_point.AddEvent(this, "pnl_mid/btn_fp_point","OnBtnFpPoint");
			lbl_fp_now = this.GetComp<UILabel>("pnl_mid/btn_fp_point/lbl_friend_now");
			lbl_fp_total = this.GetComp<UILabel>("pnl_mid/btn_fp_point/lbl_friend_total");
			
			UIButtonMessage	voice = this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice");
			voice.AddEvent(this.gameObject, "OnBtnVoice" );
			voice.FGetComp<UIDragPanelContents>();
			
			
			lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");
			
			// A UIButtonMessage on this panel's root object makes a click on the panel call
			// ChangeMsg, which advances the secretary message.
			UIButtonMessage btn = this.gameObject.AddComponent<UIButtonMessage>();
			btn.trigger = UIButtonMessage.Trigger.OnClick;
			btn.target = this.gameObject;
			btn.functionName = "ChangeMsg";		
			
			btn_palmple = btn_palmple.AddEvent (this, "pnl_mid/btn_palmple", "OnPalmple");
			// The button keeps the reference returned by AddEvent and is shown only for the Korean
			// locale.
			btn_palmple.SetActiveR (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean);
			
		}

		
		void ChangeMsg() {
			List<int> ids = GetMsgIds(3);
			// The cursor is checked before indexing so it wraps; with 4 ids and msg_id at 4 it
			// resets to 0, shows ids[0] and leaves msg_id at 1.
			if( msg_id >= ids.Count )
				msg_id = 0;
			
			string text = App.db.GetLocale( LOCALE_DB.LT.UI_LOCALE, ids[msg_id++] );
			
			lbl_message.SetText( text );
		}
	
		
		
		List<int> GetMsgIds( int seq ) {
			// The row is stored as a list of objects, and each element is cast to int; seq selects
			// the row, which is 3 on this screen.
			return App.db.Get<List<object>>( DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, seq ).ConvertAll( o => (int)o );
		}

		
		void OnBtnFriend() {
			App.sm.Push("pnl_friend_search");
		}
		
		void OnBtnMailBox() {
			
			// English, Japan and Taiwan open the localized feed URL in the browser, Korean pushes
			// the pnl_kakao_talk panel in mail-box state, and any other locale does nothing.
			if (App.conf.country_code == Conf.LOCALE_COUNTRY.English ) {
				UnityEngine.Application.OpenURL( App.db.GetLocale( LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_URL ) );
			}
			else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
				UnityEngine.Application.OpenURL( App.db.GetLocale( LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_URL ) );
			}
			else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean) {
				var list_param = new Dictionary<string, object>(){
					{"mail_list_state", ScLetterList.LETTER_LIST_STATE.MAIL_BOX}
				};

				App.sm.Push("pnl_kakao_talk", list_param);				
			}
		}
		
		void OnBtnUserPvp() {
			// Japan and Taiwan skip the level gate; in other locales a user below level 10 gets
			// the arena lock help instead of the arena request.
			if( App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan && App.my.user_info.Get_lvl() < 10 )
			{
				App.mdm.Help( Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_TITLE), App.db.GetLocale( LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_CONTENTS));
			}
			else
			{
				App.fn.PlaySoundSituation( Def.SOUND_SITUATION.COMMUNITY_TO_ENTER_ARENA, true );
				App.lp.ReqArenaMyinfo();			
			}
		}
		
		void OnBtnFpPoint() {
			App.mdm.Help( Def.HELP_DLG.bell, App.db.GetLocale( LOCALE_DB.UI_LOCALE.WHAT_FP ), App.db.GetLocale( LOCALE_DB.UI_LOCALE.INFO_WHAT_FP ) );
		}
		
		void OnBtnFriendTotal() {
			App.mdm.Help( Def.HELP_DLG.bell, App.db.GetLocale( LOCALE_DB.UI_LOCALE.WHAT_FRIEND_LIMIT ), App.db.GetLocale( LOCALE_DB.UI_LOCALE.INFO_WHAT_FRIEND ) );
		}
		
		void OnBtnMyInfo() {
			var param = new Dictionary<string, object>();
			// The name of the panel currently on top of the stack is passed as "pname" to the
			// my-info panel.
			param.Add( "pname", App.sm.Peek().pnl_name );
			App.sm.Push("pnl_my_info", param );
		}
		
		void OnBtnVoice() {
			// The first tap sets the flag, plays the voice and starts a one-second Delay; taps
			// within that second play nothing.
			if( voice_delay == false )
			{
				voice_delay = true;
				App.fn.PlaySoundSituation( Def.SOUND_SITUATION.TOUCH_COMMUNITY_CHARACTER, false );
				StartCoroutine( Delay(1f) );
			}
		}
		
		IEnumerator Delay( float time )
		{
			yield return new WaitForSeconds(time);
			voice_delay = false;
		}
		
		void OnPalmple() {
			PalmpleSDK.LaunchUI (PalmpleSDK.PALMPLEUI_URI_PROFILE_MAIN);
		}
		
		void InvalidateNewIcon() {
			// The badge is shown when any entry in any of the three achievement lists has clear
			// set.
			dspr_myinfo_new_icon.SetActiveR(
				App.acm.d_achieve_lst.Any(a => a.clear == true) ||
				App.acm.n_achieve_lst.Any(a => a.clear == true) ||
				App.acm.m_achieve_lst.Any(a => a.clear == true));
		}
		
	}
