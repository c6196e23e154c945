using UnityEngine;

/// <summary>
/// The game-message dialogs (App.dm), each opened through its own Show.
/// </summary>
public class DlgManager
{
	/// <summary>
	/// The login event dialog, opened once the attendance check has answered.
	/// </summary>
	public readonly GmEvent GmEventDlg = new GmEvent();
}
