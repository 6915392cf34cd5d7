using System;
using System.Text;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// The APOP answer (RFC 1939): the user and the hex MD5 of the greeting's timestamp followed by
    /// the password.
    /// </summary>
    internal class CramMd5
    {
        private readonly Encoding _encoding;
        private readonly System.Security.Cryptography.MD5 _md5 = System.Security.Cryptography.MD5.Create();

        public CramMd5(Encoding encoding)
        {
            _encoding = encoding;
        }

        public string GetAnswer(string user, string password, string serverChallenge)
        {
            var builder = new StringBuilder("APOP");
            builder.Append(' ');
            builder.Append(user);
            builder.Append(' ');

            var hash = _md5.ComputeHash(_encoding.GetBytes(serverChallenge + password));
            builder.Append(new BytesToHex(false).Convert(hash));

            return builder.ToString();
        }
    }
}
