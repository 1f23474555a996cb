// Stand-in for the game's auth and master server: the tutorial's data.
namespace LocalServer
{
	public static partial class GameData
	{
		// The bowl template of rarity TUTORIAL (BowlTemplates) that the finished tutorial gives.
		public const short TutorialBowl = 8;
	}
}
