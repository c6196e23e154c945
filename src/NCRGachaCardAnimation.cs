/*
 * Plays the card reveal as a chain of timed coroutines. After 1 s the soul animation runs, and
 * when its clip ends the floating card appears and the controller is sent OnEnding. Two seconds
 * later the card-get animation and the touch prompt appear, and when that clip ends the pong
 * animation follows. Awake caches every child it drives and hides them, and ResetData restores
 * that hidden state so Play can run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NCRGachaCardAnimation : MonoBehaviour {
	/// <summary>
	/// Receives OnEnding and is set by the controller; DontRequireReceiver means SendMessage raises
	/// no error if nothing handles it.
	/// </summary>
	public GameObject go_controller_class;
	
	private Animation ani_card_soul;
	private Animation ani_backlight;
	private Animation ani_card_get;
	private GameObject grp_floating_card;
	private GameObject grp_particle_moon_energe;
	private GameObject go_touch_label;
	
	private UISprite dspr_illust_card_sample;

	void Awake () {		
		this.ani_card_soul = this.transform.FindChild("grp_card_soul").GetComponent<Animation>();
		this.grp_floating_card = this.transform.FindChild("grp_card").FindChild("ani_floating_card").gameObject;
		
		this.ani_backlight = grp_floating_card.transform.FindChild("ani_backlight").GetComponent<Animation>();
		
		this.grp_particle_moon_energe = this.transform.FindChild("pts_moon_energe").gameObject;
		
		this.ani_card_get = this.transform.FindChild("grp_card_get").GetComponent<Animation>();
		
		this.go_touch_label = this.transform.FindChild("ani_touch_screen").gameObject;
		
		this.dspr_illust_card_sample = this.FGetComp<UISprite>(new string[]{"grp_card/ani_floating_card/grp_card_front/dspr_illust_card"});
		
		this.ani_card_soul.Stop();
		this.ani_backlight.Stop();
		
		this.ani_card_soul.gameObject.SetActive(false);
		this.grp_floating_card.SetActive(false);
		this.ani_backlight.gameObject.SetActive(false);
		this.grp_particle_moon_energe.SetActive(false);
		this.ani_card_get.gameObject.SetActive(false);
		this.go_touch_label.gameObject.SetActive(false);
	}
	
	public void SetCardImg(int id){
		AppTools.ChangeCardSpriteAtlas(dspr_illust_card_sample, id, Def.SPRITE_SUBSET._card, true);
	}
	
	public void Play() {
		this.go_touch_label.SetActive(false);
		
		this.grp_particle_moon_energe.SetActive(true);
		StartCoroutine(this.WaitPlay(1.0f));
	}
	
	IEnumerator WaitPlay(float time) {
		yield return new WaitForSeconds(time);
		
		this.ani_card_soul.gameObject.SetActive(true);
		this.ani_card_soul.Play("GachaCardSoulAnimation");
		// The wait equals the clip's length, so the next step starts as the soul clip ends.
		StartCoroutine(this.WaitSoul(this.ani_card_soul.GetClip("GachaCardSoulAnimation").length));
	}

	IEnumerator WaitSoul(float time) {
		yield return new WaitForSeconds(time);
		// Half speed makes this clip last twice its authored length.
		this.ani_card_soul["AlphaSlowDownAnimation"].speed = .5f;
		this.ani_card_soul.Play("AlphaSlowDownAnimation");
		this.grp_floating_card.SetActive(true);
		
		go_controller_class.SendMessage("OnEnding", SendMessageOptions.DontRequireReceiver);
		StartCoroutine(this.WaitStartCardGet(2.0f));
	}
	
	IEnumerator WaitStartCardGet(float time) {
		yield return new WaitForSeconds(time);
		
		this.ani_card_get.gameObject.SetActive(true);
		// Rewind puts the clip back at its start so a replay does not resume mid-way.
		this.ani_card_get.Rewind();
		this.ani_card_get.Play("GachaCardGetAnimation");
		this.go_touch_label.SetActive(true);
		
		StartCoroutine(this.WaitCardGetAni(this.ani_card_get.GetClip("GachaCardGetAnimation").length));
		App.sound.Play("falling_star");
	}
	
	IEnumerator WaitCardGetAni(float time) {
		yield return new WaitForSeconds(time);
			
		this.ani_card_get.Rewind();
		this.ani_card_get.Play("GachaCardGetPongAnimation");
	}
	
	/// <summary>
	/// Beyond what Awake does, this also restores the soul's UIPanelAlpha values and zeroes its
	/// scale; the touch label is left alone because Play hides it.
	/// </summary>
	public void ResetData() {
		this.ani_card_soul.GetComponent<UIPanelAlpha>().alpha = 1.0f;
		this.ani_card_soul.GetComponent<UIPanelAlpha>().mLevel = 2;
			
		this.ani_card_soul.Stop();
		this.ani_backlight.Stop();
		
		this.ani_card_soul.gameObject.SetActive(false);
		this.grp_floating_card.SetActive(false);
		this.ani_backlight.gameObject.SetActive(false);
		this.grp_particle_moon_energe.SetActive(false);
		this.ani_card_get.gameObject.SetActive(false);
		this.ani_card_soul.transform.localScale = new Vector3(0, 0, 0);
	}
}
