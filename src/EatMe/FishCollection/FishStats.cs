/*
 * Holds one fish's battle statistics and turns them into localized label/value rows for display.
 * The setters are private, so values change only through UpdateStats, which copies them from a
 * server stats packet. GetFishStatisticsItems then reads the current values and builds one row per
 * listed stat. Each row's label is looked up in the localization table by a key built from the
 * stat name.
 */
using Calleza.Packets;
using SmartLocalization;

namespace EatMe.FishCollection
{
	public class FishStats
	{
		/// <summary>
		/// Key template in which {0} is replaced by a stat name, so "Deaths" yields
		/// FishStatsName_Deaths.
		/// </summary>
		private const string FISH_STATISTIC_NAME_KEY = "FishStatsName_{0}";
		public int TotalBattles			{ get; private set; }
		public int Deaths				{ get; private set; }
		public int TopOnePlacings		{ get; private set; }
		public int TopThreePlacings		{ get; private set; }
		public int FishEaten			{ get; private set; }
		public int LargestSize			{ get; private set; }
		public sbyte HighestEvo			{ get; private set; }
		public sbyte HighestKillStreak	{ get; private set; }
		public int Trophies				{ get; private set; }

		/// <summary>
		/// Updates the stats. Do not use field updates outside this class.
		/// </summary>
		/// <param name="fishStatsUpdate">Fish stats update.</param>
		public void UpdateStats(SM_FISH_INFO_STATS_UPDATE fishStatsUpdate)
		{
			// Every stored value is overwritten rather than added to, so the packet has to carry
			// complete totals, not increments.
			this.TotalBattles     = fishStatsUpdate.totalBattles;
			this.Deaths           = fishStatsUpdate.deaths;
			this.TopOnePlacings   = fishStatsUpdate.topOnePlacings;
			this.TopThreePlacings = fishStatsUpdate.topThreePlacings;
			this.FishEaten        = fishStatsUpdate.fishEaten;
			this.LargestSize      = fishStatsUpdate.largestSize;
			this.HighestEvo       = fishStatsUpdate.highestEvo;
			this.HighestKillStreak = fishStatsUpdate.highestKillStreak;
			this.Trophies         = fishStatsUpdate.trophies;
		}

		public FishStatisticsItem[] GetFishStatisticsItems()
		{
			// A new array is built on each call, so labels follow the current language and values
			// the latest update. Eight rows come out, in the order listed here.
			return new FishStatisticsItem[]
			{
				new FishStatisticsItem{Name = GetFishStatsName("TotalBattles"), Statistics = TotalBattles.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("Deaths"), Statistics = Deaths.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("TopOnePlacings"), Statistics = TopOnePlacings.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("FishEaten"), Statistics = FishEaten.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("LargestSize"), Statistics = LargestSize.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("HighestEvo"), Statistics = HighestEvo.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("HighestKillStreak"), Statistics = HighestKillStreak.ToString()},
				new FishStatisticsItem{Name = GetFishStatsName("Trophies"), Statistics = Trophies.ToString()}
			};
		}

		private string GetFishStatsName(string name)
		{
			// Resolves the composed key through the LanguageManager singleton, in its active
			// language.
			return LanguageManager.Instance.GetTextValue(string.Format(FISH_STATISTIC_NAME_KEY, name));
		}
	}
}
