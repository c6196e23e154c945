using UnityEngine;

/// <summary>
/// The Android device's back button and pause state (App.android). GuiEntryPoint polls the back
/// button every frame and hands it to BackButtonAction.
/// </summary>
public class NAndroid
{
	bool is_paused;

	/// <summary>
	/// The back button arrives as the Escape key.
	/// </summary>
	public bool IsPushedBackButton
	{
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}

	/// <summary>
	/// True while the application is paused (sent to the background).
	/// </summary>
	public bool IsPaused
	{
		get { return is_paused; }
		set { is_paused = value; }
	}

	/// <summary>
	/// Back closes the top dialog if one is open; otherwise the screen on top gets OnBtnBack, the
	/// handler of its own back button (OnBack on the global raid boss screens). Nothing happens while
	/// the loading overlay is up.
	/// </summary>
	public void BackButtonAction()
	{
		if (App.loading.IsOn)
			return;

		if (App.mdm.Count != 0)
		{
			App.mdm.Pop();
			return;
		}

		GameObject top = App.sm.PeekGobj();
		if (top != null)
		{
			top.SendMessage("OnBtnBack", SendMessageOptions.DontRequireReceiver);
			top.SendMessage("OnBack", SendMessageOptions.DontRequireReceiver);
		}
	}
}
