using UnityEngine;

/// <summary>
/// A user profile view; callers use only its request modes.
/// </summary>
public class GoUserInfo : MonoBehaviour
{
	/// <summary>
	/// The verbosity sent with ReqUserInfo: ARENA asks for the whole profile (Def.USER_VERBOSITY.ALL),
	/// which opens pnl_user_info.
	/// </summary>
	public enum eCallMode
	{
		SIMPLE = 1,
		ARENA = 2,
	}
}
