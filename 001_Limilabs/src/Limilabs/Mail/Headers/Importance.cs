/*
 * Reads the Importance header by decoding the raw value with HeaderCoding and wrapping the text in
 * a MimeImportance.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Importance : ValueHeader<MimeImportance>
    {
        public Importance() : base("Importance") { }

        protected override MimeImportance Parse(string value)
        {
            return new MimeImportance(HeaderCoding.Decode(value));
        }
    }
}
