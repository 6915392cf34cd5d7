/*
 * Always matches, with Index returning int.MaxValue. Split returns the whole buffer as the first
 * part and an empty second part.
 */
namespace Limilabs.Mail
{
    internal class XBodySplitter5 : XBodySplitterBase
    {
        public int Index(Buffer buffer)
        {
            return int.MaxValue;
        }

        public Buffer[] Split(Buffer buffer, int index)
        {
            return
            [
                buffer,
                new Buffer(),
            ];
        }
    }
}
