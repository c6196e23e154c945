using System.Collections;
using UnityEngine;

/// <summary>
/// The movie player on the pnl_movie prefab. Movies are blank here and play in no time: the movie
/// ends on the next frame, calls the end callback and destroys the player. A skippable movie also
/// ends on a tap.
/// </summary>
public class GoMovie : MonoBehaviour
{
	public delegate void VoidFn();

	#region field variable
	VoidFn end_fn;
	bool is_skip;
	bool is_end;
	#endregion

	#region public method
	/// <summary>
	/// path is a movie shipped with the app, e.g. "mov_intro.ogv".
	/// </summary>
	public void PlayInternal(string path, VoidFn end_fn, bool is_skip)
	{
		Play(path, end_fn, is_skip);
	}

	/// <summary>
	/// path is a downloaded movie under the patch folder, e.g. "and/mov_normal_gacha.ogv".
	/// </summary>
	public void PlayExternal(string path, VoidFn end_fn, bool is_skip)
	{
		Play(path, end_fn, is_skip);
	}
	#endregion

	#region private method
	void Play(string path, VoidFn end_fn, bool is_skip)
	{
		DebugEmptyLogger.Log("play movie " + path);

		this.end_fn = end_fn;
		this.is_skip = is_skip;
		this.is_end = false;

		StartCoroutine(CoPlay());
	}

	IEnumerator CoPlay()
	{
		// The movie has no length: it ends one frame after it started.
		yield return null;
		End();
	}

	void OnClick()
	{
		if (is_skip) End();
	}

	void End()
	{
		if (is_end) return;
		is_end = true;

		if (end_fn != null)
		{
			VoidFn fn = end_fn;
			end_fn = null;
			fn();
		}

		Destroy(gameObject);
	}
	#endregion
}
