/*
 * Plays background music and sound effects from one object that survives scene loads and exposes
 * itself through the static Inst, set in Awake. Background music uses the object's own looping
 * AudioSource. PlayBgm loads the clip from a local asset bundle, then CoChangeBgm fades the
 * current track out, swaps the clip and fades the new one in. Effects and voice lines each get a
 * temporary GameObject with its own AudioSource, destroyed half a second after the clip ends.
 * Channel objects are named after their channel number and tagged, so the channel methods can find
 * and destroy the previous sound on that channel first.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class GoSoundManager : MonoBehaviour {
	private const float BASE_VOLUMN = 0.2f;
	private const float DESTROY_ADDITIONAL_TIME = 0.5f;
	private const float INTERVL_TIME = 0.6f;

	private bool is_playing_bgm = false;
	private AudioClip temp_clip;

	private float effect_volume = 1f;
	private float master_volume = 1f;
	private string cur_bgm = string.Empty;
	
	private static GoSoundManager s_inst;
	public static GoSoundManager Inst {
		get {return s_inst;}
	}
	
	/// <summary>
	/// The stored value is already multiplied by the master volume and is divided back out on read,
	/// so callers see the unscaled setting. For example, with master 0.5, setting 0.8 stores 0.4
	/// and reading returns 0.8. A zero master volume reads as 0, which avoids dividing by zero.
	/// </summary>
	public float EffectVolume {
		get {
			if (master_volume != 0) {
				return effect_volume / master_volume;
			}
			else {
				return 0f;
			}
				
		}
		
		set {
			effect_volume = value * master_volume;
		}
	}
	public float BgmVolume {
		get {
			return audio.volume;
		}
		
		set {
			audio.volume = value;
		}
	}
	
	public float MasterVolume {
		get {
			return master_volume;
		}
		set {
			master_volume = value;
		}
	}
	
	/// <summary>
	/// The last instance to wake becomes Inst. The BGM source loops and starts at the saved
	/// "bgm_volume" option.
	/// </summary>
	private void Awake() {
		s_inst = this;
		
		DontDestroyOnLoad(gameObject);
		gameObject.audio.loop = true;
		gameObject.audio.volume = Option.GetFloat("bgm_volume", 1.0f);
	}
		
	public void PlayBgm(string snd) {
		if (MasterVolume ==0) {
			return;
		}
		
		if(BgmVolume == 0){
			return;
		}
		
		// cur_bgm is set before the bundle loads, so a repeat request for the same name is ignored
		// even while the first one is still loading.
		if (cur_bgm == snd) {
			return;
		}
		
		cur_bgm = snd;
		
		StartCoroutine(CoPlayBgm(snd));
	}
	
	/// <summary>
	/// No current-track record is kept here, so each call starts another one-shot source at the
	/// effect volume instead of using the looping BGM source.
	/// </summary>
	public void PlayMovieBgm(string snd) {
		if (MasterVolume ==0) {
			return;
		}
		
		if(BgmVolume == 0){
			return;
		}
		
		StartCoroutine(CoPlayMovieBgm(snd));
	}
	
	public void PlayInternal(string snd) {
		// Loads from the localized Resources folder rather than an asset bundle and plays a
		// one-shot at effect_volume.
		PlayClipAtPoint(GetClip(snd), gameObject.transform.localPosition, effect_volume);
	}
	
	public void PlayInternalChannel(string snd, int channel) {
		if (MasterVolume ==0) {
			return;
		}
		
		
		if(EffectVolume == 0){
			return;
		}
		
		// Every channel object created by PlayClipAtPointChannel carries this tag, and the name
		// picks out the one channel. Destroying it first makes the new sound cut off the one still
		// playing on that channel.
		GameObject[] objct_audio_channel = GameObject.FindGameObjectsWithTag("audio_channel");
		string chn_obj_name = GetChannelObjName(channel);
		if(objct_audio_channel != null){
			for(int i=0;i<objct_audio_channel.Length;i++){
				GameObject objct = (GameObject)objct_audio_channel[i];
				if(objct.name == chn_obj_name){
					Destroy(objct);
				}
			}
			
		}
		
		PlayClipAtPointChannel(channel, GetClip(snd), gameObject.transform.localPosition, effect_volume);
	}
	
	public void PlayChannel(string snd, int channel = 0) {
		if (MasterVolume ==0) {
			return;
		}
		
		if(EffectVolume == 0){
			return;
		}
		
		GameObject[] objct_audio_channel = GameObject.FindGameObjectsWithTag("audio_channel");
		string chn_obj_name = GetChannelObjName(channel);
		if(objct_audio_channel != null){
			for(int i=0;i<objct_audio_channel.Length;i++){
				GameObject objct = (GameObject)objct_audio_channel[i];
				if(objct.name == chn_obj_name){
					Destroy(objct);
				}
			}
			
		}
		
		// Same channel clearing as PlayInternalChannel, but the clip comes from a local asset
		// bundle loaded in a coroutine, so the new channel object appears one or more frames
		// later.
		StartCoroutine(CoPlayClipAtPointChannel( channel, snd ));
	}
	
	public void PlayEffect(string snd) {
		if (MasterVolume ==0) {
			return;
		}
		
		if(EffectVolume == 0){
			return;
		}
		
		// Passes channel -1 and skips the clearing step, so effects started here can overlap each
		// other.
		StartCoroutine(CoPlayClipAtPointChannel( -1, snd ));
	}
	
	public void StopBgm() {
		// is_playing_bgm is only set by CoPlayBgm, so this does nothing until a first track has
		// been loaded.
		if (!is_playing_bgm) {
			return;
		}
		
		audio.Stop();
		// Clearing cur_bgm lets PlayBgm start the same track again.
		cur_bgm = string.Empty;
	}
	
	/// <summary>
	/// Pausing leaves cur_bgm set, so a later PlayBgm with the same name returns early and does not
	/// resume playback.
	/// </summary>
	public void PauseBgm() {
		if (is_playing_bgm) {
			audio.Pause();
		}
	}
	
	/// <summary>
	/// Any country other than Japan, Taiwan or English falls back to the KOR folder.
	/// </summary>
	private AudioClip GetClip(string snd) {
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
			return Resources.Load("Gstar/snd/JPN/" + snd, typeof(AudioClip)) as AudioClip;
		}
		else if(App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			return Resources.Load("Gstar/snd/TWN/" + snd, typeof(AudioClip)) as AudioClip;
		}
		else if(App.conf.country_code == Conf.LOCALE_COUNTRY.English) {
			return Resources.Load("Gstar/snd/ENG/" + snd, typeof(AudioClip)) as AudioClip;
		}else {
			return Resources.Load("Gstar/snd/KOR/" + snd, typeof(AudioClip)) as AudioClip;
		}
	}
		
	private IEnumerator CoPlayClipAtPointChannel(int channel, string snd){
		WWW www = App.patch.GetLocalSoundWWW(snd);
		yield return www;
		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		// Unload(false) frees the bundle but keeps the clip that was loaded from it, so the clip
		// can still be played below.
		bundle.Unload(false);
		PlayClipAtPointChannel(channel, clip, gameObject.transform.localPosition, effect_volume);
	}
	
	private IEnumerator CoPlayMovieBgm(string snd) {
		WWW www = App.patch.GetLocalSoundWWW(snd);
		yield return www;
		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		bundle.Unload(false);
		PlayClipAtPoint(clip, gameObject.transform.localPosition, effect_volume);
	}
	
	private IEnumerator CoPlayBgm(string snd) {
		WWW www = App.patch.GetLocalSoundWWW(snd);
		yield return www;
		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		bundle.Unload(false);
		StartCoroutine(CoChangeBgm(INTERVL_TIME, clip));
		// This flag is set as soon as the fade coroutine starts, before the new clip is actually
		// assigned to the source.
		is_playing_bgm = true;
	}
	
	/// <summary>
	/// step is the fraction of a fade that passes per second. With intervl_time 0.6, step is about
	/// 1.67, so each half of the change takes roughly 0.6 s of frames.
	/// </summary>
	private IEnumerator CoChangeBgm(float intervl_time, AudioClip audio_clip) {
		float begin = Option.GetFloat("bgm_volume", 1.0f);
		float end = 0f;
		// temp_clip always holds the newest requested clip. If another change starts during this
		// fade-out, this run sees a different clip after its fade and quits, so only the latest
		// request gets played.
		temp_clip = audio_clip;
		float step = 1f / intervl_time;

		float i = 0f;
		// Fades from the saved bgm_volume option rather than from the current source volume.
		// Mathf.Lerp clamps i, so a last step past 1 still lands exactly on the end value.
		while(i <= 1f){
			i += (step * Time.deltaTime);
			audio.volume = Mathf.Lerp(begin,end,i);
			yield return new WaitForSeconds(step*Time.deltaTime);
		}
		
		if(temp_clip != audio_clip){
			yield break;
		}
		
		audio.clip = audio_clip;
		audio.Play();
			
		begin = 0f;
		end = Option.GetFloat("bgm_volume", 1.0f);
		i = 0f;
		while(i <= 1f){
			i += (step * Time.deltaTime);
			audio.volume = Mathf.Lerp(begin,end,i);
			yield return new WaitForSeconds(step*Time.deltaTime);
		}
	}
	
	private void PlayClipAtPoint(AudioClip clip, Vector3 pos, float volume = 1f) {
		GameObject temp_go = new GameObject("TempAudio");
		temp_go.transform.position = pos;	
		AudioSource audio_source = temp_go.AddComponent<AudioSource>();	
		
		audio_source.volume = volume;
		audio_source.clip = clip;
			
		audio_source.Play();
		// The extra 0.5 s keeps the object alive until the clip has fully played.
		Destroy(temp_go, clip.length + DESTROY_ADDITIONAL_TIME);
		temp_go.tag = "movie_bgm";
	}
	
	private void PlayClipAtPointChannel(int channel, AudioClip clip, Vector3 pos, float volume = 1f) {
		
		// This name is the key the channel methods search for when clearing a channel.
		GameObject temp_go = new GameObject(GetChannelObjName(channel));
		DebugEmptyLogger.Log("go : " + temp_go);
		DebugEmptyLogger.Log("clip : " + clip);
		temp_go.transform.position = pos;	
		AudioSource audio_source = temp_go.AddComponent<AudioSource>();	
		
		audio_source.volume = volume;
		audio_source.clip = clip;
			
		audio_source.Play();
		Destroy(temp_go, clip.length + DESTROY_ADDITIONAL_TIME);
		temp_go.tag = "audio_channel";
	}
	
	private string GetChannelObjName(int channel) {
		// For example, channel 0 gives "Channel0" and channel -1 gives "Channel-1".
		return string.Format("Channel{0}", channel);
	}

}
