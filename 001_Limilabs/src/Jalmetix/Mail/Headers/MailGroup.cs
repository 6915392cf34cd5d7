using System.Collections.Generic;
using System.Text;
using Jalmetix.Mail.Common;

namespace Jalmetix.Mail.Headers
{
    /// <summary>
    /// A named group of addresses; Pack flattens it into individual mailboxes.
    /// </summary>
    [System.Serializable]
    public class MailGroup : MailAddress
    {
        public MailGroup(string name, IEnumerable<MailAddress> addresses)
            : base(name)
        {
            MailException.ThrowIfNull(name, "name");
            MailException.ThrowIfNull(addresses, "addresses");

            // Copied into a read-only list, so later changes to the source collection or the list
            // do not alter the group.
            Addresses = new List<MailAddress>(addresses).AsReadOnly();
        }

        public MailGroup(string name) : this(name, new List<MailAddress>())
        {
            MailException.ThrowIfNull(name, "name");
        }

        public IList<MailAddress> Addresses { get; private set;}

        public override string Render()
        {
            // The name is always encoded as UTF-8, and plain ASCII names pass through unencoded.
            string name = HeaderEncoder.Encode(Name, Encoding.UTF8).Wrap();
            string value = string.Join(", ", Addresses.Select(t => t.Render()).ToArray());

            return string.Format(MailConstants.AddressDisplayTemplate, name, value);
        }

        public override string ToString()
        {
            string value = string.Join(", ", Addresses.Select(t => t.ToString()).ToArray());
            return string.Format(MailConstants.AddressDisplayTemplate, Name, value);
        }

        /// <summary>
        /// Nested groups are expanded recursively, so the result holds only mailboxes, in their
        /// original order.
        /// </summary>
        internal override List<MailBox> Pack()
        {
            List<MailBox> list = new List<MailBox>();
            foreach (MailAddress address in  Addresses)
            {
                 list.AddRange(address.Pack());
            }
            return list;
        }
    }
}
