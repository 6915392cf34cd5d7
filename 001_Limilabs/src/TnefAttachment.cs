internal class TnefAttachment : TnefItem {
    public System.Nullable<System.DateTime> GetCreationDate() {
        TnefDateValue date = this.FindAttribute<TnefDateValue>(AttributeId.DateCreated);
        if (date == null) {
            return null;
        }
        return date.GetDate();
    }
    public System.Nullable<System.DateTime> GetModificationDate() {
        TnefDateValue date = this.FindAttribute<TnefDateValue>(AttributeId.DateModified);
        if (date == null) {
            return null;
        }
        return date.GetDate();
    }
    public byte[] GetData() {
        return this.GetDataFromProperties() ?? this.GetDataFromAttribute() ?? new byte[0];
    }
    private byte[] GetDataFromProperties() {
        MapiObjectProperty property = base.Properties.Get<MapiObjectProperty>(PropertyId.AttachDataObject);
        if (property == null) {
            return null;
        }
        byte[] data = property.Value;
        if (this.IsOle()) {
            try {
                using (CompoundFile file = new CompoundFile(new System.IO.MemoryStream(data))) {
                    data = file.RootStorage.GetStream(Constants.Get("")).Data;
                }
            } catch (System.Exception e) {
                Limilabs.Mail.Log.Warning(Constants.Get("") + e.Message);
            }
        }
        return data;
    }
    public System.Nullable<AttachMethod> GetAttachMethod() {
        MapiIntProperty property = base.Properties.Get<MapiIntProperty>(PropertyId.AttachMethod);
        if (property == null) {
            return null;
        }
        return (AttachMethod)property.Value;
    }
    public bool IsOle() {
        return this.GetAttachMethod().GetValueOrDefault() == AttachMethod.Ole;
    }
    private byte[] GetDataFromAttribute() {
        return this.FindAttribute<TnefValue>(AttributeId.AttachData)?.GetBytes();
    }
    public string GetFileName() {
        return this.GetLongFileName() ?? this.GetTitle();
    }
    private string GetTitle() {
        return this.FindAttribute<TnefStringValue>(AttributeId.AttachTitle)?.GetString(base.ContentEncoding);
    }
    private string GetLongFileName() {
        return base.Properties.GetString(PropertyId.AttachLongFileName, base.ContentEncoding);
    }
    public string GetDisplayName() {
        return base.Properties.GetString(PropertyId.DisplayName, base.ContentEncoding);
    }
    public string GetContentId() {
        return base.Properties.GetString(PropertyId.AttachContentId, base.ContentEncoding);
    }
    public string GetContentLocation() {
        return base.Properties.GetString(PropertyId.AttachContentLocation, base.ContentEncoding);
    }
    public string GetMimeTag() {
        return base.Properties.GetString(PropertyId.AttachMimeTag, base.ContentEncoding);
    }
    public Limilabs.Mail.Headers.ContentType GetContentType() {
        if (this.GetAttachMethod().GetValueOrDefault() == AttachMethod.EmbeddedMessage) {
            return Limilabs.Mail.Headers.ContentType.ApplicationVndMsTnef;
        }
        string mimeTag = this.GetMimeTag();
        if (mimeTag == null) {
            return null;
        }
        return Limilabs.Mail.Headers.ContentType.Parse(mimeTag);
    }
    public System.Nullable<int> GetRenderingPosition() {
        return base.Properties.Get<MapiIntProperty>(PropertyId.RenderingPosition)?.Value;
    }
    protected override MapiProps GetMapiProps() {
        return this.FindAttribute<MapiProps>(AttributeId.Attachment);
    }
}
