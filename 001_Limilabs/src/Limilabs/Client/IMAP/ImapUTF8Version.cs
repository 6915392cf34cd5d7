/*
 * Exposes two preset UTF-8 version values, Only and Accept, as static fields built from decoded
 * strings; the internal constructor stops code outside the assembly from making others.
 */
using System;
using Limilabs.Mail;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// https://tools.ietf.org/html/rfc6855
    /// </summary>
    [Serializable]
    public class ImapUTF8Version : BasicConstant
    {
        internal ImapUTF8Version(string value)
            : base(value)
        {
        }

        public static ImapUTF8Version Only = new ImapUTF8Version(EncodedStrings.Decode(""));

        public static ImapUTF8Version Accept = new ImapUTF8Version(EncodedStrings.Decode("ENB1V7Nepo8zAzYsvKUDLw=="));
    }
}
