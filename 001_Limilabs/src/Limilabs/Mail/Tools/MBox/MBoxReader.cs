/*
 * Reads messages one by one from an mbox stream: byte lines from ByteLineReader are split at lines
 * starting "From ", the lines between separators become an EML byte array with CRLF endings, and
 * each separator is parsed into the envelope sender and delivery date. The separator that ends one
 * message also opens the next, so it is carried in _nextFromLine between calls, and ReadNext must
 * be called in sequence on one reader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Limilabs.Mail.Tools.MBox
{
	public class MBoxMessage
	{
		string _envelopeSender;
        
        DateTime? _deliveryDate;
        
		byte[] _eml;

	    public string EnvelopeSender
	    {
            get { return _envelopeSender; }
	        internal set { _envelopeSender = value; }
	    }

        public DateTime? DeliveryDate
        {
            get { return _deliveryDate; }
            internal set { _deliveryDate = value; }
        }

	    public byte[] Eml
	    {
            get { return _eml; }
	        internal set { _eml = value; }
	    }
	}

    public class MBoxReader
    {
        readonly ByteLineReader _lineReader;
        /// <summary>
        /// Null before the first call and once the stream is exhausted; otherwise it holds the
        /// separator that opens the next message.
        /// </summary>
        byte[] _nextFromLine;

        public MBoxReader(Stream stream)
        {
            _lineReader = new ByteLineReader(stream);
        }

		public MBoxMessage ReadNext()
        {
            byte[] previousLine = _nextFromLine;
            _nextFromLine = null;

            // Blank lines are held back and written only when a later non-empty line follows, so
            // blanks just before a separator or the end are dropped: "a", "", "From x" gives
            // "a\r\n".
            var isLastEmpty = false;
            var result = new MemoryStream();

            while (true)
            {
                var currentLine = _lineReader.ReadLine();
                if (currentLine == null)
                {
                    break;
                }

                if (IsFromLine(currentLine))
                {
                    // With nothing carried over, the first separator opens this message instead of
                    // ending it.
                    if (previousLine == null)
                    {
                        previousLine = currentLine;
                        continue;
                    }

                    _nextFromLine = currentLine;
                    break;
                }

                if (isLastEmpty)
                {
                    result.Write(CrLf.Bytes, 0, 2);
                    isLastEmpty = false;
                }

                if (currentLine.Length == 0)
                {
                    isLastEmpty = true;
                    continue;
                }

                WriteLine(currentLine, result);
            }

            // No separator was ever seen, so the stream is exhausted or has no "From " line.
            if (previousLine == null)
            {
                return null;
            }

            var mboxMessage = new MBoxMessage();
            ParseFromLine(mboxMessage, previousLine);
            mboxMessage.Eml = result.ToArray();

            return mboxMessage;
        }

        static void WriteLine(byte[] line, MemoryStream stream)
        {
            var startIndex = 0;
            if (IsEscapedFromLine(line))
            {
                startIndex++;
            }

            stream.Write(line, startIndex, line.Length - startIndex);
            stream.Write(CrLf.Bytes, 0, 2);
        }

        /// <summary>
        /// Splits into at most three space-separated fields: "From a@b rest" gives sender "a@b" and
        /// date text "rest". The date text is cut to 24 characters and, since it fails the format,
        /// leaves DeliveryDate null.
        /// </summary>
        internal static void ParseFromLine(MBoxMessage message, byte[] line)
        {
            string[] fields = Encoding.ASCII.GetString(line).Split(new[]{' '}, 3);

            if (fields.Length > 1)
            {
                message.EnvelopeSender = fields[1];
            }

            if (fields.Length > 2)
            {
                string dateText = fields[2].Length > 24 ? fields[2].Substring(0, 24) : fields[2];
                message.DeliveryDate = ParseDate(dateText);
            }
        }

        static DateTime? ParseDate(string text)
        {
            DateTime date;
            if (!DateTime.TryParseExact(text, new[]
            {
                ____00._0("gVRFDrpajF15An5IxaIJWiZBeTOxraktPdO+/LZGbd8="),
            }, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowWhiteSpaces, out date))
                return null;

            return date.ToLocalTime();
        }

        /// <summary>
        /// Only a line beginning exactly "&gt;From " loses its first byte; "&gt;&gt;From " is
        /// written unchanged.
        /// </summary>
        static bool IsEscapedFromLine(byte[] line)
        {
            if (line.Length > 5 &&
                line[0] == '>' &&
                line[1] == 'F' &&
                line[2] == 'r' &&
                line[3] == 'o' &&
                line[4] == 'm' &&
                line[5] == ' ')
                return true;

            return false;
        }

        bool IsFromLine(byte[] line)
        {
            if (line.Length > 4 &&
                line[0] == 'F' &&
                line[1] == 'r' &&
                line[2] == 'o' &&
                line[3] == 'm' &&
                line[4] == ' ')
                return true;

            return false;
        }
    }
}
