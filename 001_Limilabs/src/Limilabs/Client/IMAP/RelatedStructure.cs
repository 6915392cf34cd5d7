/*
 * Exposes the first added part as Structure, or null while the part list is still empty.
 */
using System;

namespace Limilabs.Client.IMAP
{
    [Serializable]
    internal class RelatedStructure : MultipartStructure {
        public MimeBaseStructure? Structure {
            get {
                if (this.Parts.Count == 0) {
                    return null;
                }

                return this.Parts[0];
            }
        }
    }
}
