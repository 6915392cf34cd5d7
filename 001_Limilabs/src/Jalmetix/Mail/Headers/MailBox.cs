using System.Text;

namespace Jalmetix.Mail.Headers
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
                string name = HeaderEncoder.Encode(this.Name, Encoding.UTF8);
				name = HeaderEncoder.FoldString(name);
				sb.Append(name);
				sb.Append("\" ");
			}

			sb.Append('<');
			sb.Append(this.Address);
			sb.Append('>');

            return sb.ToString();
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
		
		internal override System.Collections.Generic.List<MailBox> getMailBoxes()
		{
			System.Collections.Generic.List<MailBox> l = new System.Collections.Generic.List<MailBox>();
			// A single mailbox reports itself as a one-item list.
			l.Add(this);
			return l;
		}
    }
}
