/*
 * Reads typed property values from a little-endian stream. PartReader maps a property type to a
 * Part subclass and calls its Read straight away. Each subclass consumes the bytes its type
 * occupies and leaves the reader at the next value. Fixed types take 4, 8 or 16 bytes, while
 * strings, binary data and objects carry a 32-bit length and are padded to a multiple of 4.
 * BinaryPart also holds the padding and NUL-stripping helpers that the other length-prefixed parts
 * share.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using ControlWordType = MapiPropertyType;
using ITextPart = ITextSource;
using RtfReader = Mail.IO.LittleEndianReader;

namespace Limilabs.Mail.Rtf;

class PartReader
{
    private readonly RtfReader reader;

    public PartReader(RtfReader r)
    {
        reader = r;
    }

    public Part ReadPart(ControlWordType wordType)
    {
        Part part = CreatePart(wordType);
        part.Read(reader);
        return part;
    }

    private Part CreatePart(ControlWordType wordType)
    {
        // Integer16 is read as 4 bytes, like the Boolean layout of 2 value bytes plus 2 padding
        // bytes. Any type not listed throws, which aborts RtfParser.Parse.
        return wordType switch
        {
            ControlWordType.Null => new ZeroPart(),
            ControlWordType.Long => new Integer32Part(),
            ControlWordType.Boolean => new BooleanPart(),
            ControlWordType.Integer16 or
            ControlWordType.Float or
            ControlWordType.Error => new FixedSizePart(4),
            ControlWordType.SysTime => new TimeStampPart(),
            ControlWordType.Double or
            ControlWordType.Currency or
            ControlWordType.AppTime or
            ControlWordType.LongLong => new FixedSizePart(8),
            ControlWordType.ClassId => new GuidPart(),
            ControlWordType.Unicode => new UnicodeStringPart(),
            ControlWordType.String8 => new String8Part(),
            ControlWordType.Binary => new BinaryPart(),
            ControlWordType.Object => new ObjectPart(),
            _ => throw new Exception("Unknown part type: " + wordType)
        };
    }
}

/// <summary>
/// PartReader creates one subclass instance per stored value and fills it through Read.
/// </summary>
internal abstract class Part
{
    public abstract void Read(RtfReader r);
}

class ZeroPart : Part
{
    /// <summary>
    /// Null values occupy no bytes in the stream.
    /// </summary>
    public override void Read(RtfReader r)
    {
    }
}

class Integer32Part : Part
{
    public int Value { get; private set; }

    public override void Read(RtfReader r)
    {
        Value = r.ReadInt32();
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

class BooleanPart : Part
{
    public bool Value { get; private set; }

    public override void Read(RtfReader r)
    {
        // Any non-zero 16-bit value becomes true, and the two bytes after it are padding.
        Value = Convert.ToBoolean(r.ReadUInt16());
        r.ReadBytes(2L);
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

class GuidPart : Part
{
    public Guid Value { get; private set; }

    public override void Read(RtfReader r)
    {
        // Guid(byte[]) follows the .NET byte order, so the first three GUID fields are taken as
        // little-endian.
        Value = new Guid(r.ReadBytes(16L));
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

class FixedSizePart : Part
{
    private readonly int size;

    public byte[] Value { get; private set; }

    public FixedSizePart(int size)
    {
        this.size = size;
    }

    public override void Read(RtfReader r)
    {
        Value = r.ReadBytes(size);
    }

    public override string ToString()
    {
        return string.Format("Bytes: {0}, Value: {1}", Value.Length.ToString(), Encodings.Default.GetString(Value));
    }
}

class TimeStampPart : Part
{
    public DateTime Value { get; private set; }

    public override void Read(RtfReader r)
    {
        // Reads a 64-bit Windows file time as UTC, and FromFileTimeUtc throws for negative or
        // too-large values.
        Value = DateTime.FromFileTimeUtc(r.ReadInt64());
    }

    public override string ToString()
    {
        return Value.ToString(CultureInfo.InvariantCulture);
    }
}

class BinaryPart : Part, ITextPart
{
    public byte[] Data { get; private set; }

    public override void Read(RtfReader r)
    {
        // The unsigned length is cast to int, so lengths of 2^31 or more turn negative and are
        // rejected below before reaching ReadBytes.
        int length = (int)r.ReadUInt32();
        if (length < 0)
            throw new InvalidDataException("Invalid binary property length: " + length);
        Data = r.ReadBytes(length);
        SkipPadding(r, length);
    }

    internal static void SkipPadding(RtfReader r, int length)
    {
        // Values are aligned to 4 bytes: a length of 5 is followed by 3 padding bytes, and a
        // length of 8 by none.
        if (length % 4 != 0)
        {
            int padding = 4 - length % 4;
            r.ReadBytes(padding);
        }
    }

    public override string ToString()
    {
        return string.Format("Bytes: {0}, Value: {1}", Data.Length.ToString(), GetText(Encodings.Default));
    }

    internal static string RemoveNulls(string text)
    {
        // Null, empty and NUL-free strings are returned as they are, without building a copy.
        if (string.IsNullOrEmpty(text) || !text.Contains("\0"))
            return text;

        StringBuilder builder = new StringBuilder();
        foreach (char c in text)
        {
            if (c != '\0')
                builder.Append(c);
        }
        return builder.ToString();
    }

    public string GetText(Encoding encoding)
    {
        // NUL characters, such as a terminator stored in the data, are removed after decoding.
        return RemoveNulls(encoding.GetString(Data));
    }
}

class String8Part : BinaryPart
{
    public override string ToString()
    {
        // Reads exactly like BinaryPart and differs only in rendering its bytes as text.
        return GetText(Encodings.Default);
    }
}

class ObjectPart : Part, ITextPart
{
    public Guid ClassId { get; private set; }
    public byte[] Data { get; private set; }

    public override void Read(RtfReader r)
    {
        // The length covers the 16-byte class id plus the data, so 20 means 4 data bytes. Shorter
        // lengths, including any made negative by the cast, are rejected.
        var propertyLength = (int) r.ReadUInt32();
        if (propertyLength < 16)
            throw new InvalidDataException("Invalid object property length: " + propertyLength);
        ClassId = new Guid(r.ReadBytes(16L));
        Data = r.ReadBytes(propertyLength - 16);
        // Padding is computed from the full length, class id included.
        BinaryPart.SkipPadding(r, propertyLength);
    }

    public override string ToString()
    {
        return string.Format("Bytes: {0}, Value: {1}", Data.Length.ToString(), GetText(Encodings.Default));
    }

    public string GetText(Encoding encoding)
    {
        return BinaryPart.RemoveNulls(encoding.GetString(Data));
    }
}

class UnicodeStringPart : Part, ITextPart
{
    public string Value { get; private set; }

    public override void Read(RtfReader r)
    {
        int length = (int)r.ReadUInt32();
        if (length < 0)
            throw new InvalidDataException("Invalid string property length: " + length);
        // Decoded with Encodings.Unicode whatever encoding is later passed to GetText, and NULs
        // are stripped here once.
        Value = BinaryPart.RemoveNulls(Encodings.Unicode.GetString(r.ReadBytes(length)));
        BinaryPart.SkipPadding(r, length);
    }

    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// The encoding argument is ignored because the text was already decoded in Read.
    /// </summary>
    public string GetText(Encoding encoding)
    {
        return Value;
    }
}
