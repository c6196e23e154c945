using UnityEngine;

/// <summary>
/// "Battle start" presentation shown over the dungeon before a battle. When its clip ends it sends
/// the event given to AddEvent (with its own object as the argument) and removes itself.
/// </summary>
public class GoBattleStart : MonoBehaviour
{
	private GameObject receiver;
	private string receiver_fn;

	/// <summary>
	/// Normal or rare battle: a rare one plays the encounter version, which also shows the
	/// encounter group.
	/// </summary>
	public void ShowEncounterDirecting(bool is_encounter)
	{
		GameObject grp_encounter = this.GetGobj("grp_encounter");
		if (grp_encounter != null) {
			grp_encounter.SetActiveR(is_encounter);
		}

		Play(is_encounter ? "battle_start_encounter" : "battle_start");
	}

	protected void Play(string clip)
	{
		Animan animan = this.FGetComp<Animan>();
		animan.PlayAnimation(clip, false, false);
		animan.AddCallBack(this.OnEnd);
	}

	/// <summary>
	/// One receiver only; a later call replaces the earlier one.
	/// </summary>
	public void AddEvent(GameObject receiver, string fn)
	{
		this.receiver = receiver;
		this.receiver_fn = fn;
	}

	private void OnEnd()
	{
		if (receiver != null && !string.IsNullOrEmpty(receiver_fn)) {
			receiver.SendMessage(receiver_fn, gameObject, SendMessageOptions.DontRequireReceiver);
		}

		Destroy(gameObject);
	}
}
