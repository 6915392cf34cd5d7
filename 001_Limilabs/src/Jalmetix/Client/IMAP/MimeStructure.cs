using System;
using System.Text;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Headers.Constants;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Holds the high-level information about individual leaf
    /// </summary>
    public class MimeStructure : MimeBaseStructure
    {
        private string id;
        private string fileName;
        private MimeEncoding contentTransferEncoding;
        private long size;
        private Encoding encoding;
        private ContentType contentType;
        private bool isMessage;

        /// <summary>
        /// Defaults are the system default encoding and 7bit transfer encoding, kept until the
        /// setters below replace them.
        /// </summary>
        internal MimeStructure()
        {
            EreaseCharacterSet();
            EreaseTransferEcoding();
        }

        internal MimeStructure(string id)
        {
            ID = id;
        }

        /// <summary>
        /// The message the part belongs to.
        /// </summary>
        public long? UID { get; internal set; }

        public long MessageNumber { get; internal set; }

        /// <summary>
        /// The part's content, decoded, once it is fetched.
        /// </summary>
        public byte[] Data { get; internal set; }

        public string ID
        {
            get { return id; }
            internal set { id = value; }
        }

        public string FileName
        {
            get { return fileName; }
            internal set { fileName = value; }
        }

        public string SafeFileName
        {
            // Derived from FileName on every read, so it follows later FileName changes.
            get { return new SafeFileName(FileName).GetName(); }
        }

        public MimeEncoding ContentTransferEncoding
        {
            get { return contentTransferEncoding; }
            private set { contentTransferEncoding = value; }
        }

        public long Size
        {
            get { return size; }
            internal set { size = value; }
        }

        public Encoding Encoding
        {
            get { return encoding; }
            private set { encoding = value; }
        }

		/// <summary>
		/// Gets the Content-Type meta information about the leaf (batch) element
		/// </summary>
		public override ContentType ContentType
		{
            get { return contentType; }
            internal set { contentType = value; }
		}

		internal bool IsMessage
        {
            get { return isMessage; }
            set { isMessage = value; }
        }

        /// <summary>
        /// Ereases current encoding and sets the default one
        /// </summary>
        private void EreaseCharacterSet()
        {
            Encoding = System.Text.Encoding.Default;
        }

        /// <summary>
        /// Ereases the current transfer encoding with the default value.
        /// </summary>
        private void EreaseTransferEcoding()
        {
            ContentTransferEncoding = MimeEncoding.Bit7;
        }

        internal void SetCharacterSet(string characterSet)
        {
            // Null or empty resets to the default encoding instead of keeping the previous one.
            if (string.IsNullOrEmpty(characterSet))
            {
                EreaseCharacterSet();
                return;
            }

            // GetEncoding throws for unknown charset names. Any failure falls back to the default
            // instead of propagating.
            try
            {
                Encoding = System.Text.Encoding.GetEncoding(characterSet);
            }
            catch (Exception)
            {
                EreaseCharacterSet();
            }
        }

        internal void SetTransferEncoding(string encoding)
        {
            if (string.IsNullOrEmpty(encoding))
            {
                EreaseTransferEcoding();
                return;
            }

            // Any non-empty name becomes a MimeEncoding, known or not. An unknown one falls
            // through to the last return in EstimateActualSize.
            ContentTransferEncoding = new MimeEncoding(encoding);
        }

        internal void SetSize(string size)
        {
            // Null or empty keeps the current Size, which is 0 if never set.
            if (string.IsNullOrEmpty(size))
            {
                return;
            }

            // Non-numeric or overflowing text gives -1, which differs from the 0 of an unset size.
            try
            {
                Size = long.Parse(size);
            }
            catch (Exception)
            {
                Size = -1;
            }
        }

        internal void SetContentType(string contentType)
        {
            // Null or empty leaves ContentType unchanged, possibly null.
            if (string.IsNullOrEmpty(contentType))
            {
                return;
            }

            ContentType = ContentType.Parse(contentType);
        }

        /// <summary>
        /// Gets the actual size of the individual MIME leaf
        /// </summary>
        /// <returns></returns>
        public long EstimateActualSize()
        {
            // For these encodings the wire size is returned unchanged. A Size of -1 comes back as
            // -1.
            if (ContentTransferEncoding == MimeEncoding.Bit7
               || ContentTransferEncoding == MimeEncoding.Bit8
               || ContentTransferEncoding == MimeEncoding.Binary
               || ContentTransferEncoding == MimeEncoding.QuotedPrintable)
            {
                return Size;
            }

            // Source: http://tools.ietf.org/html/rfc2045#section-6.8
            if (ContentTransferEncoding == MimeEncoding.Base64)
            {
                // Base64 writes 4 characters per 3 bytes plus line breaks, so 1370 wire bytes
                // estimate 1000 decoded bytes. A Size of -1 truncates to 0 here.
                return (long)(Size / 1.37);
            }

            // warning: there is no RFC who gives any hit about this
            if (ContentTransferEncoding == MimeEncoding.XUUE || ContentTransferEncoding == MimeEncoding.UUE)
            {
                // For uuencode, 1330 wire bytes estimate 1000 decoded bytes.
                return (long)(Size / 1.33);
            }

            return Size;
        }

        /// <summary>
        /// Gets true if the batch data can be (should) treated as file
        /// </summary>
        /// <returns></returns>
        internal bool IsFile()
        {
            // A part counts as a file only when FileName is non-empty.
            return !string.IsNullOrEmpty(FileName);
        }
    }
}
