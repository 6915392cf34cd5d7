/*
 * Marks a multipart structure as a digest; it adds nothing to the base list of parts.
 */
using System;

namespace Limilabs.Client.IMAP
{
    [Serializable]
    internal class DigestStructure : MultipartStructure {
    }
}
