// Stand-in for the game's server, written for this project: the player's state that devil work keeps between two requests.
namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The card a luck potion was used on (0 = none): its next skill swap may name the slot replaced.</summary>
		public int luck_card = 0;
		/// <summary>The skill swap prepared by QpreSkillswap: [base carduid, slot 0..2, offer carduid, skill id]; null = none.</summary>
		public int[] skill_swap;
	}
}
