// Stand-in for the platform's sign-in and friends SDK (NortatorSDK), written for this project.
// It signs in one local member, whose ticket, nickname and member number come from the setting
// Resources/nortator.txt, and then hands the game's login request on, as the SDK's sign-in answer
// would. It knows no friends, and feeds and messages are printed instead of posted.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NortatorContainer : MonoBehaviour
{
	public static string secure_session_ticket;
	public static string nickname;
	public static long member_num;
	public static bool logged_in;

	public void Initialize()
	{
	}

	public void GetSecureSessionTicket()
	{
		var setting = Resources.Load("nortator") as TextAsset;
		var member = MiniJSON.Json.Deserialize(setting.text) as Dictionary<string, object>;
		secure_session_ticket = (string)member["ticket"];
		nickname = (string)member["nickname"];
		member_num = Convert.ToInt64(member["member_num"]);
		logged_in = true;
		App.lp.ReqLoginNortator(secure_session_ticket, nickname, member_num);
	}

	public void GetExceptFriendList()
	{
	}

	public void GetGameFriendList()
	{
	}

	public void SendMessage(string member_id, string message)
	{
		Console.WriteLine("SDK message to " + member_id + ": " + message);
	}

	public void SendFecebookFeed(PalmpleSDK.PalmpleFeedType feed_type, Dictionary<string, string> feed)
	{
		Console.WriteLine("SDK feed (" + feed_type + "): " + MiniJSON.Json.Serialize(feed));
	}
}
