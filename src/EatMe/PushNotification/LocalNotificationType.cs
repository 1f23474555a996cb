namespace EatMe.PushNotification
{
    // The names are the language keys of the notification texts.
    public enum LocalNotificationType
    {
        UNLOCKED_NORMAL_FISH_BOWL,
        UNLOCKED_RARE_FISH_BOWL,
        UNLOCKED_EPIC_FISH_BOWL,
        UNLOCKED_FISH_EVO,
        FORGOT_TO_UNLOCK_BOWL,
        FORGOT_TO_UNLOCK_FISH_EVO
    }
}
