using UnityEngine;

/// <summary>
/// Boss appearance before a boss battle: the boss's art and name, then a screen that waits for a
/// tap. When the clip ends it sends the AddEvent event with its own object; from then on each tap
/// sends the AddClickEvent event. It stays on the screen that asked for it, so a cancelled support
/// choice can be tapped again, and it goes away with that screen.
/// </summary>
public class GoBattleStartBoss : MonoBehaviour
{
	private GameObject receiver;
	private string receiver_fn;
	private GameObject click_receiver;
	private string click_fn;

	/// <summary>
	/// One receiver only; a later call replaces the earlier one. The presentation is placed under
	/// the receiver so it lives as long as the receiver's screen.
	/// </summary>
	public void AddEvent(GameObject receiver, string fn)
	{
		this.receiver = receiver;
		this.receiver_fn = fn;

		if (receiver != null && transform.parent == null) {
			receiver.AddChild(gameObject);
		}
	}

	public void Play(int boss_id)
	{
		UISprite dspr_boss = this.FGetComp<UISprite>("dspr_boss");
		AppTools.ChangeCardSpriteAtlas(dspr_boss, boss_id, Def.SPRITE_SUBSET._character_image, false);
		this.FGetComp<UILabel>("lbl_boss_name").SetText(App.fn.GetCardName(boss_id));

		Animan animan = this.FGetComp<Animan>();
		animan.PlayAnimation("battle_start_boss", false, false);
		animan.AddCallBack(this.OnEnd);
	}

	/// <summary>
	/// Taps before this call (during the appearance) are ignored.
	/// </summary>
	public void AddClickEvent(GameObject receiver, string fn)
	{
		this.click_receiver = receiver;
		this.click_fn = fn;
	}

	private void OnEnd()
	{
		if (receiver != null && !string.IsNullOrEmpty(receiver_fn)) {
			receiver.SendMessage(receiver_fn, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnClick()
	{
		if (click_receiver == null || string.IsNullOrEmpty(click_fn)) {
			return;
		}

		click_receiver.SendMessage(click_fn, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
