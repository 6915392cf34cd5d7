using System;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

/// <summary>
/// Which attachments <see cref="AttachmentRemover"/> removes: those ShouldRemove accepts, among
/// the kinds switched on (all by default).
/// </summary>
public class AttachmentRemoverConfiguration {
    public bool RemoveVisuals { get; set; } = true;

    public bool RemoveNonVisuals { get; set; } = true;

    public bool RemoveAlternatives { get; set; } = true;

    public Func<MimeData, bool> ShouldRemove { get; set; } = x => true;
}
