/*
 * Shows the second splash for two seconds, then plays the intro movie. When the movie is done it
 * sets the frame rate to 45 and pushes the ScMD5 check screen.
 */
using System.Collections;
using UnityEngine;

public class ScSplashScreen : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(CoSplashPlay());
	}

	private void OnPlay()
	{
		App.movie.PlayInternal(Def.MOVIE.intro, delegate
		{
			Application.targetFrameRate = 45;
			App.sm.PushCom<ScMD5>("pnl_md5_check");
		}, true);
	}

	private IEnumerator CoSplashPlay()
	{
		yield return new WaitForSeconds(2f);
		OnPlay();
	}
}
