/*
 * Runs the moon build-up in three timed stages. Clouds drift for 1 s, then rush off sideways while
 * the moon swells. After 1.5 s, six impacts flash numbered magic circle sprites with ever shorter
 * waits. After the sixth impact it sends OnFinishMoon, sets the moon shaking in a loop and doubles
 * its size; PlayRecededMoon later shrinks both scales back to 1. The four cloud tweens and two
 * scale tweens are reconfigured at each stage rather than replaced.
 */
using UnityEngine;
using System.Collections;

public class NCRGachaMoonAnimation : MonoBehaviour {
	/// <summary>
	/// Receives OnFinishMoon; the controller assigns it before Play.
	/// </summary>
	public GameObject go_controller_class;
	
	private TweenPosition twn_cloud_2;
	private TweenPosition twn_cloud_2_1;
	private TweenPosition twn_cloud_3;
	private TweenPosition twn_cloud_3_1;
	private TweenScale twn_scale_this;
	
	private TweenScale twn_scale_moon;
	private TweenScale twn_scale_magic_circle;
	private UISprite spr_magic_circle;
	private UISprite spr_magic_circle_2;
	private Animation ani_moon_shake;

	/// <summary>
	/// Number of impacts; WaitNextImpact stops when step reaches max + 1, which is 7.
	/// </summary>
	private enum STEP_MAX { max = 6 }
	
	void Awake () {
		this.twn_cloud_2 = this.transform.FindChild("spr_cloud_2").GetComponent<TweenPosition>();
		this.twn_cloud_2_1 = this.transform.FindChild("spr_cloud_2_1").GetComponent<TweenPosition>();
		this.twn_cloud_3 = this.transform.FindChild("spr_cloud_3").GetComponent<TweenPosition>();
		this.twn_cloud_3_1 = this.transform.FindChild("spr_cloud_3_1").GetComponent<TweenPosition>();
		this.twn_scale_this = this.transform.GetComponent<TweenScale>();
		this.ani_moon_shake = this.transform.GetComponent<Animation>();
		
		this.twn_scale_moon = this.transform.FindChild("grp_moon").GetComponent<TweenScale>();
		this.twn_scale_magic_circle = this.twn_scale_moon.transform.FindChild("grp_magic_circle").GetComponent<TweenScale>();
		this.spr_magic_circle = this.twn_scale_magic_circle.transform.FindChild("spr_magic_circle").GetComponent<UISprite>();
		this.spr_magic_circle_2 = this.twn_scale_magic_circle.transform.FindChild("spr_magic_circle_2").GetComponent<UISprite>();
		
		// Tweens and circles start disabled so nothing moves until Play.
		this.twn_cloud_2.enabled = false;
		this.twn_cloud_2_1.enabled = false;
		this.twn_cloud_3.enabled = false;
		this.twn_cloud_3_1.enabled = false;
		this.twn_scale_this.enabled = false;
		this.twn_scale_moon.enabled = false;
		this.twn_scale_magic_circle.enabled = false;
		this.spr_magic_circle.gameObject.SetActive(false);
		this.spr_magic_circle_2.gameObject.SetActive(false);
		
		this.ani_moon_shake.Stop();
	}
	
	/// <summary>
	/// step numbers the next impact (1 to 6), and scale_impact holds the shrinking wait.
	/// </summary>
	private int step;
	private float scale_impact;
	
	private bool check_high_level_card;

	public void Play(bool is_high_level_card) {
		this.check_high_level_card = is_high_level_card;
		
		this.ani_moon_shake["ShakeAnimation"].wrapMode = WrapMode.Once;
				
		this.twn_scale_this.scale = new Vector3(1, 1, 1);
		this.spr_magic_circle.gameObject.SetActive(false);
		this.spr_magic_circle_2.gameObject.SetActive(false);

		// The clouds are copied from reference children under grp_cloud_transform, so each Play
		// starts from that layout.
		Transform grp_cloud_transform = this.transform.FindChild("grp_cloud_transform");
		
		this.twn_cloud_2.transform.localPosition = grp_cloud_transform.FindChild("spr_cloud_2").localPosition;
		this.twn_cloud_2_1.transform.localPosition = grp_cloud_transform.FindChild("spr_cloud_2_1").localPosition;
		this.twn_cloud_3.transform.localPosition = grp_cloud_transform.FindChild("spr_cloud_3").localPosition;
		this.twn_cloud_3_1.transform.localPosition = grp_cloud_transform.FindChild("spr_cloud_3_1").localPosition;
		
		this.twn_cloud_2.transform.localRotation = grp_cloud_transform.FindChild("spr_cloud_2").localRotation;
		this.twn_cloud_2_1.transform.localRotation = grp_cloud_transform.FindChild("spr_cloud_2_1").localRotation;
		this.twn_cloud_3.transform.localRotation = grp_cloud_transform.FindChild("spr_cloud_3").localRotation;
		this.twn_cloud_3_1.transform.localRotation = grp_cloud_transform.FindChild("spr_cloud_3_1").localRotation;
		
		this.twn_cloud_2.transform.localScale = grp_cloud_transform.FindChild("spr_cloud_2").localScale;
		this.twn_cloud_2_1.transform.localScale = grp_cloud_transform.FindChild("spr_cloud_2_1").localScale;
		this.twn_cloud_3.transform.localScale = grp_cloud_transform.FindChild("spr_cloud_3").localScale;
		this.twn_cloud_3_1.transform.localScale = grp_cloud_transform.FindChild("spr_cloud_3_1").localScale;
		
		this.twn_cloud_2.from = this.twn_cloud_2.transform.localPosition;
		this.twn_cloud_2_1.from = this.twn_cloud_2_1.transform.localPosition;
		this.twn_cloud_3.from = this.twn_cloud_3.transform.localPosition;
		this.twn_cloud_3_1.from = this.twn_cloud_3_1.transform.localPosition;
	
		this.twn_cloud_2.duration = 5.0f;
		this.twn_cloud_2_1.duration = 5.0f;
		this.twn_cloud_3.duration = 5.0f;
		this.twn_cloud_3_1.duration = 5.0f;
		
		// The target starts as a copy of the start point and only x is offset, so each cloud
		// drifts horizontally over 5 s: spr_cloud_2 moves 100 left, spr_cloud_3 150 left, and both
		// _1 clouds 80 right.
		this.twn_cloud_2.to = this.twn_cloud_2.from;
		this.twn_cloud_2_1.to = this.twn_cloud_2_1.from;
		this.twn_cloud_3.to = this.twn_cloud_3.from;
		this.twn_cloud_3_1.to = this.twn_cloud_3_1.from;
		
		this.twn_cloud_2.to.x -= 100;
		this.twn_cloud_2_1.to.x += 80;
		this.twn_cloud_3.to.x -= 150;
		this.twn_cloud_3_1.to.x += 80;
		
		this.twn_cloud_2.method = UITweener.Method.EaseIn;
		this.twn_cloud_2_1.method = UITweener.Method.EaseIn;
		this.twn_cloud_3.method = UITweener.Method.EaseIn;
		this.twn_cloud_3_1.method = UITweener.Method.EaseIn;
		
		// Reset rewinds each tween so that Play(true) runs it forward from the new start value.
		this.twn_cloud_2.Reset();
		this.twn_cloud_2_1.Reset();
		this.twn_cloud_3.Reset();
		this.twn_cloud_3_1.Reset();
		
		this.twn_cloud_2.Play(true);
		this.twn_cloud_2_1.Play(true);
		this.twn_cloud_3.Play(true);
		this.twn_cloud_3_1.Play(true);
		
		this.twn_scale_this.enabled = false;
		this.twn_scale_moon.enabled = false;
		
		this.ani_moon_shake.Stop();
		
		// The slow drift is cut off after 1 s, well before its 5 s end.
		StartCoroutine(this.WaitAccelateCloud(1.0f));
	}
	
	IEnumerator WaitAccelateCloud(float time) {
		yield return new WaitForSeconds(time);
		
		// The new start points are the clouds' mid-drift positions, so the rush continues from
		// where the drift stopped instead of jumping back.
		this.twn_cloud_2.from = this.twn_cloud_2.transform.localPosition;
		this.twn_cloud_2_1.from = this.twn_cloud_2_1.transform.localPosition;
		this.twn_cloud_3.from = this.twn_cloud_3.transform.localPosition;
		this.twn_cloud_3_1.from = this.twn_cloud_3_1.transform.localPosition;
		
		this.twn_cloud_2.duration = 0.5f;
		this.twn_cloud_2_1.duration = 1.2f;
		this.twn_cloud_3.duration = 1.0f;
		this.twn_cloud_3_1.duration = 0.8f;
		
		this.twn_cloud_2.to = this.twn_cloud_2.transform.localPosition;
		this.twn_cloud_2_1.to = this.twn_cloud_2_1.transform.localPosition;
		this.twn_cloud_3.to = this.twn_cloud_3.transform.localPosition;
		this.twn_cloud_3_1.to = this.twn_cloud_3_1.transform.localPosition;
		
		// Larger offsets with EaseOut fling the clouds away; for example spr_cloud_2 moves 500
		// left in 0.5 s and spr_cloud_2_1 moves 580 right in 1.2 s.
		this.twn_cloud_2.to.x -= 500;
		this.twn_cloud_2_1.to.x += 580;
		this.twn_cloud_3.to.x -= 550;
		this.twn_cloud_3_1.to.x += 580;
		
		this.twn_cloud_2.method = UITweener.Method.EaseOut;
		this.twn_cloud_2_1.method = UITweener.Method.EaseOut;
		this.twn_cloud_3.method = UITweener.Method.EaseOut;
		this.twn_cloud_3_1.method = UITweener.Method.EaseOut;
		
		this.twn_cloud_2.Reset();
		this.twn_cloud_2_1.Reset();
		this.twn_cloud_3.Reset();
		this.twn_cloud_3_1.Reset();
		
		// Only durations are set for twn_scale_this, so it plays whatever from and to were last
		// assigned, such as those from ResetData.
		this.twn_scale_this.duration = 0.5f;
		this.twn_scale_moon.duration = 0.5f;

		this.twn_scale_this.Reset();
		this.twn_scale_moon.Reset();
				
		this.twn_cloud_2.Play(true);
		this.twn_cloud_2_1.Play(true);
		this.twn_cloud_3.Play(true);
		this.twn_cloud_3_1.Play(true);
		
		this.twn_scale_moon.from = new Vector3(1, 1, 1);
		this.twn_scale_moon.to = new Vector3(1.1f, 1.1f, 1);
		this.twn_scale_this.enabled = true;
		this.twn_scale_moon.enabled = true;
		this.twn_scale_this.Play(true);
		this.twn_scale_moon.Play(true);
		
		App.sound.Play("gacha_cloud_move");
		// The 1.5 s wait outlasts the longest cloud tween (1.2 s), so the clouds finish moving
		// before they are hidden.
		StartCoroutine(this.WaitDisableCloud(1.5f));
	}
	
	IEnumerator WaitDisableCloud(float time) {
		yield return new WaitForSeconds(time);
		
		this.twn_cloud_2.gameObject.SetActive(false);
		this.twn_cloud_2_1.gameObject.SetActive(false);
		this.twn_cloud_3.gameObject.SetActive(false);
		this.twn_cloud_3_1.gameObject.SetActive(false);
		
		this.twn_scale_this.method = UITweener.Method.Linear;
		
		this.step = 1;
		this.scale_impact = 1.0f;
		this.PlayNextImpact();
	}

	void PlayNextImpact() {
		this.twn_scale_this.duration = 0.1f;
		this.twn_scale_moon.duration = 0.1f;
		
		// Each impact scales from the current size, so growth compounds: the group gains 5% and
		// the moon 20% per impact, with z kept at 1.
		this.twn_scale_this.from = this.twn_scale_this.transform.localScale;
		this.twn_scale_this.to = this.twn_scale_this.from * 1.05f;
		this.twn_scale_this.to.z = 1;
		
		this.twn_scale_moon.from = this.twn_scale_moon.transform.localScale;
		this.twn_scale_moon.to = this.twn_scale_moon.from * 1.2f;
		this.twn_scale_moon.to.z = 1;
		
		// Lower ranks use sprites magic_circle_1 to magic_circle_6 and higher ranks
		// magic_circle_1_2 to magic_circle_6_2, indexed by step.
		if(!this.check_high_level_card) {
			//마법진 빨간색
			this.spr_magic_circle_2.gameObject.SetActive(false);
			this.spr_magic_circle.gameObject.SetActive(true);
			this.spr_magic_circle.spriteName = "magic_circle_" + this.step;
		}else {
			//마법진 보라색
			this.spr_magic_circle.gameObject.SetActive(false);
			this.spr_magic_circle_2.gameObject.SetActive(true);
			this.spr_magic_circle_2.spriteName = "magic_circle_" + this.step + "_2";
		}
		
		this.twn_scale_magic_circle.Reset();
		this.twn_scale_magic_circle.Play(true);
		
		this.twn_scale_this.Reset();
		this.twn_scale_this.Play(true);
		this.twn_scale_moon.Reset();
		this.twn_scale_moon.Play(true);
			
		this.ani_moon_shake.Play();
		// The shake speeds up with each impact, from 1.2 at step 1 to 7.2 at step 6.
		this.ani_moon_shake["ShakeAnimation"].speed = this.step * 1.2f;
		
		App.sound.Play("gacha_magic_circle");
		
		this.step++;
		
		// scale_impact shrinks by 0.8 before it is passed on, so the waits are 0.8, 0.64, 0.512,
		// 0.41, 0.33 and 0.26 s, about 2.95 s in all, each longer than the 0.1 s scale tweens.
		StartCoroutine(this.WaitNextImpact(this.scale_impact *= 0.8f));
	}
	
	IEnumerator WaitNextImpact(float time) {
		yield return new WaitForSeconds(time);
		
		// step was already incremented, so after the sixth impact it equals 7 and the final stage
		// runs instead of another impact.
		if(this.step == (int)STEP_MAX.max + 1) {
			this.go_controller_class.SendMessage("OnFinishMoon", SendMessageOptions.DontRequireReceiver);
			
			this.ani_moon_shake["ShakeAnimation"].speed = 5;
			this.ani_moon_shake["ShakeAnimation"].wrapMode = WrapMode.Loop;
			this.ani_moon_shake.Play();
			this.twn_scale_moon.duration = 2.0f;
			this.twn_scale_moon.from = this.twn_scale_moon.transform.localScale;
			// The moon doubles over 2 s from whatever size the impacts left.
			this.twn_scale_moon.to = this.twn_scale_moon.from * 2.0f;
			this.twn_scale_moon.to.z = 1;
			this.twn_scale_moon.Reset();
			this.twn_scale_moon.Play(true);
			
			App.sound.Play("gacha_card_recall_moon");
		}else {
			this.PlayNextImpact();
		}
	}
	
	public void PlayRecededMoon() {
		// Called from the controller's OnEnding. Both scales return to 1 over 2 s from their
		// current values, with EaseOut on the group, and the looping shake stops.
		this.twn_scale_this.from = this.twn_scale_this.transform.localScale;
		this.twn_scale_this.to = new Vector3(1, 1, 1);
		this.twn_scale_this.duration = 2.0f;
		this.twn_scale_this.method = UITweener.Method.EaseOut;
		this.twn_scale_this.enabled = true;
		this.twn_scale_this.Reset();
		this.twn_scale_this.Play(true);

		this.twn_scale_moon.duration = 2.0f;
		this.twn_scale_moon.from = this.twn_scale_moon.transform.localScale;
		this.twn_scale_moon.to = new Vector3(1, 1, 1);
		this.twn_scale_moon.to.z = 1;
		this.twn_scale_moon.Reset();
		this.twn_scale_moon.Play(true);
			
		this.ani_moon_shake.Stop();
		
		App.sound.Play("gacha_recall_complete");
	}
	
    public void ResetData() {
		this.spr_magic_circle.gameObject.SetActive(false);
		// Returns the moon to scale 1 and sets twn_scale_this to go from 1 to 2 in 0.5 s;
		// WaitAccelateCloud plays these values unless they are changed first.
		this.twn_scale_moon.transform.localScale = new Vector3(1, 1, 1);
		this.twn_scale_this.from = new Vector3(1, 1, 1);
		this.twn_scale_this.to = new Vector3(2, 2, 1);
		this.twn_scale_this.duration = .5f;
	}
	
}
