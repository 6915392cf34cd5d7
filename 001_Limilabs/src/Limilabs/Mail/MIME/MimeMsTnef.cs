using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/ms-tnef part (winmail.dat), kept as data.
    /// </summary>
    [Serializable]
    public class MimeMsTnef : MimeData
    {
        internal MimeMsTnef(HeaderCollection headers)
            : base(headers)
        {
        }
    }
}
