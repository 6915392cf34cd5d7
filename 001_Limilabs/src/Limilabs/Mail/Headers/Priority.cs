using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Priority : HeaderValue<MimePriority>
    {
        public Priority() : base("Priority") {}

        protected override MimePriority Parse(string value)
        {
            return new MimePriority(new EncodedWordDecoder().Decode(value));
        }
    }
}
