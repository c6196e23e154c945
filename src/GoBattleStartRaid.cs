using UnityEngine;

/// <summary>
/// "Raid battle start" presentation. It plays by itself once it is on screen; when the clip ends it
/// sends the event given to AddEvent (with its own object as the argument) and removes itself.
/// </summary>
public class GoBattleStartRaid : MonoBehaviour
{
	private GameObject receiver;
	private string receiver_fn;

	void Start()
	{
		Animan animan = this.FGetComp<Animan>();
		animan.PlayAnimation("battle_start_raid", false, false);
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
