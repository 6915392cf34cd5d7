/*
 * Answers questions about one attachment by looking in its MAPI property collection and in its own
 * attributes, decoding text with the encoding resolved through TnefItem. Data, file name and
 * content type each try a preferred source and then fall back. Object data is unwrapped from a
 * compound file when the attach method is OLE. GetMapiProps hands the Attachment attribute to the
 * base class, which builds Properties from it.
 */
using Limilabs.Mail;
using OpenMcdf;
using MapiIntProperty = Limilabs.Mail.Rtf.Integer32Part;
using MapiObjectProperty = Limilabs.Mail.Rtf.ObjectPart;
using MapiProps = Limilabs.Mail.Rtf.PropertiesAttribute;
using PropertyId = Limilabs.Mail.Rtf.Group;
using TnefDateValue = Limilabs.Mail.Rtf.DateAttribute;
using TnefStringValue = Limilabs.Mail.Rtf.TextAttribute;
using TnefValue = Limilabs.Mail.Rtf.AttributeValue;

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
        // Never returns null: an empty array is returned when neither the object property nor the
        // data attribute is present.
        return this.GetDataFromProperties() ?? this.GetDataFromAttribute() ?? new byte[0];
    }
    private byte[] GetDataFromProperties() {
        MapiObjectProperty property = base.Properties.Find<MapiObjectProperty>(PropertyId.AttachDataObject);
        if (property == null) {
            return null;
        }
        byte[] data = property.Data;
        // For OLE attachments the property holds a compound file, and a named stream inside it
        // replaces the bytes. If opening or reading that file fails, the error is logged and the
        // property bytes are returned unchanged.
        if (this.IsOle()) {
            try {
                using (RootStorage file = RootStorage.Open(new System.IO.MemoryStream(data))) {
                    data = Mail.StreamUtils.ReadToEnd(file.OpenStream(Constants.Get("")));
                }
            } catch (System.Exception e) {
                Limilabs.Client.Log.Write(Constants.Get("") + e.Message);
            }
        }
        return data;
    }
    public System.Nullable<AttachMethod> GetAttachMethod() {
        MapiIntProperty property = base.Properties.Find<MapiIntProperty>(PropertyId.AttachMethod);
        if (property == null) {
            return null;
        }
        return (AttachMethod)property.Value;
    }
    public bool IsOle() {
        // A missing attach method property is compared as the enum's zero value.
        return this.GetAttachMethod().GetValueOrDefault() == AttachMethod.Ole;
    }
    private byte[] GetDataFromAttribute() {
        return this.FindAttribute<TnefValue>(AttributeId.AttachData)?.GetData();
    }
    public string GetFileName() {
        // The long file name property wins, and the title attribute is used only when that
        // property is absent.
        return this.GetLongFileName() ?? this.GetTitle();
    }
    private string GetTitle() {
        return this.FindAttribute<TnefStringValue>(AttributeId.AttachTitle)?.GetText(base.ContentEncoding);
    }
    private string GetLongFileName() {
        return base.Properties.Find(PropertyId.AttachLongFileName, base.ContentEncoding);
    }
    public string GetDisplayName() {
        return base.Properties.Find(PropertyId.DisplayName, base.ContentEncoding);
    }
    public string GetContentId() {
        return base.Properties.Find(PropertyId.AttachContentId, base.ContentEncoding);
    }
    public string GetContentLocation() {
        return base.Properties.Find(PropertyId.AttachContentLocation, base.ContentEncoding);
    }
    public string GetMimeTag() {
        return base.Properties.Find(PropertyId.AttachMimeTag, base.ContentEncoding);
    }
    public Limilabs.Mail.Headers.ContentType GetContentType() {
        // Embedded messages are reported as TNEF content whatever their MIME tag says. For other
        // attachments the MIME tag is parsed, giving null when it is absent.
        if (this.GetAttachMethod().GetValueOrDefault() == AttachMethod.EmbeddedMessage) {
            return Limilabs.Mail.Headers.ContentType.ApplicationMsTnef;
        }
        string mimeTag = this.GetMimeTag();
        if (mimeTag == null) {
            return null;
        }
        return Limilabs.Mail.Headers.ContentType.Parse(mimeTag);
    }
    public System.Nullable<int> GetRenderingPosition() {
        // Null when the rendering position property is missing, otherwise its 32-bit value.
        return base.Properties.Find<MapiIntProperty>(PropertyId.RenderingPosition)?.Value;
    }
    protected override MapiProps GetMapiProps() {
        return this.FindAttribute<MapiProps>(AttributeId.Attachment);
    }
}
