namespace Limilabs.Mail.DKIM
{
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using Limilabs.Mail.Headers;

    /// <summary>
    /// Builds the header data that a DKIM signature covers (RFC 6376 3.7, 5.4.2): the fields named
    /// in h= of the first DKIM-Signature, each name taken from the bottom up, canonicalized, then
    /// that DKIM-Signature itself with an empty b= and no final CRLF.
    /// </summary>
    internal class DkimMimeParser
    {
        private const string SignatureHeader = "DKIM-Signature";
        private static readonly Regex SignatureValue = new Regex(@"(^|;)(\s*b\s*=)[^;]*");
        private static readonly Regex Spaces = new Regex("[ \t]+");
        private readonly HeaderCollection _headers;

        public DkimMimeParser(HeaderCollection headers)
        {
            _headers = headers;
        }

        public string CreateHeaders(CanonicalizationType canonicalization)
        {
            HeaderField signature = _headers.Find(SignatureHeader);
            if (signature == null)
                throw new MailException("The message has no " + SignatureHeader + " header.");

            var sb = new StringBuilder();
            var used = new Dictionary<string, int>();
            foreach (string name in new DkimSignatureParser().Parse(signature.Value).SignedHeaders)
            {
                string key = HeaderField.NormalizeKey(name);
                if (key.Length == 0)
                    continue;
                List<HeaderField> fields = _headers.FindAll(key);
                int count;
                used.TryGetValue(key, out count);
                used[key] = count + 1;
                if (count < fields.Count)
                    sb.Append(Canonicalize(fields[fields.Count - 1 - count], canonicalization));
            }

            var unsigned = new HeaderField(signature.Name, SignatureValue.Replace(signature.Value, "$1$2"));
            string last = Canonicalize(unsigned, canonicalization);
            return sb.Append(last, 0, last.Length - 2).ToString();
        }

        /// <summary>
        /// Simple is the field as written; relaxed lowercases the name, unfolds the value, reduces
        /// runs of spaces and tabs to one space and trims them around the colon and at the end;
        /// nowsp also drops all spaces and tabs.
        /// </summary>
        private static string Canonicalize(HeaderField field, CanonicalizationType canonicalization)
        {
            var sb = new StringBuilder();
            if (canonicalization == CanonicalizationType.Simple)
            {
                field.WriteTo(sb);
                return sb.ToString();
            }
            string replacement = canonicalization == CanonicalizationType.Nowsp ? string.Empty : " ";
            string value = Spaces.Replace(field.Value.Replace("\r", string.Empty).Replace("\n", string.Empty), replacement);
            return sb.Append(Spaces.Replace(field.Name, string.Empty).ToLowerInvariant()).Append(':')
                .Append(value.Trim(' ')).Append("\r\n").ToString();
        }
    }
}
