using UnityEngine;

/// <summary>
/// Reports the end of the particle effect on this object and under it: the callback runs once, on
/// the first frame when no particle system there is alive any more.
/// </summary>
public class NParticle : MonoBehaviour
{
	public delegate void VoidFn();

	VoidFn callback_fn;

	public void SetCallBack(VoidFn callback_fn)
	{
		this.callback_fn = callback_fn;
	}

	void Update()
	{
		if (callback_fn == null) return;

		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			if (ps.IsAlive()) return;
		}

		VoidFn fn = callback_fn;
		callback_fn = null;
		fn();
	}
}
