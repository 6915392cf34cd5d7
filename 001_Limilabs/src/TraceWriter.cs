/*
 * Writes one informational trace event with the calling thread's hash code, the local time and the
 * message; the TRACE define keeps trace calls marked as conditional on TRACE compiled in.
 */
#define TRACE

internal sealed class TraceWriter : TraceBase {
    public void LogMessage(string message) {
        int threadId = System.Threading.Thread.CurrentThread.GetHashCode();
        System.DateTime now = System.DateTime.Now;
        era.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, ResourceStrings.ewe(-458150007), new object[]{threadId, now, message});
    }
}
