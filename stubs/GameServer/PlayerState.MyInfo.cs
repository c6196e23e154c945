// Stand-in for the game's server, written for this project: the player's push setting and account state.
namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The push setting (Qsetpush) and the device's push id ("" after a sign-out).</summary>
		public bool push_on = true;
		public string push_id = "";
		/// <summary>Set by Qwithdraw: the member is no longer known.</summary>
		public bool withdrawn = false;
	}
}
