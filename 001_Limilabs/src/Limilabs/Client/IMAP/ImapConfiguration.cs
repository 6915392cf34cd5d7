using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Settings of an <see cref="Imap"/> client.
    /// </summary>
    public class ImapConfiguration
    {
        /// <summary>
        /// Encoding of the text the server sends and of the arguments sent to it; UTF-8 by default.
        /// </summary>
        public Encoding Encoding { get; set; } = Defaults.defaultEncoding;

        /// <summary>
        /// Whether AUTHENTICATE waits for the server's empty challenge before the client's first
        /// response. By default, it is set to false.
        /// </summary>
        public bool AuthWithoutInitialResponse { get; set; }

        /// <summary>
        /// Whether a refused AUTHENTICATE with an initial response is tried again without one.
        /// By default, it is set to true.
        /// </summary>
        public bool RetryAuthWithoutInitialResponse { get; set; } = true;
    }
}
