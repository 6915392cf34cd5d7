/*
 * Turns a stream into a TnefMessage. It reads the header, then routes each attribute by level to
 * the message or to the current attachment until the stream ends. The BinaryReader is created
 * once, so a second parse on the same instance continues from where the first stopped.
 */
using Limilabs.Mail;
using TnefValueFactory = Limilabs.Mail.Rtf.AttributeValueFactory;

internal class TnefParser {
    private readonly System.IO.BinaryReader reader;
    public TnefParser(System.IO.Stream stream) {
        this.reader = new System.IO.BinaryReader(stream, Encodings.Ascii);
    }
    public TnefMessage ParseLenient() {
        try {
            // Lenient mode logs checksum mismatches instead of throwing, and any exception here is
            // logged and returned as null.
            return Parse(new TnefReader(this.reader){Lenient = true});
        } catch (System.Exception e) {
            Limilabs.Client.Log.Write(e.Message);
            return null;
        }
    }
    public TnefMessage Parse() {
        return Parse(new TnefReader(this.reader));
    }
    private static TnefMessage Parse(TnefReader tnefReader) {
        tnefReader.ReadHeader();
        TnefMessage message = new TnefMessage();
        TnefAttachment attachment = null;
        while (true) {
            TnefAttribute attribute = tnefReader.ReadAttribute();
            if (attribute == null) {
                break;
            }
            // Message-level attributes go straight to the message and attachment-level ones fall
            // through below. Attributes at any other level are ignored.
            switch (attribute.Level) {
            case AttributeLevel.Message:
                message.AddAttribute(TnefValueFactory.Create(attribute));
                continue;
            case AttributeLevel.Attachment:
                break;
            default:
                continue;
            }
            // The render-data attribute flushes the previous attachment and opens a new one, but
            // is not stored itself. An attachment attribute seen before any render-data attribute
            // is an error.
            if (attribute.Id == AttributeId.AttachRenderData) {
                if (attachment != null) {
                    message.AddAttachment(attachment);
                }
                attachment = new TnefAttachment();
            } else {
                if (attachment == null) {
                    throw new System.Exception(Constants.Get(""));
                }
                attachment.AddAttribute(TnefValueFactory.Create(attribute));
            }
        }
        if (attachment != null) {
            message.AddAttachment(attachment);
        }
        return message;
    }
}
