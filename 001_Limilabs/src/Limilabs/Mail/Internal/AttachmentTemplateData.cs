/*
 * Carries the file name, size and tag values that the attachment replacement template renders.
 */
using System.Reflection;

namespace Limilabs.Mail.Internal {
    [Obfuscation(Feature = "Apply to member * when property: renaming", Exclude = true)]
    class AttachmentTemplateData {
        public string? Tag { get; set; }
        public string? FileName { get; set; }
        public string? Size { get; set; }
    }
}
