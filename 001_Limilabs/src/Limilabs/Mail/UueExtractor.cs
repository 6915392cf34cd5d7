/*
 * Converts UUE blocks found in a text part into inline MIME data parts. A null text part yields an
 * empty list. With RemoveInlined set, the part's Text is replaced by the parser's stripped output,
 * but only when at least one block was found.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.Headers;
    using Limilabs.Mail.MIME;
    using System.Collections.Generic;

    internal class UueExtractor
    {
        public bool RemoveInlined { get; set; }

        public List<MimeData> Extract(MimeText text)
        {
            if (text == null)
                return new List<MimeData>();

            UueParseResult result = new UueParser { RemoveInlined = RemoveInlined }.Parse(text.Text);

            if (RemoveInlined && result.Items.Count > 0)
            {
                text.Text = result.Text;
            }

            return result.Items.ConvertAll(x => CreateMimeData(x));
        }

        /// <summary>
        /// Each part is marked inline and UUE-encoded, and flagged with XUue2Mime so it can be told
        /// apart from parts that came from real MIME structure.
        /// </summary>
        static MimeData CreateMimeData(UueData uue)
        {
            MimeData data = new MimeFactory().CreateMimeData();
            data.ContentDisposition.Value = MimeDisposition.Inline;
            data.FileName = uue.FileName;
            data.Data = uue.Data;
            data.XUue2Mime = true;
            data.ContentTransferEncoding = MimeEncoding.UUE;
            return data;
        }
    }
}
