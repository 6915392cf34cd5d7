/*
 * Splits a multipart body into parts at a given boundary, keeping any preamble before the first
 * boundary and any epilogue after the closing one. Parse prefixes the boundary with two hyphens,
 * then repeatedly finds the next occurrence and cuts the bytes in between into a part, trimming
 * whitespace and line breaks at its edges. FindBoundary accepts a match only when it is followed
 * by the body end, a character passing the test SkipWhitespace uses, CR, LF, a hyphen at the very
 * end or two hyphens. This rejects boundary text that merely starts a longer run of bytes. Each
 * call to Parse first resets the previous results.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.MIME
{
    [___0__(621)]
    internal class MultipartParser
    {
        public List<__0__0_00_> Parts { get; private set; }
        public __0__0_00_ Preamble { get; private set; }
        public __0__0_00_ Epilogue { get; private set; }
        private void Reset()
        {
            Parts = new List<__0__0_00_>();
            Preamble = null;
            Epilogue = null;
        }

        public void Parse(__0__0_00_ body, byte[] boundary)
        {
            __0__00_00._0(body, ____00._0(""));
            __0__00_00._0(boundary, ____00._0(""));

            Reset();

            boundary = __0__00_0_.__(BoundaryPrefix, boundary);

            var position = 0;
            while (true)
            {
                int boundaryIndex = FindBoundary(body, boundary, position);

                if (boundaryIndex == -1)
                    break;

                // Only the bytes before the very first boundary become the preamble, with one
                // trailing CRLF removed.
                if (position == 0 && boundaryIndex > 0)
                    this.Preamble = TrimTrailingNewLine(body.__0(position, boundaryIndex));

                position = boundaryIndex + boundary.Length;

                int nextIndex = FindBoundary(body, boundary, position);

                // With no further boundary, this is either the closing delimiter or the last part.
                // A closing delimiter is the boundary, then --, optional whitespace and CRLF, and
                // the bytes after it become the epilogue; if the CRLF is missing, parsing stops
                // with no epilogue. Otherwise the final part runs to the end of the body.
                if (nextIndex == -1)
                {
                    __0__0_00_ rest = body.__(position);
                    if (rest.__000(BoundaryPrefix))
                    {
                        rest = rest.__(2);
                        rest = this.SkipWhitespace(rest);

                        if (!rest.__000(CrLf.Bytes))
                            break;

                        this.Epilogue = rest.__(2);
                        return;
                    }

                    nextIndex = body.__00_0;
                }

                __0__0_00_ part = ExtractPart(body, position, ref nextIndex);

                this.Parts.Add(part);

                position = nextIndex;
            }
        }

        private static Int32 FindBoundary(__0__0_00_ body, Byte[] boundary, Int32 start)
        {
            while (true)
            {
                int index = body.___0(boundary, start);
                if (index == -1)
                    return -1;

                int next = index + boundary.Length;
                if (next >= body.__00_0)
                    return index;

                if (__0__0_000._0((Char)body[next]) || body[next] == 13 || body[next] == 10 || (body[next] == 45 && (next + 1 >= body.__00_0 || body[next + 1] == 45)))
                    return index;

                start = next;
            }
        }

        private __0__0_00_ TrimTrailingNewLine(__0__0_00_ data)
        {
            if (data.__0_0(CrLf.Bytes))
            {
                data = data.__0(0, data.__00_0 - 2);
            }

            return data;
        }

        private static readonly Byte[] BoundaryPrefix = {45, 45};

        /// <summary>
        /// Trims one leading CRLF or LF after optional whitespace, and one trailing CRLF or LF. end
        /// is moved back by the same amount, so the next search starts at the line break before the
        /// boundary. For the bytes "\r\nA\r\n" the part becomes "A" and end shrinks by 2.
        /// </summary>
        private __0__0_00_ ExtractPart(__0__0_00_ body, Int32 start, ref Int32 end)
        {
            __0__0_00_ part = body.__0(start, end - start);

            part = this.SkipWhitespace(part);

            if (part.__000(CrLf.Bytes))
            {
                part = part.__(2);
            }
            else if (part.____(10))
            {
                part = part.__(1);
            }

            if (part.__0_0(CrLf.Bytes))
            {
                end = end - 2;
                part = part.__0(0, part.__00_0 - 2);
            }
            else if (part.__00_(10))
            {
                end = end - 1;
                part = part.__0(0, part.__00_0 - 1);
            }
            return part;
        }

        private __0__0_00_ SkipWhitespace(__0__0_00_ data)
        {
            Int32 count = 0;
            for (Int32 i = 0; i < data.__00_0; i++)
            {
                if (!__0__0_000._0((Char)data[i])) return data.__(count);

                count++;
            }

            return data.__(count);
        }
    }
}
