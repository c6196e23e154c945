/*
 * Shows the first splash screen for two seconds, then pushes the second one as ScSplashScreen on
 * pnl_splash_screen_2.
 */
using System.Collections;
using UnityEngine;

public class ScSplashScreenFirst : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(CoSplashPlay());
	}

	private void NextSplashScreen()
	{
		App.sm.PushCom<ScSplashScreen>("pnl_splash_screen_2");
	}

	private IEnumerator CoSplashPlay()
	{
		yield return new WaitForSeconds(2f);
		NextSplashScreen();
	}
}
