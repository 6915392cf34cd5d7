using System.Collections.Generic;

namespace Jalmetix.Mail.Headers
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
        /// Returns the concrete mailboxes this address stands for.
        /// </summary>
        internal abstract List<MailBox> Pack();

        /// <summary>
        /// Debugger Display
        /// </summary>
        public string DebuggerDisplay { get { return ToString(); } }
    }
}
