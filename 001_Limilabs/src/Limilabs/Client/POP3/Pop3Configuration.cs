using System.Text;

namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Client configuration object.
    /// </summary>
    public class Pop3Configuration
    {
        bool _retryAuthWithoutInitialResponse;
        bool? _retryAuthWithoutInitialResponseOverride;
        bool _authWithoutInitialResponse;
        bool? _authWithoutInitialResponseOverride;
        bool _disableAPOP;

        /// <summary>
        /// Specifies whether authentication is retried without an initial client response.
        /// By default, it is set to true.
        /// </summary>
        public bool RetryAuthWithoutInitialResponse
        {
            get
            {
                if (_retryAuthWithoutInitialResponseOverride.HasValue)
                    return _retryAuthWithoutInitialResponseOverride.Value;

                return _retryAuthWithoutInitialResponse;
            }
            set { _retryAuthWithoutInitialResponseOverride = value; }
        }

        /// <summary>
        /// Specifies whether authentication is performed without an initial client response.
        /// By default, it is set to false.
        /// </summary>
        public bool AuthWithoutInitialResponse
        {
            get
            {
                if (_authWithoutInitialResponseOverride.HasValue)
                    return _authWithoutInitialResponseOverride.Value;

                return _authWithoutInitialResponse;
            }
            set { _authWithoutInitialResponseOverride = value; }
        }

        /// <summary>
        /// Setting this property to true makes Pop3 client avoid APOP authentication.
        /// By default, it is set to true.
        /// </summary>
        public bool DisableAPOP
        {
            get { return _disableAPOP; }
            set { _disableAPOP = value; }
        }

        /// <summary>
        /// Encoding used when authenticating.
        /// </summary>
        public Encoding AuthenticationEncoding { get; set; }

        internal bool IsForCloud { get; set; }

        internal Pop3Configuration()
        {
            _retryAuthWithoutInitialResponse = true;
            _authWithoutInitialResponse = false;
            DisableAPOP = true;

            IsForCloud = false;
        }

        internal void SetDefaultsBasedOnSourceAndCapaResponse(ConnectionType source)
        {
            if (source == ConnectionType.Dovecot
                || source == ConnectionType.DovecotFromGreeting
                || source == ConnectionType.CloudLabs)
            {
                _retryAuthWithoutInitialResponse = false;
            }

            if (source == ConnectionType.DovecotFromCapa)
            {
                _authWithoutInitialResponse = true;
            }

            if (source == ConnectionType.CloudLabs)
            {
                AuthenticationEncoding = Encoding.UTF8;
            }
        }
    }
}
