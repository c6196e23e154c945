/*
 * Drives the gacha scene. Awake puts the drawn card on the floating card and links both animation
 * groups back to this object, and Start runs the moon group. The groups call back by SendMessage:
 * OnFinishMoon starts the card reveal and OnEnding recedes the moon. A tap then replaces this
 * scene with the result panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NCRGachaController : MonoBehaviour {
	private NCRGachaMoonAnimation grp_gacha_moon;
	private NCRGachaCardAnimation grp_card_soul;
	
	private bool m_clicked = false;
	
	void Awake() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Card card = (Card)ctx["card"];

		//버튼의 콜라이더는 GoApp에 모두 필요하므로 BoxCollider만 GoApp에 넣어두고, 필요시에 size만 조정합니다.
		BoxCollider collider = this.FGetComp<BoxCollider>();
		// The collider is 2222 by 2222 units centred at z -60, so a tap nearly anywhere hits it.
		collider.size = new Vector3(2222, 2222, 0);
		collider.center = new Vector3(0, 0, -60);
		
		GoCard go_card = this.FGetComp<GoCard>(new string[] { "grp_gacha_card/grp_card/ani_floating_card/grp_card_front" });
		go_card.SetCard(card, Def.SPRITE_SUBSET._card, 0);
		
		this.grp_gacha_moon = this.FGetComp<NCRGachaMoonAnimation>(new string[] { "grp_gacha_moon" });
		// This must be set before Start plays the moon, because both groups send their callbacks
		// to this object.
		grp_gacha_moon.go_controller_class = this.gameObject;
		this.grp_card_soul = this.FGetComp<NCRGachaCardAnimation>(new string[] { "grp_gacha_card" });
		grp_card_soul.go_controller_class = this.gameObject;
		
		this.grp_gacha_moon.gameObject.SetActive(false);
		this.grp_card_soul.gameObject.SetActive(false);
	}
	
	void Start() {
		this.Play();
	}
	
	void Play() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Card card = (Card)ctx["card"];
		
		// Rank 4 and above selects the purple circle sprites in the moon group; lower ranks get
		// red.
		bool is_high_level_card = card.rank >= 4;
		
		this.grp_card_soul.gameObject.SetActive(false);
		this.grp_gacha_moon.gameObject.SetActive(true);
		
		this.grp_gacha_moon.Play(is_high_level_card);
	}
	
	public void ResetData() {
		this.grp_gacha_moon.ResetData();
		this.grp_card_soul.ResetData();
	}
	
	private void OnFinishMoon() {
		// The group is activated before ResetData and SetCardImg so that its Awake, which Unity
		// runs on first activation, has already cached its children.
		this.grp_card_soul.gameObject.SetActive(true);
		this.grp_card_soul.ResetData();
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Card card = (Card)ctx["card"];
		this.grp_card_soul.SetCardImg(card.id);
		this.grp_card_soul.Play();
	}
	
	public void OnEnding() {
		this.grp_gacha_moon.PlayRecededMoon();
		StartCoroutine(this.WaitBtnAppear(5.0f));
	}
	
	IEnumerator WaitBtnAppear(float time) {
		yield return new WaitForSeconds(time);
		
		DebugEmptyLogger.Log("GACHA FINISH!");
		
	}
	
	private void OnClick() {
		// Repeat taps are ignored so Replace runs once; the copied context carries card and
		// boost_id to the result panel.
		if(m_clicked) return;
		
		m_clicked = true;
		App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
		
	}
	
}
