/*
 * Holds the four identification fields exchanged through the IMAP ID command. The internal
 * constructor fills in default values and takes the version from the executing assembly. Build
 * turns a server's name/value map into an instance. GetIDCommand formats the fields into a
 * parenthesized list, encoding each value as quoted-printable from its ASCII bytes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Limilabs.Mail.Encoding2;
namespace Limilabs.Client.IMAP {
    /// <summary>
    /// Client's id used in the ID command.
    /// </summary>
    public class IDInformation {
        private string i_name, i_version, i_vendor, i_contact;

        /// <summary>
        /// Creates IDInformation with default values.
        /// </summary>
        internal IDInformation() {
            try {
                // Any exception while reading the assembly version falls back to the fixed version
                // string below.
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            } catch {
                Version = "3.0";
            }
            Name = "Postbox Framework";
            Vendor = "Postbox Labs";
            Contact = "https://support.vendor.example/forum/design/mail-net-platform";
        }
        public string Name {
            get { return this.i_name; }
            set { this.i_name = value; }
        }
        public string Version {
            get { return this.i_version; }
            set { this.i_version = value; }
        }
        public string Vendor {
            get { return this.i_vendor; }
            set { this.i_vendor = value; }
        }
        public string Contact {
            get { return this.i_contact; }
            set { this.i_contact = value; }
        }
        /// <summary>
        /// The identification a server sent: the values of its name/value list, by lower-case key.
        /// </summary>
        internal static IDInformation Build(Dictionary<string, string> values) {
            // A key the server omitted yields null. The server's support-url value becomes
            // Contact.
            string Value(string key) => values.TryGetValue(key, out string value) ? value : null;
            return new IDInformation { Name = Value("name"), Version = Value("version"), Vendor = Value("vendor"), Contact = Value("support-url") };
        }
        internal string GetIDCommand() {
            // The placeholders are filled in name, version, vendor, support-url order with the
            // encoder's output as is; this format adds no quotes around the values.
            string message = "(\"name\" {0} \"version\" {1} \"vendor\" {2} \"support-url\" {3})";
            return string.Format(message, IDInformation.CreateClientEncoded(Name),
                IDInformation.CreateClientEncoded(Version),
                IDInformation.CreateClientEncoded(Vendor),
                IDInformation.CreateClientEncoded(Contact));
        }
        private static string CreateClientEncoded(string p_text) {
            // Encoding.ASCII turns each non-ASCII character into '?' before encoding, and p_text
            // must not be null.
            return new QuotedPrintable().EncodeBytes(Encoding.ASCII.GetBytes(p_text));
        }
    }
}
