using System;
using System.Diagnostics;

/// <summary>
/// Contains logging functionality.
/// </summary>
internal sealed class TraceLogger : TraceWriterBase
{
	/// <summary>
	/// Logs information.
	/// </summary>
	/// <param name="message">Information that will be logged.</param>
	public void WriteTrace(string message)
	{
		// The current thread's hash code serves as the thread tag, so entries from concurrent
		// threads can be told apart.
		int tid = System.Threading.Thread.CurrentThread.GetHashCode();
		DateTime now = System.DateTime.Now;

		// The format text comes from StringLookup, and the thread tag, local time and message are
		// passed to it as arguments.
		trc.TraceEvent(TraceEventType.Information, 0, StringLookup.Get(-616789986), tid, now, message);
	}
}
