using System.Linq;
using Calleza.Packets;
using EatMe.Scripts.Util;

namespace EatMe
{
    // One line of the match result: the server's entry plus, for the own fish, the exp gained and, after a tournament
    // match, the tournament points and the rank change.
    public class PlayerResultStats
    {
        public readonly DeathMatchEndEntry result;
        private readonly sbyte levelBeforeMatch;
        private float[] expData = new float[0];

        public bool HasRankUpInfo { get; private set; }
        public int TournamentPoints { get; private set; }
        public int RankDiff { get; private set; }

        public PlayerResultStats(int position, DeathMatchEndEntry result, sbyte levelBeforeMatch, int expBeforeMatch)
        {
            this.result = result;
            this.levelBeforeMatch = levelBeforeMatch;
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
            get { return expData.Sum(); }
        }

        public bool IsLeveledUp
        {
            get { return levelBeforeMatch > 0 && result.fishLvl > levelBeforeMatch; }
        }

        public void InitExpData(float[] expData)
        {
            this.expData = expData;
        }

        public void UpdateRankUpInfo(int points, int rankDiff)
        {
            HasRankUpInfo = true;
            TournamentPoints = points;
            RankDiff = rankDiff;
        }
    }
}
