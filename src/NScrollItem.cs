/*
 * Abstract base for Unity scroll-list items that tracks selection, focus and load flags and
 * reports clicks and load changes through delegates.
 */
using UnityEngine;

public abstract class NScrollItem : MonoBehaviour {
	// [fn] (is_loaded)
	public delegate void LoadFn(bool is_loaded);

	// [fn] (itm)
	public delegate void SelectCb(NScrollItem itm);
	public delegate bool SelectPred(NScrollItem itm);

	public SelectPred select_pred;
	public SelectCb select_cb;
	public LoadFn onLoaded;

	public bool is_selected = false;
	public bool is_loaded = false;
	public bool is_focused = false;
	public bool is_btn = false;

	public virtual void FixedOnClick() {
		// With no predicate a click always selects; a false predicate result deselects, and
		// select_cb runs either way.
		this.is_selected = (this.select_pred != null)? this.select_pred(this): true;

		if(this.select_cb != null) {
			this.select_cb(this);
		}
	}

	public virtual void OnFocused(bool is_focused) {
		this.is_focused = is_focused;
	}
	
	public virtual void SetSelected(bool is_selected) {
		this.is_selected = is_selected;
	}
	public void OnLoaded(bool is_loaded) {
		// Without a listener is_loaded stays unchanged, and a repeated equal state raises no
		// callback.
		if(this.onLoaded == null) { return; }
		if(this.is_loaded == is_loaded) { return; }

		this.is_loaded = is_loaded;
		this.onLoaded(is_loaded);
	}

	public virtual void ItmDestroy() {
	}
}
