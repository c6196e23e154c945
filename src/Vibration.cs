using UnityEngine;

/// <summary>
/// The device vibration (App.vibration), switched by the player in the options ("vibrate_on").
/// </summary>
public class Vibration
{
	public bool is_vibrate_on = true;

	public void Play()
	{
		if (!is_vibrate_on)
			return;

		Handheld.Vibrate();
	}
}
