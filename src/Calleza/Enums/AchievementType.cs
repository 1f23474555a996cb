namespace Calleza.Enums
{
	public enum AchievementType
	{
		FishSize,
		Split,
		LayEgg,
		EatFish,
		LeaderBoardPos,
		GamePlay,
		BombTrap,
		EatEgg,
		CoinCollect,
		FishCollect
	}
}
