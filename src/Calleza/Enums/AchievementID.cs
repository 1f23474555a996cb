namespace Calleza.Enums
{
	// The achievements of AchievementService.AchievementConfig, one row each in Resources/AchievementData.
	public enum AchievementID
	{
		FishSize500,
		FishSize1500,
		FishSize4000,
		SplitCount2,
		SplitCount6,
		LayEgg1,
		LayEgg100,
		LayEgg1000,
		EatFish1,
		EatFish100,
		EatFish1000,
		LBoardTop5FirstTime,
		LBoardTopPos10Time,
		LBoardTop2Cont5Time,
		GamePlay10,
		GamePlay100,
		GamePlay1000,
		BombTrap5,
		BombTrap100,
		EatEgg10,
		EatEgg1000,
		CollectCoin100,
		CollectCoin3000,
		CollectCoin10000,
		CollectFish8,
		CollectFish15
	}
}
