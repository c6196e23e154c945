// Stand-in for the game's server, written for this project: the player's state that the gift box needs.
namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The card box's size: maxcardnum's default and bought places, and its places a level above the first.</summary>
		public int MaxCards()
		{
			return maxcardnum[0] + maxcardnum[2] + maxcardnum[1] * (System.Math.Max(level, 1) - 1);
		}
	}
}
