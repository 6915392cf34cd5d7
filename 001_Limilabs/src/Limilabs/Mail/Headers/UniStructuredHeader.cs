using System;
using System.Text;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// A header of free text (RFC 5322 "unstructured"): encoded words are decoded when it is read,
    /// and non-ASCII text is written as encoded words unless the render mode is UTF8.
    /// </summary>
    [Serializable]
    internal class UniStructuredHeader : ValueHeader<string>
    {
        public UniStructuredHeader(string header) : base(header)
        {
        }

        protected override string Parse(string value)
        {
            return HeaderCoding.Decode(value);
        }

        protected override string Render()
        {
            if (RenderMode == HeaderRenderMode.UTF8)
                return Value;
            return HeaderCoding.Encode(Value, Encoding.UTF8);
        }
    }
}
