/*
 * Maps each tournament tier to its icon through an inspector-filled array. A lookup returns the
 * first matching entry's sprite, or logs a warning and returns null when the tier has no entry.
 */
using EatMe.GameData;
using System.Linq;
using UnityEngine;

namespace EatMe.Tournament
{
    [System.Serializable]
    public class TournamentTierIcon
    {
        public TournamentTier tierType;
        public Sprite tierIcon;
    }

    public class TournamentTierResources : MonoBehaviour
    {
        public TournamentTierIcon[] tierIcons;

        public Sprite GetTierIconSprite(TournamentTier tierType)
        {
            var tier = tierIcons.FirstOrDefault(t => t.tierType == tierType);

            if (tier != null)
                return tier.tierIcon;

            Debug.LogWarningFormat("==== GetTierIconSprite TournamentTier {0} not found ! returning null ! ====", tierType);
            return null;
        }
    }
}
