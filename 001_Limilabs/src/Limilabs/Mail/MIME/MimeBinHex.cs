using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/mac-binhex40 part: a Macintosh file in BinHex 4.0. It is not decoded: the
    /// BinHex decoder (BinHexDecoder in BusinessCard/Limilabs.Mail.cs) has its alphabet and
    /// header mark blanked, so the real data is the part as it came.
    /// </summary>
    [Serializable]
    public class MimeBinHex : MimeData
    {
        internal MimeBinHex(HeaderCollection headers)
            : base(headers)
        {
        }

        internal MimeData GetRealData()
        {
            return this;
        }
    }
}
