/*
 * The shared base for the message and its attachments. It keeps attributes in arrival order and
 * exposes the MAPI property collection that a subclass picks out of them. It also resolves the
 * text encoding, climbing through Parent from an attachment to its message.
 */
using Limilabs.Mail;
using MapiPropertyCollection = Limilabs.Mail.Rtf.ControlWordCollection;
using MapiProps = Limilabs.Mail.Rtf.PropertiesAttribute;
using TnefCodePage = Limilabs.Mail.Rtf.CodePageAttribute;
using TnefValue = Limilabs.Mail.Rtf.AttributeValue;

internal abstract class TnefItem {
    private TnefItem parent;
    private readonly System.Collections.Generic.List<TnefValue> attributes;
    private MapiPropertyCollection properties;
    protected abstract MapiProps GetMapiProps();
    public TnefItem Parent {
        get {
            return this.parent;
        }
        set {
            this.parent = value;
        }
    }
    public System.Collections.Generic.List<TnefValue> Attributes {
        get {
            return this.attributes;
        }
    }
    public MapiPropertyCollection Properties {
        get {
            // Built on first access and then cached, so attributes added afterwards are not
            // consulted. If the subclass finds no property attribute, an empty collection is
            // cached.
            if (this.properties != null) {
                return this.properties;
            }
            MapiProps mapiProps = GetMapiProps();
            this.properties = mapiProps == null ? new MapiPropertyCollection() : mapiProps.Properties;
            return this.properties;
        }
    }
    public System.Text.Encoding ContentEncoding {
        get {
            // Encoding priority is the OEM code page attribute, then the properties' encoding,
            // then the parent's resolved encoding. Encodings.Default is used only at a root that
            // has neither of the first two.
            System.Text.Encoding encoding = this.CodePageEncoding;
            if (encoding == null) {
                encoding = this.Properties.Encoding;
                if (encoding == null) {
                    if (this.Parent == null) {
                        return Encodings.Default;
                    }
                    encoding = this.Parent.ContentEncoding;
                }
            }
            return encoding;
        }
    }
    public System.Text.Encoding CodePageEncoding {
        get {
            TnefCodePage codePage = this.FindAttribute<TnefCodePage>(AttributeId.OemCodePage);
            if (codePage != null) {
                return codePage.GetEncoding();
            }
            return null;
        }
    }
    protected TnefItem() {
        this.attributes = new System.Collections.Generic.List<TnefValue>();
    }
    public void AddAttribute(TnefValue attribute) {
        this.Attributes.Add(attribute);
    }
    protected T FindAttribute<T>(AttributeId id) where T : TnefValue {
        // Returns the first attribute with the id, or null if there is none. A match of a
        // different type makes the cast throw.
        return (T)this.Attributes.Find(new System.Predicate<TnefValue>((TnefValue x) => {
            return x.Id == id;
        } ));
    }
}
