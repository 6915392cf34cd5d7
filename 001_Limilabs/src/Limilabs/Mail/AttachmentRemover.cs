/*
 * Strips attachment parts from the mail's MIME tree according to the configuration, then installs
 * the result as the mail's document. Remove starts at the root. A multipart root is pruned by
 * RecursiveRemove, and a single data root is tested with CanRemove. RecursiveRemove drops
 * removable leaves and emptied sub-multiparts, and collapses a multipart left with one part into
 * that part. When the root object changes, AutomaticHeadersRemover copies the mail's automatically
 * managed headers onto the new root.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

/// <summary>
/// Removes attachments (mime data) from the message.
/// </summary>
/// <example>
/// var attachmentRemover = new AttachmentRemover(mail, new AttachmentRemoverConfiguration {
///     RemoveVisuals = false,
///     RemoveNonVisuals = true,
///     RemoveAlternatives = false,
///     ShouldRemove = (x) => {
///         return x.FileName != string.Empty;
///     }
/// });
///
/// attachmentRemover.Remove();
/// </example>
class AttachmentRemover {
    readonly InternalMail mail;
    readonly AttachmentRemoverConfiguration configuration;

    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentRemover"/> based on provided parameters.
    /// </summary>
    /// <param name="mail"></param>
    /// <param name="configuration"></param>
    public AttachmentRemover(InternalMail mail, AttachmentRemoverConfiguration configuration) {
        this.mail = mail;
        this.configuration = configuration;
    }

    /// <summary>
    /// Remove attachments from the message.
    /// </summary>
    public void Remove() {
        var root = mail.Document.Root;

        MimeBase? replacement = root;

        if (root is MimeMultipart multipart) {
            // When pruning empties the whole tree, a new text part from MimeFactory becomes the
            // root, so the document still has one.
            replacement = RecursiveRemove(multipart) ?? new MimeFactory().CreateMimeText();
        }
        else if (CanRemove((MimeData) root)) {
            replacement = new MimeFactory().CreateMimeText();
        }

        // This is a reference comparison. It is true when the root was removed, emptied, or
        // collapsed. For example, multipart/mixed holding the text body and one removable PDF
        // prunes to the text part alone, which differs from the root. A multipart with two or more
        // survivors comes back as the same instance, so its headers are left alone.
        if (replacement != root) {
            root = replacement!;
            // The remover is built from the mail's headers. For each managed header there, it
            // deletes same-named headers on the new root and then adds the mail's copy.
            var remover = new AutomaticHeadersRemover(mail);
            remover.Remove(root);
        }

        mail.SetDocument(new MimeDocument(root));
    }

    private MimeBase? RecursiveRemove(MimeMultipart multipart) {
        for (var i = 0; i < multipart.Parts.Count; i++) {
            if (multipart.Parts[i] is MimeMultipart inner) {
                // A nested multipart is replaced by its pruned form: null, its single surviving
                // part, or itself.
                multipart.Parts[i] = RecursiveRemove(inner);
                if (multipart.Parts[i] == null) {
                    // Decrementing i after RemoveAt makes the loop revisit the same index, which
                    // now holds the following part.
                    multipart.Parts.RemoveAt(i--);
                }
            }
            else if (CanRemove((MimeData) multipart.Parts[i])) {
                multipart.Parts.RemoveAt(i--);
            }
        }

        if (multipart.Parts.Count == 0) {
            return null;
        }

        // A one-part multipart is replaced by that part, so single-child wrappers collapse upward
        // through the recursion.
        if (multipart.Parts.Count == 1) {
            return multipart.Parts[0];
        }

        return multipart;
    }

    /// <summary>
    /// The checks run in order. The text and HTML bodies and signature parts are always kept. Next,
    /// ShouldRemove must accept the part. A part listed in several categories is then kept if any
    /// of those categories is switched off.
    /// </summary>
    private bool CanRemove(MimeData data) {
        if (data == mail.TextData || data == mail.HtmlData) {
            return false;
        }

        if (data is MimePkcs7Signature || data is PGPSignature) {
            return false;
        }

        if (!configuration.ShouldRemove(data)) {
            return false;
        }

        if (!configuration.RemoveVisuals && mail.Visuals.Contains(data)) {
            return false;
        }

        if (!configuration.RemoveAlternatives && mail.Alternatives.Contains(data)) {
            return false;
        }

        if (!configuration.RemoveNonVisuals && mail.NonVisuals.Contains(data)) {
            return false;
        }

        return true;
    }
}
