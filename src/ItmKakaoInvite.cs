/*
 * Fills an invite list row with the friend's profile image, linked from their URL, and their
 * nickname trimmed with dots to a width of 400.
 */
using UnityEngine;

public class ItmKakaoInvite : NScrollItem {
	public void UpdateItem(KakaoFriend kkfriend) {
		UITexture tex_icon = this.FGetComp<UITexture>("dspr_user_thumbnail");
		GoTextureLinker.Inst.KKLinkImage(tex_icon, kkfriend.kk_URL);
		UILabel lbl_num = this.FGetComp<UILabel>("lbl_num");
		lbl_num.SetTextWithDots(400f, kkfriend.kknick);			
	}
}
