using System;
using System.Text;

namespace Jalmetix.Mail.Encoding2
{
	/// <summary>
	/// Quoted-Printable codec.
	/// </summary>
	internal class QuotedPrintable : EncodingCodec
	{
		private bool rfcQ = false;

		/// <summary>
		/// Gets or sets if decoder processes text according RFC 2047 rules. Default value false.
		/// </summary>
		/// <remarks>According to RFC 2047 header encoding rules underlining "_" equals to space [0x20].</remarks>
		public bool RfcQ
		{
			get{ return rfcQ; }
			set{ rfcQ = value; }
		}
		
		/// <summary>
		/// Decodes quoted-printable coded value to bytes.
		/// </summary>
		/// <param name="text">Quoted-printable text value.</param>
		/// <returns>Returns decoded bytes.</returns>
		/// <remarks><code>Quoted-printable content-encoding.</code></remarks>
		public override byte[] DecodeBytes(string text)
		{
			if(text == null || text.Length == 0){
				return new byte[0];
			}

			// Each input character yields at most one byte, so text.Length bounds the output,
			// which is trimmed below.
			byte[] decodedBytes = new byte[text.Length];
			
			int length = 0;
			for(int ci=0;ci<text.Length;ci++){
				if(text[ci] == '='){
					// We need at least thre more bytes =20
					if(ci + 2 >= text.Length){
						break;
					}

					// Skip =\r\n
					if(text[ci + 1] == '\r' && text[ci + 2] == '\n'){
						// Cancels the length++ below, so a soft break adds no byte: "ab=\r\ncd"
						// decodes to "abcd".
						length--;
						// Needs decoding =2a for instance
					}
					else{
						try{
							// For example, "=3D" becomes 0x3D.
							decodedBytes[length] = (byte)Convert.ToByte(text.Substring(ci + 1,2),16);
						}
						// Failed decode, leave it as is.
						catch{
							// Invalid hex such as "=ZZ" is kept as three bytes, and the third is
							// counted by the length++ below.
							decodedBytes[length++] = (byte)'=';
							decodedBytes[length++] = (byte)text[ci + 1];
							decodedBytes[length]   = (byte)text[ci + 2];
						}
					}

					// Skip decoded bytes
					ci += 2;
				}
				// RFC 2047 underline "_" means 0x20[space]
				else if(rfcQ && text[ci] == '_'){
					decodedBytes[length] = (byte)0x20;
				}
				else{
					decodedBytes[length] = (byte)text[ci];
				}
				length++;
			}

			byte[] realBytes = new byte[length];
			Array.Copy(decodedBytes,realBytes,length);
						
			return realBytes;
		}

		/// <summary>
		/// Decodes <b>Quoted-Printable</b> text.
		/// </summary>
		/// <param name="text">Quoted-printable text value.</param>
		/// <param name="characterSet">Characterset to use.</param>
		/// <returns>Returns converted value.</returns>
		public override string DecodeText(string text,string characterSet)
		{
			if(text == null){
				return null;
			}

			byte[] buffer = DecodeBytes(text);

			Encoding encoding = GetEncoding(characterSet);
			
			return encoding.GetString(buffer);
		}

		private void CheckLineLength(StringBuilder eol, ref int currentLineLength, int fragmentLength)
		{
			// Lines are capped at 75 characters before the "=" soft break: at 74 with a
			// 3-character atom, 77 exceeds 75, so a break comes first.
			if(currentLineLength + fragmentLength > 75){
				eol.Append("=\r\n");
				currentLineLength = 0;
			}
			// add one character atom
			currentLineLength += fragmentLength;
		}
		
		/// <summary>
		/// Converts bytes to quoted-printable string.
		/// </summary>
		/// <param name="bytes">Bytes to encode.</param>
		/// <returns>Returns bytes as quoted-printable string.</returns>
		public override string EncodeBytes(byte[] bytes)
		{
			if(bytes == null){
				return null;
			}
			StringBuilder builder = new StringBuilder(bytes.Length);

			int lineLength = 0;

			for(int i=0;i<bytes.Length;i++){
				// Regular character
				if((bytes[i] >= 32 && bytes[i] <= 127 && bytes[i] != '=') || bytes[i] == (byte)'\t'){
					CheckLineLength(builder,ref lineLength,1);
					builder.Append((char)bytes[i]);
				}
					// literal nl? convert to crlf
				else if(i < bytes.Length - 1 && bytes[i] == (byte)'\r' && bytes[i+1] == (byte)'\n'){
					builder.Append((char)bytes[i++]);
					builder.Append((char)bytes[i]);
					lineLength = 0;
				}
				// needs encoding.  encode atom.
				else {
					CheckLineLength(builder,ref lineLength,3);
					builder.Append('=');
					// append leading zero if needed
					if(bytes[i] < 16){
						builder.Append('0');
					}
					// append hex character
					builder.Append(Convert.ToString((int)bytes[i],16).ToUpper());
				}
			}

			return builder.ToString();
		}
	}
}
