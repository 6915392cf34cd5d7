/*
 * Exposes a parsed message: identifiers, subject, sender, recipients and bodies, plus the
 * attachments collected alongside. Values come from the message's MAPI properties or its top-level
 * attributes, and most getters try one source before falling back to the other. Text is decoded
 * with the encoding TnefItem resolves. Recipients are decoded from the recipient table on each
 * call, and the RTF body is decompressed through CompressedRtf each time it is requested.
 */
using Limilabs.Mail;
using DataReader = Mail.IO.LittleEndianReader;
using MapiBinary = Limilabs.Mail.Rtf.BinaryPart;
using MapiIntProperty = Limilabs.Mail.Rtf.Integer32Part;
using MapiProperty = Limilabs.Mail.Rtf.ControlWord;
using MapiPropertyCollection = Limilabs.Mail.Rtf.ControlWordCollection;
using MapiPropertyReader = Limilabs.Mail.Rtf.RtfParser;
using MapiProps = Limilabs.Mail.Rtf.PropertiesAttribute;
using MapiTextValue = ITextSource;
using PropertyId = Limilabs.Mail.Rtf.Group;
using TnefAddressValue = Limilabs.Mail.Rtf.TriplesAttribute;
using TnefStringValue = Limilabs.Mail.Rtf.TextAttribute;
using TnefValue = Limilabs.Mail.Rtf.AttributeValue;
using Utility = StringUtils;

internal class TnefMessage : TnefItem {
    private readonly System.Collections.Generic.List<TnefAttachment> attachments;
    public System.Collections.Generic.List<TnefAttachment> Attachments {
        get {
            return this.attachments;
        }
    }
    public string MessageClass {
        get {
            MapiProperty property = base.Properties.Find(PropertyId.MessageClass);
            TnefValue attribute;
            if (property != null) {
                // Text from the property is returned as it is; only the attribute's text below
                // goes through MessageClassMapper.
                string text = property.GetFirst<MapiTextValue>().GetText(Encodings.Ascii);
                if (text != null) {
                    return text;
                }
            }
            attribute = this.FindAttribute<TnefValue>(AttributeId.MessageClass);
            if (attribute != null) {
                string value = attribute.GetText(Encodings.Ascii);
                // The mapper passes a null value through as null.
                return new MessageClassMapper().Map(value);
            }
            return null;
        }
    }
    public string InternetMessageId {
        get {
            // Falls back to the message id property when the internet message id is absent.
            return base.Properties.Find(PropertyId.InternetMessageId, Encodings.Ascii) ?? base.Properties.Find(PropertyId.MessageId, Encodings.Ascii);
        }
    }
    public string InReplyTo {
        get {
            return base.Properties.Find(PropertyId.InReplyToId, Encodings.Ascii);
        }
    }
    public bool IsSchedule {
        get {
            // Each of these predicates recomputes MessageClass and compares it case-insensitively.
            // The schedule check matches by prefix, and the others match the whole value.
            return Utility.StartsWithIgnoreCase(this.MessageClass, Constants.Get("")) || Utility.StartsWithIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsContact {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsTask {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsNote {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsJournal {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsStickyNote {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsDistributionList {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public bool IsReadReceipt {
        get {
            return Utility.EqualsIgnoreCase(this.MessageClass, Constants.Get(""));
        }
    }
    public TnefMessage() {
        this.attachments = new System.Collections.Generic.List<TnefAttachment>();
    }
    public string GetSubjectFromProperties() {
        return base.Properties.Find(PropertyId.Subject, base.ContentEncoding);
    }
    public string GetMessageId() {
        TnefStringValue value = this.FindAttribute<TnefStringValue>(AttributeId.MessageId);
        if (value == null) {
            return null;
        }
        return value.GetText(base.ContentEncoding);
    }
    public string GetSubject() {
        // Unlike GetSubjectFromProperties, this reads the subject attribute first and uses the
        // property only as the fallback.
        TnefStringValue value = this.FindAttribute<TnefStringValue>(AttributeId.Subject);
        if (value == null) {
            return this.GetSubjectFromProperties();
        }
        return value.GetText(base.ContentEncoding);
    }
    public TnefAddress GetFrom() {
        TnefAddressValue from = this.FindAttribute<TnefAddressValue>(AttributeId.From);
        if (from == null) {
            return null;
        }
        return new TnefAddress(){Address = from.Address, Name = from.DisplayName, AddressType = from.AddressType};
    }
    public System.Collections.Generic.List<TnefRecipient> GetRecipients() {
        TnefValue table = this.FindAttribute<TnefValue>(AttributeId.RecipientTable);
        System.Collections.Generic.List<TnefRecipient> recipients = new System.Collections.Generic.List<TnefRecipient>();
        // A message with no recipient table gives an empty list rather than null.
        if (table == null) {
            return recipients;
        }
        DataReader reader = new DataReader(table.GetData());
        // The count is stored in 32 bits but truncated to 16, so only its low 16 bits decide how
        // many rows are read.
        ushort count = (ushort)reader.ReadUInt32();
        for (int i = 0; i < count; i++) {
            // Rows are parsed back to back from the same reader, so each parse must consume
            // exactly one row for the next one to line up.
            MapiPropertyCollection properties = new MapiPropertyReader(reader).Parse();
            TnefRecipient recipient = new TnefRecipient();
            recipient.Type = (RecipientType)properties.Find<MapiIntProperty>(PropertyId.RecipientType).Value;
            // Address, name and address type are all decoded with the message's content encoding.
            recipient.Address = properties.Find(PropertyId.EmailAddress, base.ContentEncoding);
            recipient.Name = properties.Find(PropertyId.DisplayName, base.ContentEncoding);
            recipient.AddressType = properties.Find(PropertyId.AddressType, base.ContentEncoding);
            recipients.Add(recipient);
        }
        return recipients;
    }
    public string GetHtmlBody() {
        // This prefers the properties' own encoding over ContentEncoding, which would consult the
        // OEM code page attribute first.
        return base.Properties.Find(PropertyId.BodyHtml, base.Properties.Encoding ?? base.ContentEncoding);
    }
    public string GetRtfBody() {
        MapiBinary rtf = base.Properties.Find<MapiBinary>(PropertyId.RtfCompressed);
        if (rtf == null) {
            return null;
        }
        // A missing property and any decompression failure both give null. Decompressed bytes are
        // decoded with ContentEncoding.
        byte[] data = CompressedRtf.TryDecompress(rtf.Data);
        if (data == null) {
            return null;
        }
        return base.ContentEncoding.GetString(data);
    }
    public void AddAttachment(TnefAttachment attachment) {
        // Setting Parent lets the attachment fall back to this message's encoding.
        attachment.Parent = this;
        this.Attachments.Add(attachment);
    }
    protected override MapiProps GetMapiProps() {
        // The MessageProperties attribute supplies the collection behind base.Properties.
        return this.FindAttribute<MapiProps>(AttributeId.MessageProperties);
    }
}
