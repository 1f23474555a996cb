using BranoVex.Util;

public class LogsHandler : Singleton<LogsHandler>
{
}
