/*
 * Sends Info messages to log4net through reflection. TryInitialize loads the log4net assembly,
 * gets a logger named Mail.dll from LogManager.GetLogger(string) and caches ILog.Info(object),
 * which Info then invokes. Info needs a successful TryInitialize first.
 */
using System;
using System.Reflection;

[___0__(235)]
internal class Log4NetLogger : __0_000_0_
{
  	private const string Log4NetAssemblyName = "log4net";

  	private const string LoggerName = "Mail.dll";

  	private object _logger;

  	private MethodInfo _infoMethod;

  	public bool TryInitialize()
	{
		bool result;
		try
		{
            Assembly assembly = Assembly.Load("log4net");
			if (assembly == null)
			{
				result = false;
			}
			else
			{
                Type type = assembly.GetType("log4net.LogManager");
                Type type2 = assembly.GetType("log4net.ILog");
                if (!(type == null) && type2 != null)
				{
					this._logger = type.GetMethod("GetLogger", new Type[]
					{
						typeof(string)
					}).Invoke(null, new object[]
					{
						"Mail.dll"
					});
					this._infoMethod = type2.GetMethod("Info", new Type[]
					{
						typeof(object)
					});
					result = true;
				}
				else
				{
					result = false;
				}
			}
		}
		catch
		{
			result = false;
		}
		return result;
	}

  	public void Info(string _0)
	{
		this._infoMethod.Invoke(this._logger, new object[]{_0});
	}
}
