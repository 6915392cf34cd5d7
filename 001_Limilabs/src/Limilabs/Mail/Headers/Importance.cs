using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Importance : HeaderValue<MimeImportance>
    {
        public Importance() : base("Importance") { }

        protected override MimeImportance Parse(string value)
        {
            return new MimeImportance(new EncodedWordDecoder().Decode(value));
        }
    }
}
