namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using Limilabs.Mail.Headers;

    /// <summary>
    /// Hashes a message body as DKIM does (RFC 6376 3.4.3, 3.4.4, 3.7): canonicalized, with CRLF
    /// line ends, UTF-8 encoded, cut to the l= length when one is given.
    /// </summary>
    internal class DkimBodyParser
    {
        private static readonly Regex Spaces = new Regex("[ \t]+");
        private readonly string _body;
        private readonly int? _length;

        public DkimBodyParser(string body, int? length)
        {
            _body = body ?? string.Empty;
            _length = length;
        }

        /// <summary>
        /// The body hash, or null when the algorithm or canonicalization is missing or unusable.
        /// </summary>
        public byte[] Hash(DKIMHashAlgorithm algorithm, CanonicalizationType canonicalization)
        {
            if (algorithm == null || canonicalization == null)
                return null;
            byte[] data = Encoding.UTF8.GetBytes(Canonicalize(canonicalization));
            int count = _length == null ? data.Length : Math.Max(0, Math.Min(_length.Value, data.Length));
            using (HashAlgorithm hash = algorithm.CreateHash())
                return hash == null ? null : hash.ComputeHash(data, 0, count);
        }

        /// <summary>
        /// Simple keeps the lines and ends the body with exactly one CRLF (an empty body is one CRLF).
        /// Relaxed also drops trailing spaces and reduces inner runs of spaces and tabs to one space;
        /// an empty body stays empty. Nowsp drops all spaces and tabs.
        /// </summary>
        internal string Canonicalize(CanonicalizationType canonicalization)
        {
            List<string> lines = LineReader.ReadLines(_body);
            bool simple = canonicalization == CanonicalizationType.Simple;
            if (!simple)
            {
                string replacement = canonicalization == CanonicalizationType.Nowsp ? string.Empty : " ";
                lines = lines.ConvertAll(x => Spaces.Replace(x, replacement).TrimEnd(' '));
            }
            int count = lines.Count;
            while (count > 0 && lines[count - 1].Length == 0)
                count--;
            if (count == 0)
                return simple ? "\r\n" : string.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++)
                sb.Append(lines[i]).Append("\r\n");
            return sb.ToString();
        }
    }
}
