/*
 * Plain data for one fish skin: type, skin id, cost (-1 until set), ownership and display text.
 */
using EatMe.Character;

namespace EatMe.FishCollection
{
	public class FishSkinInfo
	{
		public FishType fishType;
		public sbyte skinId;
		public int Cost = -1;
		public bool Owned;

		public string Name;
		public string Desc;
	}
}
