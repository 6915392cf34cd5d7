/*
 * Reads an integer header using int.TryParse on the decoded text. Non-numeric or out-of-range text
 * gives null instead of throwing.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class MessageCount : NullableHeaderValue<int>
    {
        public MessageCount(string header) : base(header) { }
        protected override int? Parse(string value)
        {
            int count;
            if (int.TryParse(HeaderCoding.Decode(value), out count))
                return count;
            return null;
        }
    }
}
