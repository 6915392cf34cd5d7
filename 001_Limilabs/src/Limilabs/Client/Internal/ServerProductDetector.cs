/*
 * Matches a server's welcome text against a fixed table of substrings to name the server product.
 * The IMAP, POP3 and SMTP methods all call the same Detect, so every protocol's greeting is
 * checked against the same table. The match ignores case, and the first key found while
 * enumerating the table wins. Several keys map to the same product.
 */
using System.Collections.Generic;

namespace Limilabs.Client.Internal
{
    internal class ServerProductDetector
    {
        /// <summary>
        /// Changed only on a successful match; a null welcome or no match returns Unknown and
        /// leaves the previous value in place.
        /// </summary>
        private ServerProduct _lastDetected;

        public ServerProduct LastDetected
        {
            get { return _lastDetected; }
            private set { _lastDetected = value; }
        }

        internal ServerProduct DetectImapServer(string welcome)
        {
            return Detect(welcome);
        }

        internal ServerProduct DetectPop3Server(string welcome)
        {
            return Detect(welcome);
        }

        internal ServerProduct DetectSmtpServer(string welcome)
        {
            return Detect(welcome);
        }

        private ServerProduct Detect(string welcome)
        {
            if (welcome != null)
            {
                foreach (KeyValuePair<string, ServerProduct> pair in _products)
                {
                    if (TextHelper.ContainsIgnoreCase(welcome, pair.Key))
                    {
                        LastDetected = pair.Value;
                        return pair.Value;
                    }
                }
            }
            return ServerProduct.Unknown;
        }

        /// <summary>
        /// Keys are searched as substrings of the welcome, so which entry wins when two keys both
        /// occur in one greeting depends on the order the dictionary is enumerated.
        /// </summary>
        private readonly Dictionary<string, ServerProduct> _products = new Dictionary<string, ServerProduct>
        {
            { "UNREADABLE-01", ServerProduct.Product1 },
            { "UNREADABLE-02", ServerProduct.Product2 },
            { "UNREADABLE-03", ServerProduct.Product3 },
            { "UNREADABLE-04", ServerProduct.Product4 },
            { "UNREADABLE-05", ServerProduct.Product5 },
            { "UNREADABLE-06", ServerProduct.Product6 },
            { "UNREADABLE-07", ServerProduct.Product7 },
            { "UNREADABLE-08", ServerProduct.Product1 },
            { "UNREADABLE-09", ServerProduct.Product2 },
            { "UNREADABLE-10", ServerProduct.Product1 },
            { "UNREADABLE-11", ServerProduct.Product2 },
            { "UNREADABLE-12", ServerProduct.Product3 },
            { "UNREADABLE-13", ServerProduct.Product8 },
            { "UNREADABLE-14", ServerProduct.Product9 },
            { "UNREADABLE-15", ServerProduct.Product9 },
            { "UNREADABLE-16", ServerProduct.Product10 },
            { "UNREADABLE-17", ServerProduct.Product11 },
        };
    }
}
