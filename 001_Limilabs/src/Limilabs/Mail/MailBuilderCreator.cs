/*
 * Rebuilds a MailBuilder that reproduces an existing mail. Build copies subject, date, address
 * lists and identity fields through builder properties, then copies selected raw headers. Next it
 * sets the bodies, and finally Visuals adds every visual, non-visual and alternative part.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

class MailBuilderCreator {
    /// <summary>
    /// Each resource entry is reduced to its first word before a space or tab and lowercased. For
    /// example, "Name comment" yields "name", which can then be compared with header.Key.
    /// </summary>
    private static readonly List<string> headersList = new HeaderNamesExtractor("resources").Extract()
        .ConvertAll(x => x.Split(new[] {' ', '\t'}, 2)[0].ToLowerInvariant());

    private readonly InternalMail _mail;

    /// <summary>
    /// Initializes a new instance of the <see cref="MailBuilderCreator"/>.
    /// </summary>
    /// <param name="mail">The mail.</param>
    public MailBuilderCreator(InternalMail mail) {
        _mail = mail;
    }

    /// <summary>
    /// Builds the clone.
    /// </summary>
    /// <returns></returns>
    public MailBuilder Build() {
        var clone = new MailBuilder();

        // Setup some first, before alternative views and attachments
        clone.Subject = _mail.Subject;
        clone.Date    = _mail.Date;

        // From
        Util.ForEach(clone.From, _mail.From);
        Util.ForEach(clone.To, _mail.To);
        Util.ForEach(clone.Cc, _mail.Cc);
        Util.ForEach(clone.Bcc, _mail.Bcc);
        Util.ForEach(clone.ReplyTo, _mail.ReplyTo);

        clone.Sender       = _mail.Sender;
        clone.EnvelopeTo   = _mail.EnvelopeTo;
        clone.RcptTo       = _mail.RcptTo;
        clone.XRcptTo      = _mail.XRcptTo;
        clone.EnvelopeFrom = _mail.EnvelopeFrom;
        clone.XEnvelopeFrom = _mail.XEnvelopeFrom;
        clone.MessageID    = _mail.MessageID;
        clone.InReplyTo    = _mail.InReplyTo;
        // References is appended to the builder's list rather than assigned.
        clone.References.AddRange(_mail.References);
        clone.Importance  = _mail.Importance;
        clone.Priority    = _mail.Priority;
        clone.XPriority   = _mail.XPriority;
        clone.Sensitivity = _mail.Sensitivity;

        // These headers are skipped because the properties above already copied them, or because
        // they describe the MIME part structure rather than the message.
        var exclude = new List<string> {
            HeaderFieldNames.InvariantCase.ContentType, HeaderFieldNames.InvariantCase.ContentDisposition,
            HeaderFieldNames.InvariantCase.ContentDescription, HeaderFieldNames.InvariantCase.ContentTransferEncoding,
            HeaderFieldNames.InvariantCase.ContentBase, HeaderFieldNames.InvariantCase.ContentID,
            HeaderFieldNames.InvariantCase.ContentLength, HeaderFieldNames.InvariantCase.ContentLocation,
            HeaderFieldNames.InvariantCase.ContentMD5,
            HeaderFieldNames.InvariantCase.Bcc, HeaderFieldNames.InvariantCase.Cc,
            HeaderFieldNames.InvariantCase.To, HeaderFieldNames.InvariantCase.From,
            HeaderFieldNames.InvariantCase.ReplyTo, HeaderFieldNames.InvariantCase.Sender,
            HeaderFieldNames.InvariantCase.Subject, HeaderFieldNames.InvariantCase.References,
            HeaderFieldNames.InvariantCase.Importance, HeaderFieldNames.InvariantCase.Sensitivity,
            HeaderFieldNames.InvariantCase.Priority, HeaderFieldNames.InvariantCase.XPriority,
            HeaderFieldNames.InvariantCase.Date, HeaderFieldNames.InvariantCase.MessageID,
            HeaderFieldNames.InvariantCase.InReplyTo, HeaderFieldNames.InvariantCase.MimeVersion,
        };

        foreach (var header in _mail.Headers) {
            if (exclude.Contains(header.Key)) {
                continue;
            }

            // A header that is not excluded survives only if it is in the resource list or is a
            // custom extended header. All others are dropped from the clone.
            if (headersList.Contains(header.Key) || header.IsCustomExtendedHeader) {
                clone.AddCustomHeader(header);
            }
        }

        // A body the mail does not have is set to null, so the builder receives only the bodies
        // that exist.
        clone.Html = _mail.IsHtml ? _mail.Html : null;
        clone.Text = _mail.IsText ? _mail.Text : null;

        Visuals(clone);

        return clone;
    }

    /// <summary>
    /// Parts are added in a fixed order: visuals, then non-visual attachments, then alternatives.
    /// </summary>
    private void Visuals(MailBuilder clone) {
        foreach (var visual in _mail.Visuals) {
            clone.AddVisual(visual);
        }

        foreach (var attachment in _mail.NonVisuals) {
            clone.AddAttachment(attachment);
        }

        foreach (var alternative in _mail.Alternatives) {
            clone.AddAlternative(alternative);
        }
    }
}
