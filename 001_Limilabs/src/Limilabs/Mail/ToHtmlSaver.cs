/*
 * Writes the mail's body as an HTML file and resolves cid: references to parts of the mail. Save
 * creates the target directory and gets the HTML body. It then either turns each reference into a
 * base64 data URI or saves the referenced part next to the file and points the reference at that
 * file name. GetBodyAsHtml returns the embedded form without writing anything. ReplaceCID looks up
 * each id among the visuals first, then the non-visuals.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

class ToHtmlSaver {
    readonly InternalMail mail;

    public ToHtmlSaver(InternalMail mail) {
        this.mail = mail;
    }

    #region Public

    /// <summary>
    /// Save message body as HTML.
    /// </summary>
    /// <param name="fileName">Name of the file to save to.</param>
    /// <param name="embedAttachments">Attachments are embedded in the HTML; otherwise they are saved to the same folder as HTML file.</param>
    public void Save(string fileName, bool embedAttachments) {
        var folder = CreateFolder(fileName);

        var html = mail.GetBodyAsHtml();
        // An HTML mail is written in its HTML part's encoding. A body generated from other content
        // is written as UTF-8.
        var encoding = mail.IsHtml ? mail.HtmlData!.Encoding : Encoding.UTF8;

        if (embedAttachments) {
            html = ReplaceCID(html, x => EmbedVisual(x));
        }
        else {
            html = ReplaceCID(html, visual => SaveVisualAndUpdateCID(visual, folder));
        }

        File.WriteAllText(fileName, html, encoding);
    }

    private static string CreateFolder(string htmlFile) {
        var folder = Path.GetDirectoryName(htmlFile);
        if (!string.IsNullOrEmpty(folder)) {
            Directory.CreateDirectory(folder);
        }

        return folder;
    }

    private static string SaveVisualAndUpdateCID(MimeData visual, string folder) {
        // The returned file name becomes the new reference, relative to the HTML file's folder,
        // with colons removed.
        var fileName = visual.SafeFileName.Replace(":", string.Empty);
        visual.Save(Path.Combine(folder, fileName));

        return fileName;
    }

    private static string EmbedVisual(MimeData visual) {
        var data = Convert.ToBase64String(visual.Data);

        // The result looks like data:image/png;base64,... and replaces the whole cid: reference.
        return string.Format("data:{0};base64,{1}", visual.ContentType, data);
    }

    /// <summary>
    /// Returns HTML body with replaced CIDs with provided corresponding visuals.
    /// </summary>
    public string GetBodyAsHtml() {
        var html = mail.GetBodyAsHtml();

        return ReplaceCID(html, EmbedVisual);
    }

    #endregion

    string ReplaceCID(string html, Func<MimeData, string> processVisual) {
        // The named group captures the id up to a question mark, quote, whitespace or angle
        // bracket, and any query-like suffix is consumed as part of the match. For example,
        // cid:logo@x?v=1 captures logo@x, and the entire text is replaced.
        var regex = new Regex(@"cid:(?<thecid>[^?""'\s>]*)(?:[?*#][^""'\s>]*)?");
        html = regex.Replace(html, match => {
            var cid = match.Groups["thecid"].Value;
            var visual = mail.Visuals[cid];
            if (visual == null) {
                visual = mail.NonVisuals[cid];
                if (visual == null) {
                    // An unknown id is left as a cid: reference, but without the suffix the match
                    // consumed.
                    return "cid:" + cid;
                }
            }

            return processVisual(visual);
        });

        return html;
    }
}
