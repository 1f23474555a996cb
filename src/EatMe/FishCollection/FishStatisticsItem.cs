/*
 * Pairs a localized statistic label with its value already turned into text.
 */
namespace EatMe.FishCollection
{
	public class FishStatisticsItem
	{
		public string Name;
		public string Statistics;
	}
}
