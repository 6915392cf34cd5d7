using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

namespace Jalmetix.Mail {
	/// <summary>
	/// List of MailBox objects.
	/// </summary>
	[System.Serializable()]
	public class MailBoxList : System.Collections.Generic.List<MailBox> {
		#region Constructor
		/// <summary>
		/// Create new instance of MailBoxList object.
		/// </summary>
		public MailBoxList() {
		}

		/// <summary>
		/// Create new instance of MailBoxList object and set its initial capacity.
		/// </summary>
		public MailBoxList(int count) : base(count) {
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Returns string with list of mailboxes.
		/// </summary>
		/// <returns>List of mailboxes.</returns>
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			IEnumerator enumerator = this.GetEnumerator();
			int c = 0;
			while(enumerator.MoveNext()) {
				sb.Append(((MailBox)enumerator.Current).ToString());
				c++;
				// The separator is skipped after the last element so no trailing ", " appears.
				if (c != this.Count) {
					sb.Append(", ");
				}
			}
			return sb.ToString();
		}
		#endregion

		#region ParseList
		static string regexMailBox = MailBox.regexMailBox;
		/// <summary>
		/// Each match must end at a comma or at the end of the input. Text that fits neither is
		/// skipped, not rejected, so unparsable entries simply drop out of the list.
		/// </summary>
		static Regex mailboxListRegex = new Regex("(" + regexMailBox + ")(,|\\z)", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

		/// <summary>
		/// Parse a string into a list of MailBox objects.
		/// </summary>
		/// <param name="s">String to parse.</param>
		/// <returns>Created MailBoxList object, empty when s == null.</returns>
		/// <exception cref="Jalmetix.Mail.MailException">Throws when there is problem with parsing.</exception>
		public static MailBoxList Parse(string s) {
			if (s == null) {
				// A null header gives an empty list, never null, so callers can enumerate it
				// without a check.
				return new MailBoxList(0);
			}

			MailBoxList list = new MailBoxList();
			for (Match m = mailboxListRegex.Match(s); m.Success; m = m.NextMatch()) {
				if (!m.Groups[1].Success) {
					list.Add(new MailBox(m.Groups[2].Value, null));
				} else {
					// Same decode-then-unescape order as MailBox.Parse, so a single address and a
					// list entry produce the same name.
					list.Add(new MailBox(m.Groups[2].Value, HeaderCoding.ReplaceEscape(HeaderCoding.Decode(m.Groups[1].Value))));
				}
			}
			return list;
		}
		#endregion

		#region CreateString
		/// <summary>
		/// Create aggregated e-mail list string ("Name" &lt;user@domain.com&gt;, "Name2" &lt;user2@domain.com&gt;)
		/// </summary>
		/// <returns>Created e-mail list string.</returns>
		public string CreateString() {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < this.Count; i++) {
				sb.Append(this[i].CreateString());
				if (i != this.Count-1) {
					// Each entry after the first is folded onto a new line with a tab, which keeps
					// long recipient headers within line-length limits.
					sb.Append(",\r\n\t");
				}
			}
			return sb.ToString();
		}
		#endregion
	}
}
