/*
 * Swaps attachment parts for text parts rendered from a template, keeping the MIME tree's shape,
 * then resets the mail's document. Replace sends a multipart root to RecursiveRemove, which
 * recurses into nested multiparts and overwrites each qualifying leaf at its own index. A single
 * data root is replaced directly. Because that root object changes, the mail's automatically
 * managed headers are copied onto it. CanReplace keeps the bodies and signatures and then applies
 * ShouldReplace and the per-category flags. ReplaceAttachment renders the notice text and carries
 * over the disposition, file name and alternative key.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Internal;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Templates;

namespace Limilabs.Mail;

/// <summary>
/// Replaces attachments (mime data) in the message with text parts.
/// </summary>
/// <example>
/// var attachmentReplacer = new AttachmentReplacer(mail, new AttachmentReplacerConfiguration() {
///     ReplaceVisuals = true,
///     ReplaceNonVisuals = true,
///     ReplaceAlternatives = true,
///     ShouldReplace = (x) => {
///         return x.FileName != string.Empty;
///     }
/// });
///
/// attachmentReplacer.Replace();
/// </example>
class AttachmentReplacer {
    readonly InternalMail mail;
    readonly AttachmentReplacerConfiguration configuration;

    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentReplacer"/> based on provided parameters.
    /// </summary>
    /// <param name="mail"></param>
    /// <param name="configuration"></param>
    public AttachmentReplacer(InternalMail mail, AttachmentReplacerConfiguration configuration) {
        this.mail = mail;
        this.configuration = configuration;
    }

    /// <summary>
    /// Replaces attachments in the message.
    /// </summary>
    public void Replace() {
        var root = mail.Document.Root;
        // A multipart root is mutated in place, so the root reference stays the same and no header
        // copying is needed.
        if (root is MimeMultipart multipart) {
            RecursiveRemove(multipart);
        }
        else if (CanReplace((MimeData) root)) {
            // This is the only path that changes the root object, which is why the header copy
            // sits inside this branch.
            root = ReplaceAttachment((MimeData) root);
            var remover = new AutomaticHeadersRemover(mail);
            remover.Remove(root);
        }

        mail.SetDocument(new MimeDocument(root));
    }

    private void RecursiveRemove(MimeMultipart multipart) {
        // Parts are swapped, never removed, so the index simply advances.
        for (var i = 0; i < multipart.Parts.Count; i++) {
            var part = multipart.Parts[i];
            if (part is MimeMultipart) {
                RecursiveRemove((MimeMultipart) part);
            }
            else {
                if (CanReplace((MimeData) part)) {
                    multipart.Parts[i] = ReplaceAttachment((MimeData) part);
                }
            }
        }
    }
    private MimeText ReplaceAttachment(MimeData data) {
        // Parts without a file name are rendered with NoFileNameTemplate.
        var template = data.HasFilename() ? configuration.Template : configuration.NoFileNameTemplate;
        // Size is the raw byte count as a decimal string, so 2048 bytes of data render as "2048".
        // Tag is null when no Tag delegate is configured.
        var content = Template.Create(template).DataFrom(new AttachmentTemplateData {
             FileName = data.FileName,
             Size = data.Data.Length.ToString(),
             Tag = configuration.Tag?.Invoke(data)
         }).Render();

        var textToReplaceData = new MimeFactory().CreateMimeText((string) content);
        // Copying the disposition keeps an inline part inline and an attachment an attachment.
        textToReplaceData.ContentDisposition.Value = data.ContentDisposition.Value;
        if (data.HasFilename()) {
            // A file name such as report.pdf becomes report.pdf.txt.
            textToReplaceData.FileName = data.FileName + ".txt";
        }

        // The replacement keeps the original's alternative key.
        textToReplaceData.AlternativeKey = data.AlternativeKey;

        return textToReplaceData;
    }
    /// <summary>
    /// The rules match the remover's filter. Bodies and signatures are never replaced,
    /// ShouldReplace must accept the part, and each category the part belongs to must be enabled.
    /// </summary>
    private bool CanReplace(MimeData data) {
        if (data == mail.TextData || data == mail.HtmlData) {
            return false;
        }

        if (data is MimePkcs7Signature || data is PGPSignature) {
            return false;
        }

        if (!configuration.ShouldReplace(data)) {
            return false;
        }

        if (!configuration.ReplaceVisuals && mail.Visuals.Contains(data)) {
            return false;
        }

        if (!configuration.ReplaceAlternatives && mail.Alternatives.Contains(data)) {
            return false;
        }

        if (!configuration.ReplaceNonVisuals && mail.NonVisuals.Contains(data)) {
            return false;
        }

        return true;
    }
}
