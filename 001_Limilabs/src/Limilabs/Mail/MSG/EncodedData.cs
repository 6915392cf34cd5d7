/*
 * Pairs raw bytes with the MIME transfer encoding used to write them out. Without an explicit
 * encoding, the constructor detects one from the bytes. Decode goes the other way: it runs an
 * encoded source through the decoder for its declared encoding and stores that encoding with the
 * decoded bytes. Encode and EstimateSize both use the stored encoding, so the encoding chosen at
 * construction decides both the output and the size estimate.
 */
using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MSG;

[Serializable]
internal class EncodedData
{
    private readonly RawData _data;

    private readonly MimeEncoding _encoding;

    public RawData Data => _data;

    public MimeEncoding TransferEncoding => _encoding;

    public EncodedData() : this(new RawData())
    {
    }

    public EncodedData(RawData data) : this(data, null)
    {
    }

    public EncodedData(RawData data, MimeEncoding? encoding)
    {
        Check.NotNull(data, "");

        _data = data;
        _encoding = encoding ?? EncoderFactory.DetectEncoding(data.Bytes);
    }

    public static EncodedData Decode(ByteSource source, MimeEncoding encoding)
    {
        Check.NotNull(source, "");
        Check.NotNull(encoding, "");

        // The encoding is corrected before decoding, so the stored encoding is the one actually
        // used to decode.
        encoding = FixEncoding(source, encoding);

        return new EncodedData(new EncoderFactory().Create(encoding).Decode(source), encoding);
    }

    /// <summary>
    /// Checks up to the first 255 bytes. If CharHelper counts any of them as eight-bit, a declared
    /// Base64, quoted-printable or UU encoding becomes 8bit. The loop runs to the end even after a
    /// match, which only assigns the same value again.
    /// </summary>
    private static MimeEncoding FixEncoding(ByteSource source, MimeEncoding encoding)
    {
        if (encoding == MimeEncoding.Base64 || encoding == MimeEncoding.QuotedPrintable ||
            encoding == MimeEncoding.UUE || encoding == MimeEncoding.XUUE)
        {
            for (int i = 0; i < Math.Min(255, source.Length); i++)
            {
                if (!CharHelper.IsEightBit(source[i])) continue;
                
                encoding = MimeEncoding.Bit8;
            }
        }

        return encoding;
    }

    public byte[] Encode()
    {
        return new EncoderFactory().Create(TransferEncoding).EncodeAsBytes(Data);
    }

    public int EstimateSize()
    {
        return (int)(MimeEncoding.GetSizeRatio(TransferEncoding) * Data.Bytes.Length);
    }
}
