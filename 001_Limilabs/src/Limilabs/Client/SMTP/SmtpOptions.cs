using Limilabs.Mail.Headers;
// ReSharper disable once CheckNamespace

namespace Limilabs.Client.SMTP
{
    internal class SmtpOptions
    {
        bool _enable8BitMime;

        AddressHeaderRenderMode _allowedAddressHeaderRenderMode;

        /// <summary>
        /// SMTP 8BITMIME extension argument value (Default: false).
        /// </summary>
        public bool Enable8BitMime
        {
            get { return _enable8BitMime; }
            set { _enable8BitMime = value; }
        }

        /// <summary>
        /// Specifies how many recipients and groups will be reported 
        /// in email headers. (Default: EmptyHeader)
        /// </summary>
        public AddressHeaderRenderMode AllowedAddressHeaderRenderMode
        {
            get
            {
                return _allowedAddressHeaderRenderMode;
            }
            set
            {
                _allowedAddressHeaderRenderMode = value;
            }
        }

        public SmtpOptions() {
            Enable8BitMime = false;
            AllowedAddressHeaderRenderMode = AddressHeaderRenderMode.EmptyHeader;
        }
    }
}
