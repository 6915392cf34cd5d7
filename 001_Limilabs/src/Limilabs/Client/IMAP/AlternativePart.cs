/*
 * Groups alternative MIME parts by stamping each added child with this container's own random key.
 */
using System;

namespace Limilabs.Client.IMAP
{
    [Serializable]
    internal class AlternativePart : MultipartStructure {
        internal override void AddPart(MimeBaseStructure part) {
            part.AlternativeKey = this._key;
            base.AddPart(part);
        }

        /// <summary>
        /// A fresh GUID per instance, so children of different alternative containers never share a
        /// key.
        /// </summary>
        private string _key = Guid.NewGuid().ToString();
    }
}
