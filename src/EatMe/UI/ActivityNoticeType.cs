namespace EatMe.UI
{
    // Kill notices come first: ActivityNoticeController picks them by count among the types up to 7.
    public enum ActivityNoticeType
    {
        SCHOOL_KILLA = 0,
        CHA_CHING = 8,
        COIN_GLORY = 9,
        KING_OF_COINS = 10,
        RANK_UP = 11
    }
}
