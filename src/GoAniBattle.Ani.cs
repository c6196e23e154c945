/*
 * Reports the end of a battle effect to the GoPlayBattleSequence on `receiver`, using the `seq` it
 * was given. If the object has a ParticleSystem, the end is when the particles stop; if it has a
 * DestroyThisTimed, the end is when the object is destroyed.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour
{
	public GameObject receiver;
	public int seq;
	private ParticleSystem	ps;
	private DestroyThisTimed	dt;

	private void Start ()
	{
		ps = this.gameObject.GetComponent<ParticleSystem>();
		dt = this.gameObject.GetComponent<DestroyThisTimed>();
	}

	private void Update()
	{
		// Checked every frame once the particles are no longer alive; the object is also dropped
		// from the sequence's object list here.
		if ( ps  != null && !ps.IsAlive() ) {
			FinishDestroy();
		}
	}

	private void Finish ()
	{
		if (receiver != null) {
			receiver.GetComponent<GoPlayBattleSequence>().DelPlayingAni(seq);
			receiver.GetComponent<GoPlayBattleSequence>().DelAniEvent(this);
			receiver.SendMessage("Finish");
		}
	}
	
	private void FinishDestroy ()
	{
		if (receiver != null) {
			
			receiver.GetComponent<GoPlayBattleSequence>().DelObject(this.gameObject);
			receiver.GetComponent<GoPlayBattleSequence>().DelPlayingAni(seq);
			receiver.GetComponent<GoPlayBattleSequence>().DelAniEvent(this);
			receiver.SendMessage("Finish");
		}
	}

	private void OnDestroy()
	{
		// Finish runs on destruction only for objects that carry DestroyThisTimed.
		if ( dt != null ) {
			Finish();
		}
	}
}
