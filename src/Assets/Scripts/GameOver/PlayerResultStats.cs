using System.Linq;
using Calleza.Packets;
using EatMe.Scripts.Util;

namespace EatMe
{
	// One line of the match result: the server's entry plus, for the own fish, the exp and rank changes.
	public class PlayerResultStats
	{
		public readonly int position;
		public readonly DeathMatchEndEntry result;
		public readonly sbyte levelBeforeMatch;
		public readonly int expBeforeMatch;

		public float[] ExpData { get; private set; }
		public int TournamentPoints { get; private set; }
		public int RankDiff { get; private set; }

		public PlayerResultStats(int position, DeathMatchEndEntry result, sbyte levelBeforeMatch, int expBeforeMatch)
		{
			this.position = position;
			this.result = result;
			this.levelBeforeMatch = levelBeforeMatch;
			this.expBeforeMatch = expBeforeMatch;
			ExpData = new float[0];
		}

		public string Name
		{
			get { return result.displayName; }
		}

		public virtual bool IsMyPlayer
		{
			get { return result.ownerId == MonoSingleton<WorldService>.Instance.PlayerId; }
		}

		public float TotalExpGained
		{
			get { return ExpData.Sum(); }
		}

		public bool IsLeveledUp
		{
			get { return levelBeforeMatch > 0 && result.fishLvl > levelBeforeMatch; }
		}

		public void InitExpData(float[] expData)
		{
			ExpData = expData;
		}

		public void UpdateRankUpInfo(int points, int rankDiff)
		{
			TournamentPoints = points;
			RankDiff = rankDiff;
		}
	}
}
