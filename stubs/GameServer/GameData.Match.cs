// Stand-in for the game's auth and master server: the settings of its plain match (world, timing, the big and the
// smaller eater, coins and sea weeds, prices, rewards and the fish's experience). MatchSeconds and the others are fields
// so a test or a run can make a match shorter.
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		public static int MatchSeconds = 90;         // from the start to SM_DEATH_MATCH_END
		public static int TournamentMatchSeconds = 150; // outlasts the client's two-minute tournament board, so its results ask anew (the rank change)
		public static int FrameMs = 100;             // one world frame
		public static int WorldSize = 60;            // the world spans -30..30 in x and y
		public static int FoodCount = 200;           // food pieces in the world at any time
		public static int StartFood = 10;            // a new eater's food
		public static float Speed = 8f;              // world units a second
		public static int BigEaterFood = 300;        // the larger eater that waits at BigEaterX, BigEaterY
		public static float BigEaterX = 18f, BigEaterY = 0f;
		public static long SmallEaterOwner = 14;     // the smaller eater: the boards' other player of this id (Sardine)
		public static int SmallEaterFood = 5;        // eaten on touch by a fish RequiredSizeDifferenceToEatEater its size
		public static float SmallEaterX = -6f, SmallEaterY = -6f;
		public static (float X, float Y)[] CoinPlaces = { (0f, 6f), (0f, 9f), (6f, 6f) }; // eaten on touch
		public static int CoinValue = 5;             // coins each into the match's coins
		public static float CoinRadius = 0.5f;
		public static (float X, float Y)[] SeaWeedPlaces = { (-10f, 10f), (10f, -10f) }; // a touch traps the eater, then it goes
		public static int SeaWeedTrapMs = 2000;      // how long a sea weed holds the eater
		public static int ContinueCostCoins = 50;    // respawn now
		public static int MergeSeconds = 8;          // split eaters join again after this
		public static int SplitCooldownMs = 2000, MaxSplits = 4;
		public static int LeaderboardEveryFrames = 10;
		public static short MatchBowl = 2;           // the reward bowl's template (uncommon)
		public static int TrophiesPerMatch = 5, TrophiesPerPlayerBeaten = 10;
		public static int ExpPerEvolution = 20, ExpPerFood = 2, ExpPerKill = 50; // the played fish's experience

		public static WorldData World()
		{
			return new WorldData
			{
				WorldWidthAndHeight = WorldSize, FramesDelay = 2, FramesExtrapolation = 2, FrameDuration = FrameMs,
				RequiredSizeDifferenceToEatEater = 1.1f, DefaultFoodRadius = 0.3f, DefaultSeeWeedRadius = 1f, DefaultFishEggRadius = 0.5f,
				SeaWeedAffectingRadius = 2f, SeaWeedDangerDistance = 5, SplitFoodRequired = 10, BigFishDangerDistance = 8, BigFishDangerScale = 2
			};
		}

		public static SettingsData MatchSettings()
		{
			return new SettingsData
			{
				DefaultCamSize = 10f, CamConstant1 = 1f, CamConstant2 = 0.5f, CamConstant3 = 1f,
				ScaleConstant1 = 1f, ScaleConstant2 = 4f, ScaleConstant3 = 0.5f, ScaleConstant4 = 60f,
				GameOverTimeSeconds = 3, GodModeTimeSeconds = 2,
				SplistCamMult1 = 1f, SplistCamMult2 = 1.1f, SplistCamMult3 = 1.2f, SplistCamMult4 = 1.3f,
				SplistCamMult5 = 1.4f, SplistCamMult6 = 1.5f, SplistCamMult7 = 1.6f, SplistCamMult8 = 1.7f,
				SplitCooldownInMs = SplitCooldownMs, FishTurnSpeed = 360f, ClientMaxPositionOffsetMagnitude = 5, maxSplicCount = MaxSplits
			};
		}

		// An eater's radius in world units: half its scale, as the client draws it from the scale constants.
		public static float Radius(int food)
		{
			SettingsData s = MatchSettings();
			return 0.5f * (float)(s.ScaleConstant1 + s.ScaleConstant2 * (1 - System.Math.Pow(s.ScaleConstant3, food / s.ScaleConstant4)));
		}
	}
}
