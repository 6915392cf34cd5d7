using System;
using System.Text;
using System.Text.RegularExpressions;
using Jalmetix.StringCoding;

namespace Jalmetix.Mail {


	/// <summary>
	/// This class holds methods that encode/decode mail headers.
	/// </summary>
	public abstract class HeaderCoding {
		static private string Decode_Evaluate(Match match) {

			StringBuilder result = new StringBuilder();
			// Group 4 is the text before an encoded-word. It is dropped if it is only whitespace,
			// so adjacent encoded-words join without a gap.
			if (!blank.IsMatch(match.Groups[4].Value)) {
				result.Append(match.Groups[4].Value);
			}
			// Group 2 is always q or b, because the pattern allows nothing else.
			switch(match.Groups[2].Value.ToLower()[0]) {
				case 'b' : {
					result.Append(Coding.DecodeBase64(match.Groups[3].Value, match.Groups[1].Value));
					break;
				}
				case 'q' : {
					result.Append(Coding.DecodeQuotedPrintable(match.Groups[3].Value, match.Groups[1].Value, true));
					break;
				}
			}
			return(result.ToString());
		}

		/// <summary>
		/// \G makes each match start where the previous one ended, so text after the last
		/// encoded-word is left as it is.
		/// </summary>
		static Regex regex = new Regex(@"\G(?<4>.*?)=\?(?<1>.*?)\?(?<2>[qQbB])\?(?<3>.*?)\?=", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
		static Regex blank = new Regex(@"^\s+$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
		/// <summary>
		/// Decodes "Q" or "B" encoded header string.
		/// </summary>
		/// <param name="s">String to decode.</param>
		/// <returns>Decoded header string.</returns>
		/// <exception cref="Jalmetix.Mail.MailException">Throws when there is problem with parsing.</exception>
		public static string Decode(string s) {
			if (s == null || s.Length == 0) {
				return s;
			}

			try {
				// Any decoder failure, such as a bad charset or bad payload, is rethrown as
				// MailException.
				return regex.Replace(s, new MatchEvaluator(Decode_Evaluate));
			} catch (Exception ex) {
				throw new MailException(ex.Message);
			}
		}

		/// <summary>
		/// Removes comments ('aa(comment)bc' -> 'aabc', '"""text(comment)""(comment)"' -> '"""text(comment)""').
		/// </summary>
		public static string RemoveComments(string s) {
			if (s == null) {
				return null;
			}

			System.Text.StringBuilder result = new System.Text.StringBuilder(s.Length);

			bool inquote = false;
			int i = 0;
			while (i < s.Length) {
				if (inquote) {
					if (s[i] == '"') {
						inquote = false;
					} else if (s[i] == '\\') {
						result.Append(s[i]);
						i++;
						if (i < s.Length) {
							result.Append(s[i]);
						}
						i++;
						continue;
					}
				} else if (s[i] == '"') {
					inquote = true;
				} else if (s[i] == '(') {
					int depth = 1;
					// The scan stops at the last character, so an unclosed comment removes the
					// rest of the string.
					while (depth != 0 && i < s.Length - 1) {
						i++;
						if (s[i] == '\\') {
							// An escaped character inside a comment is skipped, so "\)" does not
							// close it.
							i++;
						} else if (s[i] == '(') {
							depth++;
						} else if (s[i] == ')') {
							depth--;
						}
					}
					i++;
					continue;
				}
				result.Append(s[i]);
				i++;
			}
			return result.ToString();
		}

		/// <summary>
		/// Removes '\' signs from string.
		/// </summary>
		/// <param name="s">String to process</param>
		/// <returns>Processed string.</returns>
		public static string ReplaceEscape(string s) {
			if (s == null) {
				throw new ArgumentNullException("s");
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\') {
					i++;
					// A lone backslash at the end of the string is dropped.
					if (i == s.Length) {
						break;
					}
				}
				sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Choose best coding format for header string.
		/// </summary>
		/// <param name="data">Raw data.</param>
		/// <returns>HeaderFormat selected for this data.</returns>
		public static HeaderFormat ChooseFormat(byte[] data) {
			int high = 0;
			for (int i = 0; i < data.Length; i++) {
				if (data[i] > 127) {
					high++;
				}
			}
			if (high == 0) {
				return HeaderFormat.Bit7;
			}
			// Integer division: with 10 bytes and 4 high bytes, 4 < 5 gives Q; with 5 high bytes
			// it gives B.
			if (high < data.Length / 2) {
				return HeaderFormat.QuotedPrintable;
			}
			return HeaderFormat.Base64;
		}

		/// <summary>
		/// Encodes header string with the best suited method.
		/// </summary>
		/// <param name="header">Header string to encode.</param>
		/// <param name="encoding">Character encoding of the header.</param>
		/// <returns>Encoded header string.</returns>
        public static string Encode(string header, Encoding encoding) {
			if (header == null) {
				throw new ArgumentNullException("header");
			}
			if (encoding == null) {
				throw new ArgumentNullException("encoding");
			}

			byte[] data = encoding.GetBytes(header);
			string encoded;
			char encType;

			switch (ChooseFormat(data)) {
				case HeaderFormat.Base64:
					encoded = Coding.EncodeBase64(data);
					encType = 'B';
					break;
				case HeaderFormat.QuotedPrintable:
					encoded = EncodeQuotedPrintable(data);
					encType = 'Q';
					break;
				default:
					return header;
			}
			// encoding.BodyName names the charset in the encoded-word, for example
			// =?utf-8?B?...?=.
			return String.Format("=?{0}?{1}?{2}?=", encoding.BodyName, encType, encoded);
		}

		/// <summary>
		/// Encode data with the 'Q' (quoted-printable) method.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <returns>Encoded string.</returns>
		public static string EncodeQuotedPrintable(byte[] data) {
			if (data == null) {
				return null;
			}
			System.Text.StringBuilder str = new System.Text.StringBuilder(data.Length);
			// These characters would end or break the encoded-word, so they are hex-escaped.
			char[] badchars = new char[]{'?', '=', '_'};
			for (int i = 0; i < data.Length; i++) {
				// In Q encoding an underscore stands for a space.
				if (data[i] == ' ') {
					str.Append('_');
				} else if (data[i] > 127 || Array.IndexOf(badchars, (char)data[i]) != -1) {
					str.Append('=');
					// Bytes above 127 are always two hex digits. '?' and '=' give "3F" and "3D".
					str.Append(Convert.ToString(data[i], 16).ToUpper());
				} else {
					str.Append((char)data[i]);
				}
			}
			return str.ToString();
		}
	}
}
