using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Finds the capabilities a reply reports, in a "* CAPABILITY ..." line or a "[CAPABILITY ...]"
    /// code of its final line, and hands them to the client's capability list.
    /// </summary>
    internal class CapabilityResponseHandler
    {
        private const string Keyword = "CAPABILITY ";
        private readonly ImapResponse _response;

        public CapabilityResponseHandler(ImapResponse response)
        {
            _response = response;
        }

        public void Apply(CapabilityList capabilities)
        {
            string reported = null;
            foreach (string line in _response.Lines)
            {
                if (line.StartsWith("* " + Keyword, StringComparison.OrdinalIgnoreCase))
                    reported = line.Substring(2 + Keyword.Length);
            }

            string message = _response.Message ?? string.Empty;
            if (reported == null && message.StartsWith("[" + Keyword, StringComparison.OrdinalIgnoreCase))
            {
                int end = message.IndexOf(']');
                if (end > 0)
                    reported = message.Substring(1 + Keyword.Length, end - 1 - Keyword.Length);
            }

            if (reported != null)
            {
                capabilities.Set(reported.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), capabilities.ServerName);
                capabilities.ReportedIn = _response.Tag;
            }
        }
    }
}
