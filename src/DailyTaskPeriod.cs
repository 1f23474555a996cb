// Quests have no period; daily and weekly tasks reset on their period.
public enum DailyTaskPeriod
{
    NONE,
    DAILY,
    WEEKLY
}
