using System;
using System.Text;

namespace Jalmetix.Mail.Encoding2
{
	/// <summary>
	/// Base64 codec.
	/// </summary>
	internal class Base64 : EncodingCodec
	{
		/// <summary>
		/// Converts byte array to base64 string.
		/// </summary>
		/// <param name="bytes">Bytes to convert.</param>
		/// <returns>Returns base64 string.</returns>
		public override string EncodeBytes(byte[] bytes)
		{
			// Breaks lines every 76 characters, as MIME bodies expect; the string overload below
			// does not.
			return System.Convert.ToBase64String(bytes,Base64FormattingOptions.InsertLineBreaks);
		}
		
		/// <summary>
		/// Converts text to its base64 representation.
		/// </summary>
		/// <param name="text">Text to convert.</param>
		/// <param name="encoding">Characterset to use.</param>
		/// <returns>Returns base64 string.</returns>
		public  string EncodeBytes(string text,System.Text.Encoding encoding)
		{
			// Null gives null, while an empty string gives an empty result.
			if(text == null){
				return null;
			}
			byte[] buffer = encoding.GetBytes(text);

			return System.Convert.ToBase64String(buffer);
		}

		/// <summary>
		/// Coverts base64 string to bytes and returns them.
		/// </summary>
		/// <param name="text">Base64 text. This value must be in BASE64 format.</param>
		/// <returns>Returns decoded bytes</returns>
		public override byte[] DecodeBytes(string text)
		{
			// Null or malformed input throws here instead of returning null as the text methods
			// do.
			return System.Convert.FromBase64String(text);
		}

		/// <summary>
		/// Converts <b>Base64</b> text.
		/// </summary>
		/// <param name="text">Base64 text value.</param>
		/// <param name="characterSet">Characterset to use.</param>
		/// <returns>Returns converted value.</returns>
		public override string DecodeText(string text,string characterSet)
		{
			if(text == null){
				return null;
			}
			byte[] buffer = System.Convert.FromBase64String(text);
			System.Text.Encoding encoding = GetEncoding(characterSet);
			return encoding.GetString(buffer);
		}
	}
}
