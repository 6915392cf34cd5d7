using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Original-Message-ID of a disposition report: the identifier without its angle brackets.
    /// </summary>
    [Serializable]
    internal class OriginalMessageIdHeader : ContentIdCollection
    {
        public OriginalMessageIdHeader(string header) : base(header)
        {
        }

        public string MessageId
        {
            get { return Value; }
        }
    }
}
