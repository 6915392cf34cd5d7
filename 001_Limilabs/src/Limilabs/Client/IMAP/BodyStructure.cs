namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The BODYSTRUCTURE of one message in a FETCH reply: the message's number and UID, and the
    /// structure as the server sent it.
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
        /// The parts as sent: a list of a leaf's fields, or of the sub parts and the multipart's
        /// subtype.
        /// </summary>
        internal TokenPart Structure { get; private set; }

        /// <summary>
        /// Takes the BODYSTRUCTURE (and the UID) out of a message's FETCH data; false when it has
        /// none.
        /// </summary>
        internal bool Parse(TokenPart data)
        {
            TokenPart structure = data.GetPart("BODYSTRUCTURE");
            if (structure == null)
                return false;

            Structure = structure;
            UID = TokenConverter.ToNullableLong(data.GetPart("UID")) ?? UID;
            return true;
        }
    }
}
