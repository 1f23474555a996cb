/*
 * Converts a fish bowl rarity into the local notification type announcing that bowl's unlock.
 * COMMON, RARE and EPIC have their own types, and any other rarity logs a warning and falls back
 * to the normal-bowl notification.
 */
using EatMe.PushNotification;
using BranoVex.Util;
using Calleza.Enums;

namespace EatMe.Util
{
    public static class FishBowlUtil
    {
        public static LocalNotificationType RarityTypeToLocalToficationType(this FishBowlRarity rarity)
        {
            switch (rarity)
            {
                case FishBowlRarity.COMMON:
                    return LocalNotificationType.UNLOCKED_NORMAL_FISH_BOWL;
                case FishBowlRarity.EPIC:
                    return LocalNotificationType.UNLOCKED_EPIC_FISH_BOWL;
                case FishBowlRarity.RARE:
                    return LocalNotificationType.UNLOCKED_RARE_FISH_BOWL;
                default:
                    Debug.LogWarning(rarity + " not mapped to LocalNotificationType!");
                    return LocalNotificationType.UNLOCKED_NORMAL_FISH_BOWL;
            }
        }
    }
}
