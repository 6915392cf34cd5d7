using System;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

/// <summary>
/// Which attachments <see cref="AttachmentReplacer"/> replaces (those ShouldReplace accepts,
/// among the kinds switched on, all by default) and the text put in their place: Template for a
/// part with a file name, NoFileNameTemplate for one without. A template's [FileName], [Size]
/// (in bytes) and [Tag] (what Tag returns for the part) are filled in.
/// </summary>
public class AttachmentReplacerConfiguration {
    public bool ReplaceVisuals { get; set; } = true;

    public bool ReplaceNonVisuals { get; set; } = true;

    public bool ReplaceAlternatives { get; set; } = true;

    public Func<MimeData, bool> ShouldReplace { get; set; } = x => true;

    public Func<MimeData, string>? Tag { get; set; }

    public string Template { get; set; } = "The attachment [FileName] ([Size] bytes) was removed.";

    public string NoFileNameTemplate { get; set; } = "An attachment ([Size] bytes) was removed.";
}
