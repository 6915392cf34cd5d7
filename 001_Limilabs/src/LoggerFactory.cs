/// <summary>
/// Returns a log4net logger when it initializes, otherwise a TraceLogger.
/// </summary>
[___0__(22)]
internal static class LoggerFactory
{
  	public static __0_000_0_ Create()
	{
        Log4NetLogger log4NetLogger = new Log4NetLogger();
		if (log4NetLogger.TryInitialize())
		{
			return log4NetLogger;
		}
		return new TraceLogger();
	}
}
