/*
 * Answers a DIGEST-MD5 challenge. The constructor decodes the Base64 challenge and splits it into
 * a case-insensitive key map with ParseChallenge. Prepare then reads the realm and nonce from that
 * map, hashes them with the user, password and ClientNonce, and returns the reply Base64 encoded.
 * ClientNonce may be set before Prepare is called.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Limilabs.Client.Authentication;

namespace Limilabs.Client
{
    /// <summary>
    /// DIGEST-MD5 (RFC 2831): answers the server's challenge (realm, nonce, qop) with a response
    /// computed from the user, password, a client nonce and the digest URI "service/realm".
    /// </summary>
    internal class DigestMD5Login
    {
        private readonly string _user;
        private readonly string _password;
        private readonly string _service;
        private readonly Dictionary<string, string> _challenge;

        /// <param name="challenge">The server's challenge, Base64 encoded as it came.</param>
        public DigestMD5Login(string user, string password, string service, string challenge)
        {
            _user = user;
            _password = password;
            _service = service;
            // A challenge that isn't valid Base64 makes Convert.FromBase64String throw here, so no
            // object is made.
            _challenge = ParseChallenge(Encoding.UTF8.GetString(Convert.FromBase64String(challenge.Trim())));
        }

        /// <summary>
        /// 32 hex digits of a new GUID. Setting a fixed value makes Prepare's result repeatable.
        /// </summary>
        internal string ClientNonce { get; set; } = Guid.NewGuid().ToString("N");

        public string Prepare()
        {
            // A challenge without a realm hashes and sends an empty realm. A missing nonce becomes
            // empty text in the concatenations below.
            string realm = Get("realm") ?? string.Empty;
            string nonce = Get("nonce");
            string qop = "auth";
            string nc = "00000001";
            // For example, service "IMAP" and realm "mail.example" give "imap/mail.example". The
            // same text is hashed into ha2 and sent as digest-uri.
            string digestUri = _service.ToLowerInvariant() + "/" + realm;

            using (MD5 md5 = MD5.Create())
            {
                // A1 starts with the 16 raw bytes of MD5(user:realm:password), not their hex text,
                // so it is built as bytes, with the ":nonce:cnonce" tail after them.
                byte[] userHash = md5.ComputeHash(Encoding.UTF8.GetBytes(_user + ":" + realm + ":" + _password));
                byte[] tail = Encoding.UTF8.GetBytes(":" + nonce + ":" + ClientNonce);
                byte[] a1 = new byte[userHash.Length + tail.Length];
                Buffer.BlockCopy(userHash, 0, a1, 0, userHash.Length);
                Buffer.BlockCopy(tail, 0, a1, userHash.Length, tail.Length);

                string ha1 = new BytesToHex(false).Convert(md5.ComputeHash(a1));
                string ha2 = new BytesToHex(false).Convert(md5.ComputeHash(Encoding.UTF8.GetBytes("AUTHENTICATE:" + digestUri)));
                // response = MD5(ha1:nonce:nc:cnonce:qop:ha2), with ha1 and ha2 as hex text.
                string response = new BytesToHex(false).Convert(md5.ComputeHash(Encoding.UTF8.GetBytes(
                    ha1 + ":" + nonce + ":" + nc + ":" + ClientNonce + ":" + qop + ":" + ha2)));

                string message = string.Format(
                    "charset=utf-8,username=\"{0}\",realm=\"{1}\",nonce=\"{2}\",nc={3},cnonce=\"{4}\",digest-uri=\"{5}\",response={6},qop={7}",
                    _user, realm, nonce, nc, ClientNonce, digestUri, response, qop);
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
            }
        }

        private string Get(string key)
        {
            string value;
            return _challenge.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Splits key=value pairs at commas outside quotes; quoted values lose their quotes.
        /// </summary>
        internal static Dictionary<string, string> ParseChallenge(string text)
        {
            // Keys match regardless of case. When a key repeats, only its first value is kept.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            while (i < text.Length)
            {
                int eq = text.IndexOf('=', i);
                if (eq < 0)
                    break;
                string key = text.Substring(i, eq - i).Trim(' ', ',');
                var value = new StringBuilder();
                i = eq + 1;
                // For example, 'realm="a\"b", qop=auth' gives realm = a"b and qop = auth.
                if (i < text.Length && text[i] == '"')
                {
                    for (i++; i < text.Length && text[i] != '"'; i++)
                    {
                        // A backslash takes the next character literally; a backslash as the last
                        // character is kept.
                        if (text[i] == '\\' && i + 1 < text.Length)
                            i++;
                        value.Append(text[i]);
                    }
                    // Steps past the closing quote. With an unterminated quote, i passes the end
                    // and the loop stops.
                    i++;
                }
                else
                {
                    for (; i < text.Length && text[i] != ','; i++)
                        value.Append(text[i]);
                }
                if (!result.ContainsKey(key))
                    result[key] = value.ToString().Trim();
                // Skips the commas between pairs. Spaces left before the next key are trimmed off
                // it.
                while (i < text.Length && text[i] == ',')
                    i++;
            }
            return result;
        }
    }
}
