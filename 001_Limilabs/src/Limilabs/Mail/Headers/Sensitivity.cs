using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Sensitivity : HeaderValue<MimeSensitivity>
    {
        public Sensitivity() : base("Sensitivity") { }

        protected override MimeSensitivity Parse(string value)
        {
            return new MimeSensitivity(new EncodedWordDecoder().Decode(value));
        }
    }
}
