using System.Text;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Configure Smtp network behavior. 
    /// </summary>
    public class SmtpConfiguration
    {
        /// <summary>
        /// How to render BCC addresses in message copy. The default value is EmptyHeader.
        /// </summary>
        public AddressHeaderRenderMode BccRenderMode { get; set; }
        /// <summary>
        /// Custom host name
        /// </summary>
        public string CustomHost { get; set; }
        /// <summary>
        /// Send multiple commands into one TCP packet. Only when server supports it.
        /// </summary>
        public bool EnablePipelining { get; set; }
        /// <summary>
        /// Send data using chunking method. Only when server supports it.
        /// </summary>
        public bool EnableChunking { get; set; }
        /// <summary>
        /// If true, mail will be sent to all correct recipients when at least one is faulty, otherwise email will not be sent at all. 
        /// </summary>
        public bool AllowPartialSending { get; set; }
        /// <summary>
        /// Validate addresses and headers before sending.
        /// </summary>
        public bool EnableValidation { get; set; }
        /// <summary>
        /// Request delivery notification.
        /// </summary>
        public DeliveryNotificationOptions DeliveryNotification { get; set; }
        /// <summary>
        /// Retry authentication without InitialResponse. Default is true.
        /// </summary>
        public bool RetryAuthWithoutInitialResponse
        {
            get { return _retryAuthWithoutInitialResponse ?? _useInitialResponse; }
            set { _retryAuthWithoutInitialResponse = value; }
        }
        /// <summary>
        /// Authenticate without sending initial response along with authentication command. Default is false.
        /// </summary>
        public bool AuthWithoutInitialResponse
        {
            get { return _authWithoutInitialResponse ?? _useInitialResponseOnlyWithGSS; }
            set { _authWithoutInitialResponse = value; }
        }
        /// <summary>
        /// Encoding for credentials.
        /// </summary>
        public Encoding AuthenticationEncoding { get; set; }

        /// <summary>
        /// Configure Smtp network behavior.
        /// </summary>
        public SmtpConfiguration()
        {
            //Defaults
            BccRenderMode = AddressHeaderRenderMode.EmptyHeader;
            EnablePipelining = true;
            EnableChunking = true;
            AllowPartialSending = false;
            EnableValidation = true;
            _useInitialResponse = true;
            _useInitialResponseOnlyWithGSS = false;
        }

        internal void Apply(AuthenticationMechanism method)
        {
            if (method == AuthenticationMechanism.Login ||
                method == AuthenticationMechanism.CramMD5 ||
                method == AuthenticationMechanism.DigestMD5 ||
                method == AuthenticationMechanism.XOAuth ||
                method == AuthenticationMechanism.XOAuth2)
            {
                _useInitialResponse = false;
            }

            if (method == AuthenticationMechanism.GssApi)
            {
                AuthenticationEncoding = Encoding.UTF8;
            }
        }

        bool? _retryAuthWithoutInitialResponse;
        bool? _authWithoutInitialResponse;
        bool _useInitialResponse;
        bool _useInitialResponseOnlyWithGSS;
    }
}
