/*
 * Matches only a buffer that begins with CR LF: Index returns 0, or -1 otherwise. Split then gives
 * an empty first part and everything after those two bytes.
 */
namespace Limilabs.Mail
{
    internal class XBodySplitter3 : XBodySplitterBase
    {
        public int Index(Buffer buffer)
        {
            if (!buffer.StartsWith(ByteConstants.CrLf))
                return -1;

            return 0;
        }

        public Buffer[] Split(Buffer buffer, int index)
        {
            return
            [
                new Buffer(),
                buffer.Part(index + 2),
            ];
        }
    }
}
