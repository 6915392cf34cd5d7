/*
 * Keeps only the text after the first semicolon of the header, decoded by HeaderWordCodec. It
 * renders that text back behind a leading ';', so anything before the semicolon is not kept.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class DeliveryDate : HeaderValue<string>
    {
        public DeliveryDate(string header) : base(header) { }

        protected override String Parse(string value)
        {
            return ParseValue(value);
        }
        private static String ParseValue(String value)
        {
            if (value == null)
                return null;

            // Splits at the first ';' only. For example, "a; b; c" yields "b; c", and with no
            // semicolon the whole trimmed value is used.
            string[] fields = value.Split(';', 2);
            if (fields.Length == 2)
                return ParseString(fields[1].Trim());
            else
                return ParseString(fields[0].Trim());
        }

        private static string ParseString(string word)
        {
            return HeaderWordCodec.Parse(word);
        }

        protected override string Render()
        {
            // UTF8 mode writes the text without word encoding.
            if(RenderMode == HeaderRenderMode.UTF8)
            {
                return ";" + Value;
            }

            return ";" + HeaderWordCodec.Render(Value);
        }
    }
}
