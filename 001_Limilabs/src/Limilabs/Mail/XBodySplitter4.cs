/*
 * Matches only a buffer that begins with a single LF byte. Split gives an empty first part and
 * everything after that byte as the second part.
 */
namespace Limilabs.Mail
{
    internal class XBodySplitter4 : XBodySplitterBase
    {
        public int Index(Buffer buffer)
        {
            if (!buffer.StartsWith([10]))
                return -1;

            return 0;
        }

        public Buffer[] Split(Buffer buffer, int index)
        {
            return
            [
                new Buffer(),
                buffer.Part(index + 1),
            ];
        }
    }
}
