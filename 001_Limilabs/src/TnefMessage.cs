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
                string text = property.GetValue<MapiTextValue>().GetText(Encodings.Ascii);
                if (text != null) {
                    return text;
                }
            }
            attribute = this.FindAttribute<TnefValue>(AttributeId.MessageClass);
            if (attribute != null) {
                string value = attribute.GetString(Encodings.Ascii);
                return new MessageClassMapper().Map(value);
            }
            return null;
        }
    }
    public string InternetMessageId {
        get {
            return base.Properties.GetString(PropertyId.InternetMessageId, Encodings.Ascii) ?? base.Properties.GetString(PropertyId.MessageId, Encodings.Ascii);
        }
    }
    public string InReplyTo {
        get {
            return base.Properties.GetString(PropertyId.InReplyToId, Encodings.Ascii);
        }
    }
    public bool IsSchedule {
        get {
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
        return base.Properties.GetString(PropertyId.Subject, base.ContentEncoding);
    }
    public string GetMessageId() {
        TnefStringValue value = this.FindAttribute<TnefStringValue>(AttributeId.MessageId);
        if (value == null) {
            return null;
        }
        return value.GetString(base.ContentEncoding);
    }
    public string GetSubject() {
        TnefStringValue value = this.FindAttribute<TnefStringValue>(AttributeId.Subject);
        if (value == null) {
            return this.GetSubjectFromProperties();
        }
        return value.GetString(base.ContentEncoding);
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
        if (table == null) {
            return recipients;
        }
        DataReader reader = new DataReader(table.GetBytes());
        ushort count = (ushort)reader.ReadUInt32();
        for (int i = 0; i < count; i++) {
            MapiPropertyCollection properties = new MapiPropertyReader(reader).Read();
            TnefRecipient recipient = new TnefRecipient();
            recipient.Type = (RecipientType)properties.Get<MapiIntProperty>(PropertyId.RecipientType).Value;
            recipient.Address = properties.GetString(PropertyId.EmailAddress, base.ContentEncoding);
            recipient.Name = properties.GetString(PropertyId.DisplayName, base.ContentEncoding);
            recipient.AddressType = properties.GetString(PropertyId.AddressType, base.ContentEncoding);
            recipients.Add(recipient);
        }
        return recipients;
    }
    public string GetHtmlBody() {
        return base.Properties.GetString(PropertyId.BodyHtml, base.Properties.Encoding ?? base.ContentEncoding);
    }
    public string GetRtfBody() {
        MapiBinary rtf = base.Properties.Get<MapiBinary>(PropertyId.RtfCompressed);
        if (rtf == null) {
            return null;
        }
        byte[] data = CompressedRtf.TryDecompress(rtf.Data);
        if (data == null) {
            return null;
        }
        return base.ContentEncoding.GetString(data);
    }
    public void AddAttachment(TnefAttachment attachment) {
        attachment.Parent = this;
        this.Attachments.Add(attachment);
    }
    protected override MapiProps GetMapiProps() {
        return this.FindAttribute<MapiProps>(AttributeId.MessageProperties);
    }
}
