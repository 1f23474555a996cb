namespace Toolbox.Util {
    public class Debug : BranoVex.Util.Debug {
        public enum Tag {
            NONE
        }

        public static void Log(object message, Tag tag) {
            Log(message);
        }
    }
}
