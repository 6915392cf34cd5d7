/*
 * Reads the Sensitivity header by decoding the raw value with HeaderCoding and wrapping the text
 * in a MimeSensitivity.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Sensitivity : ValueHeader<MimeSensitivity>
    {
        public Sensitivity() : base("Sensitivity") { }

        protected override MimeSensitivity Parse(string value)
        {
            return new MimeSensitivity(HeaderCoding.Decode(value));
        }
    }
}
