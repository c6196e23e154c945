// Stand-in for the platform's sign-in and friends SDK (NortatorSDK), written for this project.
// It signs in one local member, whose ticket, nickname and member number come from the setting
// Resources/nortator.txt (or, when the host names one of its "members", from that entry), and then
// hands the game's login request on, as the SDK's sign-in answer would. The platform friends are the setting's "friends" (those with a member number play the game,
// the others can be invited); its friend lists answer the messenger panel on top. Feeds and messages
// are printed instead of posted.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NortatorContainer : MonoBehaviour
{
	public static string secure_session_ticket;
	public static string nickname;
	public static long member_num;
	public static bool logged_in;
	/// <summary>The name of the setting's "members" entry the device is signed in with (the host's --member); null: the setting's own member.</summary>
	public static string member;

	public void Initialize()
	{
	}

	static Dictionary<string, object> Setting()
	{
		var setting = Resources.Load("nortator") as TextAsset;
		return MiniJSON.Json.Deserialize(setting.text) as Dictionary<string, object>;
	}

	public void GetSecureSessionTicket()
	{
		var setting = Setting();
		var member = NortatorContainer.member == null ? setting : (Dictionary<string, object>)((Dictionary<string, object>)setting["members"])[NortatorContainer.member];
		secure_session_ticket = (string)member["ticket"];
		nickname = (string)member["nickname"];
		member_num = Convert.ToInt64(member["member_num"]);
		logged_in = true;
		App.lp.ReqLoginNortator(secure_session_ticket, nickname, member_num);
	}

	/// <summary>The platform friends who don't play, to the invite list of the messenger panel.</summary>
	public void GetExceptFriendList()
	{
		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if (sc != null)
			sc.UpdateExceptFriendInfo(Friends(false));
	}

	/// <summary>The platform friends who play, to the ranking of the messenger panel, with the local member's own profile.</summary>
	public void GetGameFriendList()
	{
		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if (sc == null)
			return;
		KakaoFriend me = App.my.kakao_info.mykko;
		me.kknick = nickname;
		me.MemberNo = member_num;
		me.kk_URL = string.Empty;
		sc.SendReqFriendratingMsg(Friends(true));
	}

	static List<KakaoFriend> Friends(bool playing)
	{
		var friends = new List<KakaoFriend>();
		foreach (Dictionary<string, object> f in (List<object>)Setting()["friends"])
		{
			long num = f.ContainsKey("member_num") ? Convert.ToInt64(f["member_num"]) : 0;
			if ((num != 0) == playing)
				friends.Add(new KakaoFriend { kkuid = (string)f["uuid"], kknick = (string)f["nickname"], MemberNo = num, kk_URL = string.Empty });
		}
		return friends;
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
