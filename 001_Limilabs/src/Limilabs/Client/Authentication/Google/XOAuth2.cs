/*
 * Builds the XOAUTH2 initial client response: the email and bearer token are encoded with the
 * platform default encoding, each part ends with a 0x01 byte, and GetBytes returns the raw bytes
 * while Render returns them as Base64.
 */
using System;
using System.Text;
using System.IO;

namespace Limilabs.Client.Authentication.Google
{
	internal class XOAuth2
	{
		private readonly string _email;
		private readonly string _bearer;

        public XOAuth2(string email, string bearer)
		{
            _email = email;
			_bearer = bearer;
		}

		public string Render()
		{
            return Convert.ToBase64String(GetBytes());
		}

		internal byte[] GetBytes()
		{
            Encoding encoding = Encoding.Default;
            MemoryStream stream = new MemoryStream();

		    byte[] user = encoding.GetBytes("user=" + _email);
		    stream.Write(user, 0, user.Length);
		    stream.WriteByte(1);

		    byte[] bearer = encoding.GetBytes("auth=Bearer "); // capital B !!!
		    stream.Write(bearer, 0, bearer.Length);
		    byte[] b = encoding.GetBytes(_bearer);
		    stream.Write(b, 0, b.Length);
		    stream.WriteByte(1);
		    // The second 0x01 closes the whole message, so the token field ends in two 0x01 bytes.
		    stream.WriteByte(1);

		    return stream.ToArray();
		}
	}
}
