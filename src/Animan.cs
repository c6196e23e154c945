using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a clip of the object's Animation and reports its end: the callbacks added with
/// AddCallBack run once, when the clip that is playing ends (they may be added just before or just
/// after PlayAnimation), and are then cleared.
/// </summary>
public class Animan : MonoBehaviour
{
	public delegate void VoidFn();

	#region field variable
	VoidFn callback_fn;

	GameObject receive_obj;
	string receive_func = string.Empty;
	object receive_arg;

	string clip_name = string.Empty;
	float speed = 1f;
	bool is_destroy_end;
	bool is_toggle;
	bool is_reverse;
	#endregion

	#region public method
	/// <summary>
	/// is_destroy_end destroys the object when the clip ends. is_toggle plays the clip the other
	/// way from the last play each time (a card that turns over and back).
	/// </summary>
	public void PlayAnimation(string clip_name, bool is_destroy_end = false, bool is_toggle = false)
	{
		this.clip_name = clip_name;
		this.is_destroy_end = is_destroy_end;

		if (is_toggle)
		{
			is_reverse = this.is_toggle ? !is_reverse : false;
		}
		else
		{
			is_reverse = false;
		}
		this.is_toggle = is_toggle;

		StopAllCoroutines();
		StartCoroutine(CoPlay());
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
		ApplySpeed(GetComponent<Animation>());
	}

	public void AddCallBack(VoidFn callback_fn)
	{
		this.callback_fn += callback_fn;
	}

	/// <summary>
	/// fn is sent to receive_obj at the end; (null, "") clears it.
	/// </summary>
	public void AddCallBack(GameObject receive_obj, string receive_func)
	{
		AddCallBack(receive_obj, receive_func, null);
	}

	public void AddCallBack(GameObject receive_obj, string receive_func, object receive_arg)
	{
		this.receive_obj = receive_obj;
		this.receive_func = receive_func;
		this.receive_arg = receive_arg;
	}
	#endregion

	#region private method
	IEnumerator CoPlay()
	{
		Animation ani = GetComponent<Animation>();

		if (ani != null)
		{
			ani.Play(clip_name);
			ApplySpeed(ani);
		}

		yield return null;

		while (ani != null && ani.IsPlaying(clip_name))
		{
			yield return null;
		}

		OnAniEnd();
	}

	void ApplySpeed(Animation ani)
	{
		if (ani == null || clip_name == string.Empty) return;

		AnimationState state = ani[clip_name];
		state.speed = is_reverse ? -speed : speed;
		if (is_reverse)
		{
			state.time = state.length;
		}
	}

	void OnAniEnd()
	{
		VoidFn fn = callback_fn;
		callback_fn = null;

		GameObject obj = receive_obj;
		string func = receive_func;
		object arg = receive_arg;
		receive_obj = null;
		receive_func = string.Empty;
		receive_arg = null;

		if (fn != null)
		{
			fn();
		}

		if (obj != null && !string.IsNullOrEmpty(func))
		{
			obj.SendMessage(func, arg, SendMessageOptions.DontRequireReceiver);
		}

		if (is_destroy_end)
		{
			Destroy(gameObject);
		}
	}
	#endregion
}
