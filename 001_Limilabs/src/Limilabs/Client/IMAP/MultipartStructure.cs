/*
 * Holds a multipart node's child MIME structures in the order they were added; subclasses override
 * AddPart to act on each child as it arrives.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    [Serializable]
    internal class MultipartStructure : MimeBaseStructure {
        public List<MimeBaseStructure> Parts { get; set; }

        public MultipartStructure() {
            this.Parts = new List<MimeBaseStructure>();
        }

        /// <summary>
        /// Virtual so that subclasses can tag a part before it is stored.
        /// </summary>
        internal virtual void AddPart(MimeBaseStructure part) {
            this.Parts.Add(part);
        }
    }
}
