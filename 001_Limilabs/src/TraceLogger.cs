/*
 * Writes each Info message as an Information event on one static TraceSource named Limilabs,
 * prefixed with the thread's hash code and the local time. The TRACE symbol keeps the conditional
 * TraceEvent call compiled in. Construction passes CopyTraceListeners to __0__0__0_._0, and
 * Enabled toggles the source switch between Verbose and Off.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Security;
using System.Threading;

[___0__(281)]
internal class TraceLogger : __0_000_0_
{
	public static bool Enabled
	{
        [SecuritySafeCritical]
        get
		{
			// Any level other than Off, such as Warning, reads as enabled.
			return TraceLogger.Source.Switch.Level != SourceLevels.Off;
		}
        [SecuritySafeCritical]
        set
		{
			TraceLogger.Source.Switch.Level = (value ? SourceLevels.Verbose : SourceLevels.Off);
		}
	}

  	public TraceLogger()
	{
		__0__0__0_._0(new Action(this.CopyTraceListeners));
	}

  	private void CopyTraceListeners()
	{
		foreach (object obj in Trace.Listeners)
		{
			TraceListener traceListener = obj as TraceListener;
			// Listeners are matched by name, so a name already on the shared source isn't added
			// again by a later instance.
			if (traceListener != null && !this.ContainsListener(TraceLogger.Source.Listeners, traceListener.Name))
			{
				TraceLogger.Source.Listeners.Add(traceListener);
			}
		}
	}

  	private bool ContainsListener(TraceListenerCollection listeners, string name)
	{
        foreach (object obj in listeners)
		{
			TraceListener traceListener = obj as TraceListener;
			if (traceListener != null && traceListener.Name == name)
			{
				return true;
			}
		}
		return false;
	}

  	public void Info(string _0)
	{
        int hashCode = Thread.CurrentThread.GetHashCode();
        DateTime now = DateTime.Now;
		TraceLogger.Source.TraceEvent(TraceEventType.Information, 0, "Inno.{0} {1} {2}", new object[]
		{
			hashCode,
			now,
			_0
		});
	}

  	private static readonly TraceSource Source = new TraceSource("Limilabs");
}
