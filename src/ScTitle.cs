/*
 * Runs the title screen. Awake shows the version and sizes the tap collider, and Start loads the
 * two data stores in order behind the loading indicator. A tap starts a session ticket request
 * only after EnableLogin has armed it.
 */
using System.Collections;
using UnityEngine;

public class ScTitle : MonoBehaviour
{
	private bool enable_login;

	private void Awake()
	{
		App.pt.UnLoadTipTable();
		string version_prefix = "ppl-";
		UILabel lbl_version = this.GetComp<UILabel>(new string[]
		{
			"pnl_mid/anchor_version/lbl_version"
		});
		lbl_version.SetText(version_prefix + App.conf.version);
		BoxCollider tap_collider = this.FGetComp<BoxCollider>();
		// The collider is stretched so taps over a wide area reach this object.
		tap_collider.size = new Vector3(2222f, 2222f, 0f);
	}

	private IEnumerator Start()
	{
		// -2 is SleepTimeout.SystemSetting, which leaves screen dimming to the device settings.
		Screen.sleepTimeout = -2;
		App.loading.On();
		yield return base.StartCoroutine(CoLoadDataBase());
		App.loading.Off();
		PostOfficeTest.Instance.TryRegisterRegid();
	}

	public void RegisteredRegID()
	{
	}

	private IEnumerator CoLoadDataBase()
	{
		yield return base.StartCoroutine(App.db.Load());
		yield return base.StartCoroutine(App.sp.Load());
	}

	private void OnClick()
	{
		DebugEmptyLogger.Log("OnClick");
		if (enable_login)
		{
			DebugEmptyLogger.Log("OnClick1");
			// The flag is cleared before the request, so further taps do nothing until EnableLogin
			// runs again.
			enable_login = false;
			DebugEmptyLogger.Log("OnClick2");
			App.pc.GetSecureSessionTicket();
		}
		else
		{
			DebugEmptyLogger.Log("OnClick5");
		}
	}

	public void EnableLogin()
	{
		DebugEmptyLogger.Log("EnableLogin");
		enable_login = true;
	}

	private void PampleLogin()
	{
	}
}
