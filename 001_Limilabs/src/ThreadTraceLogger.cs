/*
 * Writes an information-level trace event through doj with the current thread's hash code, the
 * local time and the message.
 */
#define TRACE

internal sealed class ThreadTraceLogger : TraceHost {
    public void WriteTraceInformation(string message) {
        // The identifier is the current Thread object's hash code.
        int threadId = System.Threading.Thread.CurrentThread.GetHashCode();
        System.DateTime now = System.DateTime.Now;
        doj.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, ResourceStrings.dkq(-1074359213), new object[]{threadId, now, message});
    }
}
