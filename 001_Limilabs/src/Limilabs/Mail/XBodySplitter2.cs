/*
 * Splits a buffer that uses bare LF line ends at the first LF LF. The first part keeps one LF
 * (index + 1), and the second starts at index + 2, after both LFs.
 */
namespace Limilabs.Mail
{
    internal class XBodySplitter2 : XBodySplitterBase
    {
        public int Index(Buffer buffer)
        {
            return buffer.Index([10, 10]);
        }

        public Buffer[] Split(Buffer buffer, int index)
        {
            return
            [
                buffer.FastPart(0, index + 1),
                    buffer.Part(index + 2),
            ];
        }
    }
}
