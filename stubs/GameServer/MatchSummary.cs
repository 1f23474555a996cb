// Stand-in for the game's auth and master server: what a finished match hands to the jobs that count it (tasks,
// tournament points, offline rewards), through MasterSession's AfterMatch* hooks.
namespace LocalServer
{
	public class MatchSummary
	{
		public bool Tournament;
		public int FoodEaten;
		public int Kills;
		public int Rank;
		public int Points;
		public int Trophies;
	}
}
