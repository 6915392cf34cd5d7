using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Abstrakcyjna klasa bazowa dla adresów.
    /// </summary>
    [System.Serializable]
    public abstract class MailAddress
    {
        /// <summary>
        /// The internal constructor limits subclasses to this assembly. The name is stored
        /// unchecked, and null is allowed here.
        /// </summary>
        internal MailAddress(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Pole 'name display' czyli nazwa, która zostanie wyświetlona użytkownikowi zamiast
        /// zwykłego py adresu, np. ktoś@example.com
        /// </summary>
        public string Name { get; private set; }

        public abstract string Render();

        /// <summary>
        /// Renders the address for a header written in the given mode: ASCII encodes non-ASCII
        /// names as encoded words, UTF8 writes them as they are.
        /// </summary>
        public abstract string Render(HeaderRenderMode mode);

        /// <summary>
        /// What writing this address needs at least.
        /// </summary>
        internal abstract EncodingMethod MinimumRequiredRenderMode();

        /// <summary>
        /// Whether the text (null counts as empty) holds only ASCII characters.
        /// </summary>
        internal static bool IsAscii(string text)
        {
            if (text == null)
                return true;
            foreach (char c in text)
            {
                if (c > 127)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the concrete mailboxes this address stands for.
        /// </summary>
        internal abstract List<MailBox> Pack();

        /// <summary>
        /// Debugger Display
        /// </summary>
        public string DebuggerDisplay { get { return ToString(); } }
    }
}
