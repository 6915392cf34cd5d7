/*
 * Reads the Priority header by decoding the raw value with HeaderCoding and wrapping it in a
 * MimePriority.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Priority : ValueHeader<MimePriority>
    {
        public Priority() : base("Priority") {}

        protected override MimePriority Parse(string value)
        {
            return new MimePriority(HeaderCoding.Decode(value));
        }
    }
}
