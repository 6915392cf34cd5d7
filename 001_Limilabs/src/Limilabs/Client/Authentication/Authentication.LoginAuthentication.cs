/*
 * Builds the message laid out as RFC 4616 defines for PLAIN. The authorization identity, user and
 * password are each encoded with the given Encoding and joined by single zero bytes. GetAnswer
 * returns the same bytes base64-encoded.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Limilabs.Client.Authentication
{
    internal class LoginAuthentication
    {
        private readonly Encoding _encoding;

        public LoginAuthentication(Encoding encoding)
        {
            _encoding = encoding;
        }

        public string GetAnswer(string authorizationId, string user, string password)
        {
            return Convert.ToBase64String(Get(authorizationId, user, password));
        }

        public byte[] Get(string authorizationId, string user, string password)
        {
            using (var mem = new MemoryStream())
            using (var writer = new BinaryWriter(mem))
            {
                // The byte-array overload of BinaryWriter.Write emits raw bytes with no length
                // prefix, so only the zero bytes separate the fields. An empty authorizationId
                // makes the message start with a zero byte.
                writer.Write(_encoding.GetBytes(authorizationId));
                writer.Write((byte)0);
                writer.Write(_encoding.GetBytes(user));
                writer.Write((byte)0);
                writer.Write(_encoding.GetBytes(password));
                return mem.ToArray();
            }
        }
    }
}
