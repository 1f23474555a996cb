namespace EatMe.Tutorial {
    // Steps of the first-run tutorial in play order; skippable from SPLIT to TIMER. DISABLED marks controllers left out of the run.
    public enum TutorialState {
        DISABLED = -1,
        EAT_FOOD = 0,
        CHOOSE_CONTROL = EAT_FOOD,
        SPLIT,
        REGROUP,
        POO,
        TIMER,
        LEADERBOARD,
        FAKE_GAME,
        REWARD,
        COMPLETED
    }
}
