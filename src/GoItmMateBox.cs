/*
 * Row for the mate box that currently handles only rejection: Awake wires the reject button, and
 * OnReject removes this row and asks the enclosing ScLetterList to refresh its counts.
 */
using UnityEngine;


public class GoItmMateBox : MonoBehaviour {
	// ---------------------------------------------
	// DOER
	// ---------------------------------------------
	// FIELD
	EUIImageButton						btn_basic_reject;
	// ---------------------------------------------
	void Awake() {
		InitComponent();
	}
	// ---------------------------------------------
	void Start() {
		UpdateItm();
	}
	// ---------------------------------------------
	void InitComponent() {
		btn_basic_reject.AddEvent(this, "btn_basic_reject", "OnReject");
	}
	// ---------------------------------------------
	void UpdateItm() {
		
	}
	// ---------------------------------------------
	void OnAccept() {

	}
	// ---------------------------------------------
	void OnReject() {
		// Unity defers Destroy to the end of the frame, so the parent lookup below still finds the
		// list.
		Destroy(this.gameObject);
		
		ScLetterList sc = NGUITools.FindInParents<ScLetterList>(this.gameObject);
		sc.Range();
	}
}
