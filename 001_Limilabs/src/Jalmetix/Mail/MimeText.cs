using System;
using System.Text;
using System.IO;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Describes text that should be decoded normally using a Encoding. The text
	/// may also just be data inside a multipart not needed to be shown to user.
	/// </summary>
	[Serializable]
	public class MimeText : MimeData {

        internal MimeText(HeaderCollection headerCollection)
			: base(headerCollection) {

		}

		/// <summary>
		/// Gets or sets the plain text message in the Data part
		/// </summary>
		public string Text {
			get {
				// Data is decoded with the current charset and then passed through TextNormalizer.
				string text = Encoding.GetString(Data);

				return TextNormalizer.Normalize(text);
			}
			set {
                if(value == null) {
					throw new ArgumentNullException("value");
				}
                // The encoding is switched to UTF-8 first. That re-encodes the old text, and then
                // Data is overwritten with the new value.
                Encoding = System.Text.Encoding.UTF8;
				Data = Encoding.GetBytes(value);
			}
		}

		/// <summary>
		/// The encoding used to decode the data.
		/// 
		/// Default value is <see cref="System.Text.Encoding.Default"/> if none is specefied in parsed mail
		/// </summary>
		public Encoding Encoding {
			get {
				// A missing or unknown charset falls back to the system default encoding.
				return readEncoding(ContentTypeHeader["charset"], System.Text.Encoding.Default);
			}
			set {
				// Data is re-encoded before the charset changes, because Text still has to decode
				// with the old charset. For example, "é" stored as one ISO-8859-1 byte becomes two
				// UTF-8 bytes.
				Data = value.GetBytes(Text);
				ContentTypeHeader["charset"] = value.HeaderName;
			}
		}

		/// <summary>
		/// <para>
		/// Saves the text to a file with the given filename
		/// </para>
		/// </summary>
		/// <seealso cref="MimeData.Save(System.IO.Stream)"/>
		/// <param name="fileName">The filename with which to save the file</param>
		public override void Save(string fileName) {
			using(FileStream file = File.Create(fileName)) {
				Save(file);
			}
		}

		/// <summary>
		/// <para>
		/// Saves the text to a stream in the encoding specefied.
		/// The encoding is specefied by the charset keyword in the Content-Type header.
		/// </para>
		/// <para>
		/// If the charset does not exist, the system default is used (<see cref="System.Text.Encoding.Default"/>)
		/// </para>
		/// </summary>
		/// <param name="stream">The stream to save the text in</param>
		public override void Save(System.IO.Stream stream) {
			if(stream == null) {
				throw new System.ArgumentNullException("stream");
			}

			// The writer is flushed but not disposed, so the caller's stream stays open.
			StreamWriter streamWriter = new StreamWriter(stream, Encoding);
			streamWriter.Write(Text);
			streamWriter.Flush();
		}

		/// <summary>
		/// Sets default Content-Type to <see cref="Limilabs.Mail.Headers.ContentType.TextPlain"/>
		/// </summary>
		/// <param name="fileName">The name of the file</param>
		protected override void ChooseContentType(string fileName) {
			ContentType = Limilabs.Mail.Headers.ContentType.TextPlain;
		}

		private static System.Text.Encoding readEncoding(string headerCharSet, System.Text.Encoding useIfNone) {
			if(headerCharSet == null) {
				return useIfNone;
			}

			try {
				// Surrounding whitespace is trimmed. GetEncoding throws on unknown names, and that
				// is caught so the default is used instead.
				return System.Text.Encoding.GetEncoding(headerCharSet.Trim());
			} catch {
				// encoding not found/acceptable
				return useIfNone;
			}
		}
	}
}
