// Stand-in for the game's server, written for this project: what the friend list shows of a player
// and the trades between two players.
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Unix time of the other player's last login, as its file says.</summary>
		public long login_time = 0;
		/// <summary>What this (other) player offers back at once on a trade offered to it, e.g. {"coin": 800}; none: the trade waits.</summary>
		public Dictionary<string, int> trade_answer = new Dictionary<string, int>();
		public string trade_answer_msg = "";

		/// <summary>A trade: sides[0] offered it, sides[1] was asked; token is the useruid whose turn it is.</summary>
		public class Trade
		{
			public int uid;
			public TradeSide[] sides = { new TradeSide(), new TradeSide() };
			public string token = "";
		}

		public class TradeSide
		{
			public string useruid = "";
			/// <summary>"card" (qty is the carduid), "coin", or "" before this side has offered anything.</summary>
			public string type = "";
			public int qty;
			public string msg = "";
		}
	}
}
