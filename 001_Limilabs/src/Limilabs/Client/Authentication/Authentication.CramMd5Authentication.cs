/*
 * Computes the CRAM-MD5 client response of RFC 2195. The base64 server challenge is decoded, and
 * HMAC-MD5 is taken over it, keyed with the password bytes. The reply is the user name, a space
 * and that digest in hex, turned into bytes with the same Encoding and then base64-encoded.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Limilabs.Client.Authentication
{
    internal class CramMd5Authentication
    {
        private readonly Encoding _encoding;

        public CramMd5Authentication(Encoding encoding)
        {
            _encoding = encoding;
        }

        public string GetAnswer(string user, string password, string serverChallenge)
        {
            // Convert.FromBase64String throws FormatException if the challenge is not valid
            // base64, before any hashing happens.
            return Convert.ToBase64String(Get(user, password, Convert.FromBase64String(serverChallenge)));
        }

        public byte[] Get(string user, string password, byte[] serverChallenge)
        {
            var key = new HMACMD5(_encoding.GetBytes(password)).ComputeHash(serverChallenge);
            string response = user + " " + new BytesToHex(false).Convert(key);
            return _encoding.GetBytes(response);
        }
    }
}
