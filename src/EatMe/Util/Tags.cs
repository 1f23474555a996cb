/*
 * Gathers shared tag name strings in one static class. They are static fields rather than const,
 * so an assignment anywhere changes the value for every reader.
 */
namespace EatMe.Util
{
    public static class Tags
    {
        public static string MyPlayerLeaderboardRecord = "MyLeaderboardRecord";
        public static string LeaderboardRecord = "LeaderboardRecord";
        public static string Food = "Food";
        public static string Player = "Player";
        public static string MainCanvas = "Canvas";
        public static string Joystick = "Joystick";
    }
}
