namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// One buffer of a message passed to EncryptMessage/DecryptMessage: its bytes and type.
    /// </summary>
    internal class SecurityBuffer
    {
        public readonly byte[] token;

        public SecurityBuffer(byte[] token, BufferTypes type)
        {
            this.token = token;
            BufferType = (int)type;
        }

        public int BufferType { get; }
    }
}
