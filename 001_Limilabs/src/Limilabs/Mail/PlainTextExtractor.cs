/*
 * Produces the mail body as plain text. The body is chosen by preference: plain text, then HTML
 * converted to text, then RTF decoded, else an empty string. Extract(false) returns only that
 * body. Extract(true) appends, with no separator, the text of visual parts of the same kind as the
 * chosen body. HTML visuals go through Html2TextConverter and RTF visuals through RtfDecoder.
 */
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

class PlainTextExtractor {
    readonly IMail mail;

    public PlainTextExtractor(IMail mail) {
        this.mail = mail;
    }

    /// <summary>
    /// Passing false returns only the main body. Passing true also appends visual parts of the same
    /// kind.
    /// </summary>
    public string Extract(bool cleanup) {
        if (!cleanup) {
            return GetHtmlBodyAsText();
        }

        return GetBodyAsTextCleanup();
    }

    private string GetHtmlBodyAsText() {
        if (mail.IsText) {
            return mail.Text;
        }

        if (mail.IsHtml) {
            return mail.GetTextFromHtml();
        }

        if (mail.IsRtf) {
            return mail.GetTextFromRtf();
        }

        return string.Empty;
    }

    #region Private

    private string GetBodyAsTextCleanup() {
        if (mail.IsText) {
            return GetTextBodyAsTextCleanup();
        }

        if (mail.IsHtml) {
            return GetHtmlBodyAsTextCleanup();
        }

        if (mail.IsRtf) {
            return GetRtfBodyAsTextCleanup();
        }

        return string.Empty;
    }

    private string GetTextBodyAsTextCleanup() {
        // The plain body comes first, followed by each plain-text visual in list order.
        var sb = new StringBuilder(mail.Text);
        foreach (var text in GetTextPartsOnly()) {
            sb.Append(text.Text);
        }

        return sb.ToString();
    }

    private string GetHtmlBodyAsTextCleanup() {
        var sb = new StringBuilder(mail.GetTextFromHtml());
        foreach (var text in GetHtmlVisuals(ContentType.TextHtml)) {
            sb.Append(new Tools.Html2TextConverter().GetPlainText(text.Text));
        }

        return sb.ToString();
    }

    private string GetRtfBodyAsTextCleanup() {
        var sb = new StringBuilder(mail.GetTextFromRtf());
        foreach (var text in GetHtmlVisuals(ContentType.TextRtf)) {
            sb.Append(new RtfDecoder().Decode(text.Text));
        }

        return sb.ToString();
    }

    IEnumerable<MimeText> GetTextPartsOnly() {
        return mail.Visuals.FindAll(x => {
            // A visual with no content type is treated as plain text.
            return x.ContentType == null || x.ContentType == ContentType.TextPlain;
        }).ConvertAll(x => (MimeText) x);
    }

    IEnumerable<MimeText> GetHtmlVisuals(ContentType contentType) {
        // Only visuals whose content type equals the requested one are included, so a text mail
        // never picks up HTML visuals.
        return mail.Visuals.FindAll(x => x.ContentType == contentType).ConvertAll(x => (MimeText) x);
    }

    #endregion
}
