using System;
using Limilabs.Mail.Apple;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/applefile part: a Macintosh file in AppleSingle form (RFC 1740), whose
    /// data fork is the real file.
    /// </summary>
    [Serializable]
    public class MimeAppleSingle : MimeData
    {
        internal MimeAppleSingle(HeaderCollection headers)
            : base(headers)
        {
        }

        /// <summary>
        /// The data fork as a part named by the file's real name; null when there is no data fork
        /// (an AppleDouble header).
        /// </summary>
        internal MimeData GetRealData()
        {
            AppleSingle apple = new AppleSingleParser().Parse(Data);
            Entry dataFork = apple.Entries.Find(x => x.EntryId == EntryId.DataFork);
            if (dataFork == null)
                return null;

            Entry realName = apple.Entries.Find(x => x.EntryId == EntryId.RealName);
            MimeData data = new MimeFactory().CreateMimeData();
            data.Data = dataFork.Data;
            data.FileName = realName == null ? FileName : System.Text.Encoding.ASCII.GetString(realName.Data);
            data.ContentDisposition.Value = ContentDisposition.Value;
            return data;
        }
    }
}
