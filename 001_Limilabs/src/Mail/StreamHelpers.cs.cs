/*
 * Moves content between bytes and text without transfer encoding, and decides whether a byte is
 * allowed: tab, or a printable byte that is not special.
 */
namespace Mail
{
    class RawTransferEncoder : ITransferEncoder
    {
        /// <inheritdoc/>
        public string Encode(EncodedContent content)
        {
            Guard.NotNull(content, Strings.Decode(""));
            // The content is first turned into bytes, then read as text with the default encoding.
            return TextEncodings.Default.GetString(ByteConverter.ToBytes(content.Content));
        }
        /// <inheritdoc/>
        public byte[] EncodeAsBytes(EncodedContent content)
        {
            Guard.NotNull(content, Strings.Decode(""));
            return ByteConverter.ToBytes(content.Content);
        }
        /// <inheritdoc/>
        public EncodedContent Decode(EncodedText text)
        {
            Guard.NotNull(text, Strings.Decode(""));
            return new EncodedContent(ByteConverter.FromText(text));
        }
    }

    static class ByteRules
    {
        public static bool IsAllowed(byte value)
        {
            // Tab returns early, so it is allowed whatever the printable and special checks say.
            if (value == (byte)'\t') return true;
            return AsciiClass.IsPrintable(value) && !AsciiClass.IsSpecial(value);
        }
    }
}
