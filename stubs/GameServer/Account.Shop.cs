// Stand-in for the game's auth and master server: what the shop keeps of a player: the daily items bought on each
// sales day, the rewarded videos watched today, the store orders already granted, and the items (parts) held.
using System;
using System.Collections.Generic;

namespace LocalServer
{
	public partial class Account
	{
		public readonly HashSet<string> DailyBought = new HashSet<string>();
		public DateTime DailyBoughtDay;
		public int VideosWatched;
		public DateTime VideosDay;
		public readonly HashSet<string> StoreOrders = new HashSet<string>();
		public int Purchases;

		// The daily items bought on the sales day given (none on a new day).
		public HashSet<string> DailyBoughtOn(DateTime salesDay)
		{
			if (DailyBoughtDay != salesDay)
			{
				DailyBought.Clear();
				DailyBoughtDay = salesDay;
			}
			return DailyBought;
		}

		public short AddItem(short itemId, int amount)
		{
			return Items[itemId] = (short)(ItemCount(itemId) + amount); // the parts the bowls and the fish collection count too
		}
	}
}
