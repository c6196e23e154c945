/*
 * Runs the patch-download screen. Awake loads tip text, wires the tip button and resets both
 * progress bars. Each tip press rotates the tip and shows a random face; for some countries it
 * also shows a random story line and plays a voice clip. Start hands the pending file list and
 * server paths to an Android background-download plugin. Update polls the plugin's static
 * completion flag, then refreshes patch info and calls App.pc.Initialize. PatchNRun is a separate
 * path that downloads the same pending list in-process with WWW, saving each file and restarting
 * the pass on error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PnlPatchDownload : MonoBehaviour {
	/// <summary>
	/// These are the upper bounds for the random voice pick in OnBtnVoice, one per language group.
	/// </summary>
	const int MAX_DOWN_SND_KOR 		= 20;
	const int MAX_DOWN_SND_JPN 		= 29;
	
	int MAX_STORY_COUNT;
	int max_seq;
	/// <summary>
	/// Tip sequence numbers start at 1 and wrap back to 1 after max_seq.
	/// </summary>
	int tip_seq = 1;
	
	UISlider pb_patch;
	UISlider pb_patch_2;
	
	UILabel lbl_message;
	UILabel lbl_patch;
	UILabel lbl_card_name;
	UILabel lbl_card_story;
	
	UISprite dspr_yuki_face;
	
	private bool is_error;
	private bool voice_delay;
	
	//백그라운드 다운로드
	AndroidJavaClass back_ground_plugin;
	AndroidJavaObject back_ground_instance;
	
	void Awake() {
		App.pt.LoadTable<LOCALE_DB.PT>("tip_locale/");
		max_seq = App.pt.TipCount();

		MAX_STORY_COUNT = App.pt.story_ids.Count;
		
		dspr_yuki_face = this.GetComp<UISprite>("pnl_mid/dspr_yuki_face");
		
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_msg").AddEvent(gameObject, "OnBtnText");
		lbl_message = this.FGetComp<UILabel>("pnl_mid/lbl_message");
		lbl_card_name = this.GetComp<UILabel>("pnl_mid/lbl_card_name");
		lbl_card_story = this.GetComp<UILabel>("pnl_mid/lbl_card_story");
		
		// Shows the first tip right away. It uses the face sprite and labels fetched above, so it
		// must stay after those lookups.
		OnBtnText();
		
		pb_patch = this.FGetComp<UISlider>("pnl_mid/pb_patch");
		pb_patch_2 = this.FGetComp<UISlider>("pnl_mid/pb_patch_2");
		lbl_patch = this.FGetComp<UILabel>("pnl_mid/lbl_patch");
		
		pb_patch.sliderValue = 0f;
		pb_patch_2.sliderValue = 0f;

		lbl_patch.SetText(string.Empty);
	}

	// Use this for initialization
	void Start () {
		DebugEmptyLogger.Log("PnlPatchDownload:start() - start");
		
		//백그라운드 다운로드 체크
		back_ground_plugin = new AndroidJavaClass("com.nortator.background_download.AsyncTaskActivity");
		
		back_ground_instance = back_ground_plugin.CallStatic<AndroidJavaObject>("Instance");
		
		// The plugin class's static fields are the shared channel between the two sides. Unity
		// sets the server and directories, clears the completion flag so no earlier true is read,
		// adds each pending file name and then starts the task.
		back_ground_plugin.SetStatic<string>("patch_server", Patch.PATCH_SERVER);
		back_ground_plugin.SetStatic<string>("patch_dir", Patch.PATCH_DIR);
		back_ground_plugin.SetStatic<string>("local_dir", Patch.PATCH_LOCAL);
		back_ground_plugin.SetStatic<bool>("isComplite", false);
		
		App.patch.need_patch_infos.ForEach( info => {
			back_ground_plugin.CallStatic("AddFilelist",info.fname);
		});
		
		back_ground_instance.Call("ExecuteAsyncTask");
		
		DebugEmptyLogger.Log("PnlPatchDownload:start() - end");
	}
	
	// Update is called once per frame
	void Update () {
		// Polls the plugin flag every frame. Resetting it to false makes Run execute once per
		// completion.
		bool temp_check = back_ground_plugin.GetStatic<bool>("isComplite");
		if(temp_check){
			DebugEmptyLogger.Log("Back ground downLoad Complite!");
			App.patch.RefreshPatchInfo();
			back_ground_plugin.SetStatic<bool>("isComplite", false);
			Run();
		}
	}
	
	public void PatchNRun() {
		StartCoroutine(CoPatchNRun());
	}
	
	public void Run() {
		DebugEmptyLogger.Log("App.pc.Initialize : CoPatchNRun");
		App.pc.Initialize();
	}
	
	private IEnumerator CoPatchNRun() {
		
		yield return StartCoroutine(PatchDownload());
		
		// The scene advances only when the top panel is not a title panel.
		if(!is_error) {
			if(!App.sm.Peek().pnl_name.Contains("pnl_title")) {
				DebugEmptyLogger.Log("AfterLoginListener - 2");
				App.patch.SetNextScene();
				DebugEmptyLogger.Log("AfterLoginListener - 3");
			}
		}else {
			// Restarts the whole pass. Files saved before the error were already removed from
			// need_patch_infos, so the retry continues with the rest.
			PatchNRun();
		}
	}
	
	private IEnumerator PatchDownload() {
		
		// Download all need patch data
		List<PatchInfo> patch_infos = App.patch.need_patch_infos;
		int patch_cnt = patch_infos.Count;
		
		int max = App.patch.total_patch_cnt;
		// cur counts files already done out of the total. For example, a total of 10 with 4
		// pending starts at 6.
		int cur = max - patch_cnt;
		
		UpdatePatchStatus(cur, max);
		
		is_error = false;
		
		for(int i=0; i<patch_cnt; ++i) {
			// Shows the count before the current file, so the display moves 6, 7, 8, 9 and the
			// final call after the loop shows 10.
			UpdatePatchStatus(cur++, max);
			
			pb_patch_2.sliderValue = 0f;
			
			// Always reads index 0 because patch_infos is the same list object and each saved file
			// is removed from its front. A failed file stays at the head for the retry.
			PatchInfo patch_info = patch_infos[0];
			
			string fname = patch_info.fname;
			
			WWW www = App.patch.GetServerWWW(fname);
			
			//PatchBar Status
			yield return StartCoroutine(WWWStatus(www));
			
			if(www.error != null) {
				is_error = true;
				break;
			}
			App.patch.Save(fname, www.bytes);
			App.patch.need_patch_infos.RemoveAt(0);
			
			yield return null;
		}
		
		if(!is_error) {
			UpdatePatchStatus(max, max);
			App.patch.RefreshPatchInfo();
		}
		
	}
	
	public void UpdatePatchStatus(int cur, int max) {
		
		// Example: max 10 gives temp_value 0.1, so cur 6 shows 60% and the bar shows 0.6.
		float temp_value = max / 100f;
		
		lbl_patch.SetText("{0:0}%", (int)(cur/temp_value));
		pb_patch.sliderValue = (float)cur / (float)max;
	}
	
	public void UpdatePatch2_Status(int cur, int max) {
		float temp_value = (float)cur / (float)max;
		pb_patch_2.sliderValue = temp_value;
	}
	
	private IEnumerator WWWStatus(WWW www) {
		while(!www.isDone) {
			if(www.error == null) {
				pb_patch_2.sliderValue = www.progress;
				yield return new WaitForSeconds(0.01f);
			}else {
				yield break;
			}
		}
	}
	
	private void OnBtnText() {
		int rand = App.rand.Range(1, 9);
		dspr_yuki_face.spriteName = "yuki_face_" + rand;
		
		string temp_locale = App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE, tip_seq.ToString());
		lbl_message.SetText(temp_locale);
		
		//Story
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) 
			OnBtnText_Story();
		//max_seq
		if(tip_seq >= max_seq)
			tip_seq = 1;
		else
			tip_seq++;

		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)		OnBtnVoice(MAX_DOWN_SND_KOR);
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan  || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan )		OnBtnVoice(MAX_DOWN_SND_JPN);
	}
	
	private void OnBtnText_Story() {
		int rand_max = App.rand.Range(0, MAX_STORY_COUNT);
		
		// The locale entry holds a card name and a story separated by '|'. The first part fills
		// the name label and the second part fills the story label.
		string[] splited = App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE, App.pt.story_ids[ rand_max ].ToString()).Split('|');
		string card_name = splited[0];
		string story = splited[1];
		
		lbl_card_name.SetText(card_name);
		lbl_card_story.SetText(story);
		
	}
	
	private void OnBtnVoice(int MAX){
		// voice_delay blocks a new voice for 1 s after one starts; Delay clears it. Channel 0 is
		// used, so a new clip replaces any voice still playing on that channel.
		if(voice_delay == false)
		{
			voice_delay = true;
			int rand_num = App.rand.Range(0,MAX) + 1;
			string ch_channel = "patch_"+rand_num;
			
			App.sound.PlayInternalChannel(ch_channel, 0);
			StartCoroutine(Delay(1));
			
		}
	}
	
	private IEnumerator Delay(float time){
		yield return new WaitForSeconds(time);
		
		voice_delay = false;
	}
	
}
