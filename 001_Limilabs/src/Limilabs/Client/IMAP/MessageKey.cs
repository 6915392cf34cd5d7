namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Names one message in a reply by its number and, when known, its UID. Two keys are equal
    /// when both have a UID and the UIDs are equal, or when either lacks one and the numbers are
    /// equal: a key made for a UID finds the message that carries it.
    /// </summary>
    internal class MessageKey
    {
        public MessageKey(long messageNumber, long? uid)
        {
            MessageNumber = messageNumber;
            Uid = uid;
        }

        public long MessageNumber { get; }

        public long? Uid { get; }

        public static MessageKey ForUid(long uid)
        {
            return new MessageKey(0, uid);
        }

        public static MessageKey ForNumber(long messageNumber)
        {
            return new MessageKey(messageNumber, null);
        }

        public static bool operator ==(MessageKey left, MessageKey right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left is null || right is null)
                return false;
            if (left.Uid.HasValue && right.Uid.HasValue)
                return left.Uid == right.Uid;
            return left.MessageNumber == right.MessageNumber;
        }

        public static bool operator !=(MessageKey left, MessageKey right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return this == obj as MessageKey;
        }

        public override int GetHashCode()
        {
            return MessageNumber.GetHashCode();
        }
    }
}
