using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Original-Recipient or Final-Recipient of a delivery or disposition report (RFC 3464,
    /// RFC 8098): "rfc822; user@example.com"; Recipient is the address after the type.
    /// </summary>
    [Serializable]
    internal class RecipientHeader : UniStructuredHeader
    {
        public RecipientHeader(string header) : base(header)
        {
        }

        public string Recipient
        {
            get
            {
                if (Value == null)
                    return null;
                int semicolon = Value.IndexOf(';');
                return Value.Substring(semicolon + 1).Trim();
            }
        }
    }
}
