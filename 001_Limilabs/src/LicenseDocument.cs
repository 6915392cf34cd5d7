/*
 * Wraps a parsed XmlDocument; Parse loads XML text, so malformed input makes LoadXml throw
 * XmlException and no instance is returned.
 */
using System.Xml;

[___0__(41)]
class LicenseDocument {
    private XmlDocument document;

    public XmlDocument Document {
        get { return document; }
        set { document = value; }
    }

    public static LicenseDocument Parse(string xml) {
        var parsed = new XmlDocument();
        parsed.LoadXml(xml);
        return new LicenseDocument { Document = parsed };
    }
}
