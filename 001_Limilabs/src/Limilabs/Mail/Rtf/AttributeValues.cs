/*
 * Wraps raw TNEF attributes in typed views. Most views decode their bytes on demand, while
 * property blocks and address triples are decoded at construction. AttributeValueFactory.Create
 * picks the view from the attribute's type, and for byte attributes also from its id. Anything
 * else falls back to the plain AttributeValue, which only exposes the raw data, text and id. The
 * decoders read little-endian integers by hand, and PropertiesAttribute hands its bytes to
 * RtfParser to get a ControlWordCollection.
 */
using System;
using System.IO;
using System.Text;
using RtfReader = Mail.IO.LittleEndianReader;
using TnefAttributeId = AttributeId;
using TnefAttributeType = AttributeType;

namespace Limilabs.Mail.Rtf;

/// <summary>
/// Base view whose accessors forward to the wrapped attribute without decoding anything.
/// </summary>
internal class AttributeValue
{
    private readonly TnefAttribute attribute;

    protected TnefAttribute Attribute => attribute;

    public TnefAttributeId Id => Attribute.Id;

    public AttributeValue(TnefAttribute attribute)
    {
        this.attribute = attribute;
    }

    public byte[] GetData()
    {
        return Attribute.Data;
    }

    public override string ToString()
    {
        return Attribute.ToString();
    }

    public string GetText(Encoding encoding)
    {
        return Attribute.GetString(encoding);
    }
}

internal class AttributeValueFactory
{
    /// <summary>
    /// A byte attribute gets the base view unless its id is one of the three listed, and any type
    /// not listed also gets the base view.
    /// </summary>
    public static AttributeValue Create(TnefAttribute attribute)
    {
        switch (attribute.Type)
        {
            case TnefAttributeType.Triples:
                return new TriplesAttribute(attribute);
            case TnefAttributeType.String:
            case TnefAttributeType.Text:
                return new TextAttribute(attribute);
            case TnefAttributeType.Date:
                return new DateAttribute(attribute);
            case TnefAttributeType.Byte:
                switch (attribute.Id)
                {
                    case TnefAttributeId.MessageProperties:
                    case TnefAttributeId.Attachment:
                        return new PropertiesAttribute(attribute);
                    case TnefAttributeId.OemCodePage:
                        return new CodePageAttribute(attribute);
                    default:
                        return new AttributeValue(attribute);
                }
            default:
                return new AttributeValue(attribute);
        }
    }
}

internal class TextAttribute : AttributeValue
{
    public TextAttribute(TnefAttribute attribute) : base(attribute)
    {
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Id, GetText(Encodings.Default));
    }
}

internal class DateAttribute : AttributeValue
{
    public DateAttribute(TnefAttribute attribute) : base(attribute)
    {
    }

    /// <summary>
    /// Reads six 16-bit little-endian words in the order year, month, day, hour, minute, second.
    /// The DateTime constructor throws if any of them is out of range, and data shorter than 12
    /// bytes throws on indexing.
    /// </summary>
    public DateTime GetDate()
    {
        byte[] data = Attribute.Data;
        return new DateTime(
            ReadWord(data, 0),
            ReadWord(data, 2),
            ReadWord(data, 4),
            ReadWord(data, 6),
            ReadWord(data, 8),
            ReadWord(data, 10));
    }

    private static int ReadWord(byte[] data, int offset)
    {
        // Low byte first: the bytes 0x0C,0x00 give 12, and 0x01,0x02 give 0x0201 = 513.
        return data[offset] + (data[offset + 1] << 8);
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Id, GetDate());
    }
}

internal class CodePageAttribute : AttributeValue
{
    public CodePageAttribute(TnefAttribute attribute) : base(attribute)
    {
    }

    public Encoding GetEncoding()
    {
        byte[] data = Attribute.Data;
        // Builds a 32-bit little-endian number from the first four bytes, so 0x01,0x02,0x00,0x00
        // gives 513, and hands it to CodePageResolver unchanged.
        int codePage = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
        return new CodePageResolver().GetEncoding(codePage);
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Id, GetEncoding().WebName);
    }
}

internal class PropertiesAttribute : AttributeValue
{
    private readonly ControlWordCollection properties;

    internal ControlWordCollection Properties => properties;

    public PropertiesAttribute(TnefAttribute attribute) : base(attribute)
    {
        // Parsing is eager, so malformed property data makes this constructor, and with it
        // AttributeValueFactory.Create, throw.
        RtfParser parser = new RtfParser(new RtfReader(new MemoryStream(attribute.Data)));
        properties = parser.Parse();
    }
}

internal class TriplesAttribute : AttributeValue
{
    private readonly string displayName;
    private readonly string addressType;
    private readonly string address;

    public string DisplayName => displayName;

    public string AddressType => addressType;

    public string Address => address;

    public TriplesAttribute(TnefAttribute attribute) : base(attribute)
    {
        RtfReader reader = new RtfReader(attribute.Data);
        // The first two 16-bit fields are read and discarded, and the next two give the byte
        // lengths of the name and the address.
        reader.ReadUInt16();
        reader.ReadUInt16();
        ushort nameLength = reader.ReadUInt16();
        ushort addressLength = reader.ReadUInt16();
        // The last byte of each field is left out of decoding as a terminator, so a name length of
        // 6 decodes 5 bytes.
        displayName = Encodings.Default.GetString(reader.ReadBytes(nameLength), 0, nameLength - 1);
        // Split with a limit of 2 cuts only at the first colon, so "SMTP:x:y" gives type "SMTP"
        // and address "x:y". Text without any colon yields one element, and reading the second
        // element then throws.
        string[] addressParts = Encodings.Default.GetString(reader.ReadBytes(addressLength), 0, addressLength - 1)
            .Split(new char[] { ':' }, 2);
        addressType = addressParts[0];
        address = addressParts[1];
        reader.ReadBytes(8L);
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}, {2}:{3}", Id, DisplayName, AddressType, Address);
    }
}
