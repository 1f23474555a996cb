public enum AnnouncmentType
{
    BLACK_TRANSPARENT,
    COIN,
    FISH_COUNT,
    KILL_COUNT,
    LEADERBOARD,
    RANK_UP
}
