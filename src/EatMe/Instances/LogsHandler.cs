using BranoVex.Util;

namespace EatMe.Instances
{
    public class LogsHandler : Singleton<LogsHandler>
    {
    }
}
