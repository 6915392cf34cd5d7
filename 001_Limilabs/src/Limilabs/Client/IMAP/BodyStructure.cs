using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The BODYSTRUCTURE of one message in a FETCH reply (RFC 3501 7.4.2): the message's number
    /// and UID, and its parts as a tree.
    /// </summary>
    public class BodyStructure
    {
        internal BodyStructure(long messageNumber, long? uid)
        {
            MessageNumber = messageNumber;
            UID = uid;
        }

        public long MessageNumber { get; private set; }

        public long? UID { get; private set; }

        /// <summary>
        /// Whether the server sends the extension data of each part.
        /// </summary>
        internal bool IsExtendedFormat { get; set; }

        internal ParseOptions ParseOptions { get; set; }

        /// <summary>
        /// The top node: a multipart node, or the message's only leaf (part 1).
        /// </summary>
        public MimeBaseStructure Root { get; private set; }

        /// <summary>
        /// The leaves in the message's order, each with its part number (ID) for the part fetch
        /// calls (GetTextByUIDAsync, GetDataByUIDAsync...).
        /// </summary>
        public List<MimeStructure> Leaves { get; } = new List<MimeStructure>();

        /// <summary>
        /// Takes the BODYSTRUCTURE (and the UID) out of a message's FETCH data; false when it has
        /// none.
        /// </summary>
        internal bool Parse(TokenPart data)
        {
            TokenPart structure = data.GetPart("BODYSTRUCTURE");
            if (structure == null)
                return false;

            UID = TokenConverter.ToNullableLong(data.GetPart("UID")) ?? UID;
            Root = Read(structure.GetParts(), "");
            return true;
        }

        /// <summary>
        /// A multipart is its parts (lists) followed by its subtype; a leaf is type, subtype,
        /// parameters, id, description, encoding, size, then the fields of its type.
        /// </summary>
        private MimeBaseStructure Read(List<TokenPart> fields, string number)
        {
            string prefix = number.Length == 0 ? "" : number + ".";
            int subtype = fields.FindIndex(x => x.GetParts().Count == 0);
            if (subtype > 0)
            {
                var node = (MultipartStructure)MimeStructureFactory.Create(ContentType.Parse("multipart/" + fields[subtype].GetString()));
                for (int i = 0; i < subtype; i++)
                    node.AddPart(Read(fields[i].GetParts(), prefix + (i + 1)));
                return node;
            }

            ContentType contentType = ContentType.Parse(fields[0].GetString() + "/" + (fields.Count > 1 ? fields[1].GetString() : null));
            var leaf = (MimeStructure)MimeStructureFactory.Create(contentType);
            leaf.ID = number.Length == 0 ? "1" : number;
            leaf.UID = UID;
            leaf.MessageNumber = MessageNumber;
            leaf.SetCharacterSet(GetParameter(Item(fields, 2), "charset"));
            leaf.SetTransferEncoding(fields.Count > 5 ? fields[5].GetString() : null);
            leaf.SetSize(fields.Count > 6 ? fields[6].GetString() : null);
            // The disposition follows the lines of a text part, the envelope, body and lines of
            // message/rfc822, and comes right after the MD5 of other parts.
            int disposition = contentType.MimeType == MimeType.Text ? 9 : contentType == ContentType.MessageRfc822 ? 11 : 8;
            leaf.FileName = GetParameter(Item(Item(fields, disposition), 1), "filename") ?? GetParameter(Item(fields, 2), "name");
            Leaves.Add(leaf);
            return leaf;
        }

        private static List<TokenPart> Item(List<TokenPart> list, int index)
        {
            return index < list.Count ? list[index].GetParts() : new List<TokenPart>();
        }

        /// <summary>
        /// The value of a parameter in a list of name and value pairs; null when it is missing.
        /// </summary>
        private static string GetParameter(List<TokenPart> parameters, string name)
        {
            for (int i = 0; i + 1 < parameters.Count; i += 2)
            {
                if (string.Equals(parameters[i].GetString(), name, StringComparison.OrdinalIgnoreCase))
                    return parameters[i + 1].GetString();
            }
            return null;
        }
    }
}
