using System.Text;
using Limilabs.Mail.Common;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Represents mailbox or contains information for creating one
    /// </summary>
    [System.Serializable]
    public class MailBox : MailAddress
    {
        string M_address;

        /// <summary>
        /// Initializes a new instance of the <see cref="MailBox"/> class.
        /// </summary>
        /// <param name="address">A <see cref="String"/> that represents email address.</param>
        /// <param name="name">A <see cref="String"/> that represents a display name of email address.</param>
		public MailBox(string address, string name) : base(name)
        {
            this.setAddress(address);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailBox"/> class.
        /// </summary>
        /// <param name="address">A <see cref="String"/> that represents email address.</param>
		public MailBox(string address) : this(address, null) { }
		
		public string Address
		{
			get { return M_address; }
		}

		/// <summary>
		/// Creates a mailbox from an address taken as it is, without checking it.
		/// </summary>
		public static MailBox CreateWithoutValidation(string address)
		{
			return new MailBox(address);
		}

		/// <summary>
		/// Creates a mailbox from an address and a display name taken as they are, without checking them.
		/// </summary>
		public static MailBox CreateWithoutValidation(string address, string name)
		{
			return new MailBox(address, name);
		}

		/// <summary>
		/// The part of the address before its last '@' (the whole address when it has no '@'), or null
		/// when there is no address.
		/// </summary>
		public string LocalPart
		{
			get
			{
				if (Address == null)
					return null;
				int at = Address.LastIndexOf('@');
				return at < 0 ? Address : Address.Substring(0, at);
			}
		}

		/// <summary>
		/// The part of the address after its last '@', or null when it has no '@'.
		/// </summary>
		public string DomainPart
		{
			get
			{
				if (Address == null)
					return null;
				int at = Address.LastIndexOf('@');
				return at < 0 ? null : Address.Substring(at + 1);
			}
		}

		void setAddress(string a)
		{
			M_address = a;
		}
		
		/// <summary>
		/// Returns a value that contains a string representation of mailbox item in form name <address>
		/// </summary>
		/// <returns>Returns a value that contains a string representation of mailbox item</returns>
        public override string Render()
        {
            StringBuilder sb = new StringBuilder();

            // A null name omits the quoted part entirely, while an empty name still renders as ""
            // before the address.
            if (this.Name != null)
            {
                sb.Append('\"');
                // The name is UTF-8 encoded before folding, so folding works on the encoded text.
                string name = HeaderCoding.Encode(this.Name, Encoding.UTF8);
				name = HeaderCoding.FoldString(name);
				sb.Append(name);
				sb.Append("\" ");
			}

			sb.Append('<');
			sb.Append(this.Address);
			sb.Append('>');

            return sb.ToString();
        }

		/// <summary>
		/// Renders the mailbox for a header written in the given mode. ASCII is <see cref="Render()"/>;
		/// UTF8 writes the name as it is, as a quoted string.
		/// </summary>
		public override string Render(HeaderRenderMode mode)
		{
			if (mode == HeaderRenderMode.ASCII || this.Name == null)
				return Render();

			string name = HeaderCoding.FoldString(this.Name.Wrap());
			return name + " <" + this.Address + ">";
		}

		/// <summary>
		/// A non-ASCII address needs UTF-8 headers; a non-ASCII name needs at least encoded words.
		/// </summary>
		internal override EncodingMethod MinimumRequiredRenderMode()
		{
			if (!IsAscii(this.Address))
				return EncodingMethod.Utf8;
			if (!IsAscii(this.Name))
				return EncodingMethod.Encoded;
			return EncodingMethod.Plain;
		}

		/// <summary>
		/// Returns a value that contains a string representation of mailbox item in form name <address>
		/// </summary>
		/// <returns>Returns a value that contains a string representation of mailbox item</returns>
		public override string ToString()
        {
            // Unlike Render, the name is neither encoded nor quoted, and a null name leaves a
            // leading space.
            return string.Format("{0} <{1}>", this.Name, this.Address);
        }

		internal string getDomain()
		{
			string a = null;
			if(Address != null) {
				// Splits at the first '@' only, so "a@b@c" yields the domain "b@c"; an address
				// without '@' yields null.
				string[] s = this.Address.Split(new char[] { '@' }, 2);
				if(s.Length == 2) {
					a = s[1];
				}
			}
			return a;
		}
		
		internal override System.Collections.Generic.List<MailBox> Pack()
		{
			System.Collections.Generic.List<MailBox> l = new System.Collections.Generic.List<MailBox>();
			// A single mailbox reports itself as a one-item list.
			l.Add(this);
			return l;
		}
    }
}
