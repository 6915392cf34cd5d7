using System;
using Limilabs.Mail;

namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Pop3 Extensions
    /// </summary>
    [Serializable]
    public class Pop3Extension : BasicConstant
    {
        internal Pop3Extension(string value)
            : base(value) {}

        /// <summary>
        /// Start-Tls Extension
        /// Used to Secure connection - encrypts connection
        /// </summary>
        public static Pop3Extension STLS = new Pop3Extension("STLS");

        /// <summary>
        /// Unique mail-identifier extension (UIDL)
        /// </summary>
        public static Pop3Extension UIDL = new Pop3Extension("UIDL");

        /// <summary>
        /// Top Extension
        /// </summary>
        public static Pop3Extension Top = new Pop3Extension("TOP");

        /// <summary>
        /// Login Delay extension
        /// </summary>
        public static Pop3Extension LoginDelay = new Pop3LoginDelayExtension();
        
        /// <summary>
        /// SASL extension
        /// </summary>
        public static Pop3Extension Sasl = new Pop3SaslExtension();

        /// <summary>
        /// User extension - used in plain USER/PASS authentication
        /// </summary>
        public static Pop3Extension User = new Pop3Extension("USER");

        /// <summary>
        /// UTF8 extension
        /// </summary>
        public static Pop3UTF8Extension UTF8 = new Pop3UTF8Extension();

        /// <summary>
        /// Method used to parse extension-specific arguments.
        /// By default it does nothing.
        /// </summary>
        /// <param name="value"></param>
        internal virtual void Parse(string value) {}
    }
}
