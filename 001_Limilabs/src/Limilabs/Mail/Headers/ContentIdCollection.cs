using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// An identifier header such as Content-ID or Message-ID: the value is held without its angle
    /// brackets and written inside them.
    /// </summary>
    [Serializable]
    internal class ContentIdCollection : StringHeaderCollection
    {
        public ContentIdCollection(string header) : base(header)
        {
        }

        protected override string Parse(string value)
        {
            return value.Trim().TrimStart('<').TrimEnd('>');
        }

        protected override string Render()
        {
            return "<" + Value + ">";
        }
    }
}
