/*
 * Splits a raw buffer at the first CR LF CR LF. The first part is cut at index + 2, so it keeps
 * one CR LF, and the second part starts at index + 4, just after all four bytes.
 */
using System;

namespace Limilabs.Mail
{
    /// <summary>
    /// \r\n\r\n
    /// </summary>
    internal class XBodySplitter : XBodySplitterBase
    {
        public int Index(Buffer buffer)
        {
            return buffer.Index([13, 10, 13, 10]);
        }

        public Buffer[] Split(Buffer buffer, int index)
        {
            return
            [
                buffer.FastPart(0, index + 2),
                buffer.Part(index + 4),
            ];
        }
    }
}
