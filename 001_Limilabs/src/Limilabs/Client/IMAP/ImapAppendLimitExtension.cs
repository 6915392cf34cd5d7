/*
 * Holds the number sent with the APPENDLIMIT capability, or null when ParseValue cannot read one.
 */
using System;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// https://datatracker.ietf.org/doc/html/rfc7889
    /// </summary>
    [Serializable]
    public class ImapAppendLimitExtension : ImapExtension
    {
        private long? _value;

        public long? Value
        {
            get => _value;
            set => _value = value;
        }

        internal ImapAppendLimitExtension()
            : base(ImapExtension.APPENDLIMIT)
        {
        }

        internal override void ParseValue(string extensions)
        {
            var result = 0L;
            // Null, empty or non-numeric text, or a number beyond the long range, sets Value to
            // null instead of throwing; "35651584" gives 35651584 and "abc" gives null.
            Value = long.TryParse(extensions, out result) ? result : null;
        }
    }
}
