/*
 * Represents a named group of addresses, which may include nested groups. Rendering writes the
 * group name and a comma-separated list of member renderings into a display template. Only the
 * ASCII mode encodes the name as UTF-8 encoded words. MinimumRequiredRenderMode and Pack walk the
 * members recursively.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Limilabs.Mail.Common;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    public class MailGroup : MailAddress
    {
        public MailGroup(string name, IEnumerable<MailAddress> addresses)
            : base(name)
        {
            Check.Argument(name, "name");
            Check.Argument(addresses, "addresses");

            // The addresses are copied into a read-only list, so later changes to the passed
            // collection do not reach the group.
            Addresses = new List<MailAddress>(addresses).AsReadOnly();
        }

        public MailGroup(string name) : this(name, new List<MailAddress>())
        {
            Check.Argument(name, "name");
        }

        public IList<MailAddress> Addresses { get; private set;}

        public override string Render()
        {
            string name = HeaderCoding.Encode(Name, Encoding.UTF8).Wrap();
            string value = string.Join(", ", Addresses.Select(t => t.Render()).ToArray());

            return string.Format(MailConstants.AddressDisplayTemplate, name, value);
        }

        /// <summary>
        /// Renders the group for a header written in the given mode; ASCII is <see cref="Render()"/>,
        /// UTF8 writes the name and the members' names as they are.
        /// </summary>
        public override string Render(HeaderRenderMode mode)
        {
            if (mode == HeaderRenderMode.ASCII)
                return Render();

            // Members get the same mode, so nested names are also written as they are.
            string value = string.Join(", ", Addresses.Select(t => t.Render(mode)).ToArray());
            return string.Format(MailConstants.AddressDisplayTemplate, Name.Wrap(), value);
        }

        /// <summary>
        /// The most demanding of what the name and each member need.
        /// </summary>
        internal override EncodingMethod MinimumRequiredRenderMode()
        {
            // Relies on the numeric order of EncodingMethod: the largest value among the name and
            // all members wins.
            EncodingMethod method = IsAscii(Name) ? EncodingMethod.Plain : EncodingMethod.Encoded;
            foreach (MailAddress address in Addresses)
            {
                EncodingMethod required = address.MinimumRequiredRenderMode();
                if (required > method)
                    method = required;
            }
            return method;
        }

        public override string ToString()
        {
            string value = string.Join(", ", Addresses.Select(t => t.ToString()).ToArray());
            return string.Format(MailConstants.AddressDisplayTemplate, Name, value);
        }

        /// <summary>
        /// Flattens nested groups into their mailboxes. The group's own name is not carried over,
        /// and an empty group gives an empty list.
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
