using System.Diagnostics;
using Limilabs.Client;

namespace Limilabs.Mail.Logging
{
    /// <summary>
    /// Ends the trace of one whole server reply: when logging is on, what was traced so far is
    /// written out (the lines themselves are logged as they are read).
    /// </summary>
    internal static class FullDataTraceWriter
    {
        public static void Write()
        {
            if (Log.Enabled)
                Trace.Flush();
        }
    }
}
