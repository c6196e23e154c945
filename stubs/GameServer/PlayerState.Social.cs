// Stand-in for the game's server, written for this project: the player's platform friends, hearts and
// invites (the Kakao and Facebook panels), with their cooldown rules.
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		public const int HEART_COOL_SEC = 3600;			// between two hearts to the same player
		public const int HEARTS_A_DAY = 30;				// hearts sent a server-local day (the client's Def.MAX_FRIEND_CNT)
		public const int INVITE_COOL_SEC = 43200;		// between two Facebook invites
		public const int KAKAO_INVITE_COOL_DAYS = 30;	// between two invites to the same messenger friend

		/// <summary>Member numbers of the platform (Facebook) friends who play.</summary>
		public List<long> sns_friends = new List<long>();
		/// <summary>The client's flag_heart: 1 takes hearts from friends, 0 refuses them.</summary>
		public int flag_heart = 1;
		/// <summary>Unix time of the last heart sent, by the user uid it went to.</summary>
		public Dictionary<string, long> hearts = new Dictionary<string, long>();
		/// <summary>Hearts sent on heart_day (server-local "yyyy-MM-dd").</summary>
		public int heart_cnt = 0;
		public string heart_day = "";
		/// <summary>Invites sent in all, and the unix time of the last one.</summary>
		public int invite_cnt = 0;
		public long invite_time = 0;
		/// <summary>Messenger friends invited or passed over (their uuid → unix time).</summary>
		public Dictionary<string, long> kakao_invites = new Dictionary<string, long>();

		/// <summary>Unix time of the last heart to useruid (0: none).</summary>
		public long HeartTime(string useruid)
		{
			long time;
			return hearts.TryGetValue(useruid, out time) ? time : 0;
		}

		/// <summary>A heart to useruid waits until HEART_COOL_SEC have passed since the last one.</summary>
		public bool HeartCooling(string useruid, long now)
		{
			long time = HeartTime(useruid);
			return time != 0 && now - time <= HEART_COOL_SEC;
		}

		/// <summary>Hearts sent on the server-local day `day` (the count starts again each day).</summary>
		public int HeartsSent(string day)
		{
			return heart_day == day ? heart_cnt : 0;
		}

		public void SendHeart(string useruid, long now, string day)
		{
			heart_cnt = HeartsSent(day) + 1;
			heart_day = day;
			hearts[useruid] = now;
		}

		public bool InviteCooling(long now)
		{
			return invite_time != 0 && now - invite_time <= INVITE_COOL_SEC;
		}

		/// <summary>A messenger friend is asked again only after more than KAKAO_INVITE_COOL_DAYS whole days.</summary>
		public bool KakaoInviteCooling(string uuid, long now)
		{
			long time;
			return kakao_invites.TryGetValue(uuid, out time) && (now - time) / 86400 <= KAKAO_INVITE_COOL_DAYS;
		}
	}
}
