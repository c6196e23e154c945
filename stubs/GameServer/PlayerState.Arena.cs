// Stand-in for the game's server, written for this project: the player's state of the arena.
namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The type of the duel in the queue (0 fifteen minutes, 1 sixty), while arena.result_time is set.</summary>
		public int arena_duel_type = 0;
	}
}
