using System.Text;
using System.Text.RegularExpressions;

namespace Jalmetix.Mail {
	/// <summary>
	/// E-Mail box (user, mailbox, inbox). Can have address and full user name.
	/// </summary>
	[System.Serializable()]
	public class MailBox {
		/// <summary>
		/// E-mail address <a href='mailto:user@domain.com'>user@domain.com</a>.
		/// </summary>
		public string Address;

		/// <summary>
		/// Full user name.
		/// </summary>
		public string Name;

		/// <summary>
		/// Create new MailBox obiect.
		/// </summary>
		/// <param name="address">E-mail address <a href='mailto:user@domain.com'>user@domain.com</a>.</param>
		/// <param name="name">Full user name.</param>
		public MailBox(string address, string name) {
			Address = address;
			Name = name;
		}

		/// <summary>
		/// Create new MailBox obiect.
		/// </summary>
		public MailBox() {
			Address = Name = null;
		}

		/// <summary>
		/// Parse a string into a MailBox object.
		/// </summary>
		/// <param name="s">String to parse.</param>
		/// <returns>Created MailBox object, or null when s == null.</returns>
		/// <exception cref="Jalmetix.Mail.MailException">Throws when there is problem with parsing.</exception>
		public static MailBox Parse(string s) {
			if (s == null) {
				return null;
			}
			
			Match match = mailboxRegex.Match(s);
			
			if (!match.Success) {
				throw new MailException("MailBox parse exception");
			}

			// Group 1 fails to match only for the bare "<addr>" and plain "addr" forms, which
			// carry no display name.
			if (!match.Groups[1].Success) {
				return new MailBox(match.Groups[2].Value, null);
			}
			// Groups 1 and 2 come from the shared mailbox pattern; a quoted name has its
			// encoded-words decoded first and its backslash escapes removed after.
			return new MailBox(match.Groups[2].Value, HeaderCoding.ReplaceEscape(HeaderCoding.Decode(match.Groups[1].Value)));
		}

		private static string regexAddress = @"([^\s,;<>]*@[^\s,;<>]*?)";
		/// <summary>
		/// Four alternatives are tried in order: quoted name with angle address, angle address
		/// alone, unquoted name with angle address, bare address. MailBoxList reuses this pattern,
		/// so changing a group number breaks both parsers.
		/// </summary>
		internal static string regexMailBox = @"\s*(""(?<1>([^\\]|\\.)*?)""\s*<\s*(?<2>" + regexAddress + @")\s*>|<\s*(?<2>" + regexAddress + @")\s*>|(?<1>[^,]*?)\s*<\s*(?<2>" + regexAddress + @")\s*>|(?<2>" + regexAddress + "))\\s*";
		/// <summary>
		/// ExplicitCapture keeps only the named groups 1 and 2, and the anchors make Parse reject
		/// any trailing text after a single mailbox.
		/// </summary>
		private static Regex mailboxRegex = new Regex("^" + regexMailBox + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

		/// <summary>
		/// Create e-mail address string ("Name" &lt;user@domain.com&gt;)
		/// </summary>
		/// <returns>Created e-mail address string.</returns>
		public string CreateString() {
			StringBuilder sb = new StringBuilder();
            
			if (Name != null) {
				sb.Append('"');
                // The name is always encoded as UTF-8, so a non-ASCII name becomes an encoded-word
                // inside the quotes.
                sb.Append(HeaderCoding.Encode(Name, System.Text.Encoding.UTF8));
				sb.Append("\" ");
			}
			sb.Append('<');
			sb.Append(Address);
			sb.Append('>');
			return sb.ToString();
		}

		/// <summary>
		/// Returns User name if exist. Otherwise returns User e-mail address.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			if (Name == null) {
				return Address;
			}
			return Name;
		}
	}
}
