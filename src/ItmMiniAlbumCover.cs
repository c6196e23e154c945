/*
 * Acts as the scroll entry for a mini album. It shows the album's name, number and reward marker
 * directly, and builds the ItmMiniAlbum child from a shared prefab while the entry is loaded.
 * UpdateItm stores the album info that OnLoad later hands to the child, so it has to run before
 * the entry loads for the child to show cards.
 */
using UnityEngine;

public class ItmMiniAlbumCover : NScrollItem
{
	static GameObject pref = null;	
	GameObject child = null;
	UISlicedSprite spr_selected;

	public MiniAlbumInfo mini_album_info;

	private UILabel lbl_album_name;
	private UILabel lbl_album_number;
	GameObject grp_gift;
	 
	void Awake() {
		this.grp_gift = this.GetGobj("grp_gift");	
		this.lbl_album_name = this.FGetComp<UILabel>("lbl_album_name");
		this.lbl_album_number = this.FGetComp<UILabel>("lbl_album_number");
		
		onLoaded = OnLoad;
		if(pref == null){
			pref = App.prefab.LoadPrefab("ScrollList/itm_mini_album");
		}				
		spr_selected = this.FGetComp<UISlicedSprite>("spr_selected");
		spr_selected.enabled = false;
	}
	
	void OnLoad(bool is_loaded)
	{
		// Unlike the friend covers, this passes the album info to the child on every load, even
		// when the child already exists.
		if(is_loaded){
			if(child == null){
				child = Instantiate(pref) as GameObject;
				Extensions.AddChild(gameObject, child);
			}
			ItmMiniAlbum comp = child.FGetComp<ItmMiniAlbum>();				
			comp.UpdateItm(mini_album_info);
		}else{
			if(child != null){
				Destroy(child);
				child = null;								
			}		
		}		
	}
		
	public void UpdateItm(MiniAlbumInfo mini_album_info) {
		this.mini_album_info = mini_album_info;
		this.grp_gift.SetActiveR(mini_album_info.has_reward);
		lbl_album_name.SetText(App.db.GetLocale(LOCALE_DB.LT.ALBUM_NAME, mini_album_info.album_id));
		lbl_album_number.SetText(string.Format("No. {0}", mini_album_info.album_id));
	}
	
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
	public override void ItmDestroy()
	{
	// Clearing the shared prefab makes the next Awake load it again.
	pref = null;
	}	
}
