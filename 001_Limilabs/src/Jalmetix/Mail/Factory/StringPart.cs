using System;
using System.Diagnostics;

namespace Limilabs.Mail
{

    /// <summary>
    /// Stores immutable string and allows to access only selected part of this string via many string methods.
    /// This class store only reference to original string and offset/length.
    /// It is mainly used for effectiveharvesting data by string operations instead of using string.Substring() on original string.
    /// </summary>
    [DebuggerDisplay("{GetPart()}")]
    public class MailString
    {
        readonly string m_text;
        readonly int m_start;
        readonly int m_length;

        /// <summary>
        /// Creates new part of string
        /// </summary>
        /// <param name="text">Original string to store</param>
        /// <param name="start">The position in an original string from which start copying</param>
        /// <param name="length">The number of characters to copy</param>
        public MailString(string text, int start, int length)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            // The check on the sum lets start equal text.Length when length is zero, giving an
            // empty part at the end of the text.
            if (start + length > text.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            m_text = text;
            m_start = start;
            m_length = length;
        }

        /// <summary>
        /// Creates new part of string
        /// </summary>
        /// <param name="text">Original string to store</param>
        /// <param name="start">The position in an original string from which start copying</param>
        public MailString(string text, int start)
            : this(text, start, text.Length - start)
        {

        }

        /// <summary>
        /// Gets maximal sub-part of an original string
        /// </summary>
        /// <returns>Sub-part of an original string</returns>
        public string GetPart()
        {
            return m_text.Substring(m_start, m_length);
        }

        /// <summary>
        /// Indexes are relative to the part; startIndex is not range-checked here, so out-of-range
        /// values surface as exceptions from string.Substring on the original text.
        /// </summary>
        public MailString Substring(int startIndex)
        {
            return new MailString(m_text, m_start + startIndex, m_length - startIndex);
        }

        public MailString Substring(int startIndex, int length)
        {
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            // A startIndex equal to the part length is rejected, so an empty substring at the end
            // of the part cannot be taken even with length zero.
            if (startIndex >= m_length)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (startIndex + length > m_length)
            {
                throw new ArgumentOutOfRangeException();
            }

            return new MailString(m_text, m_start + startIndex, length);
        }

        public int IndexOf(string value)
        {
            // The search is limited to the part's window of the original text; a match found there
            // is converted back to a part-relative index, e.g. a match at 12 with start 10 returns
            // 2.
            int index = m_text.IndexOf(value, m_start, m_length);
            if (index == -1)
            {
                return -1;
            }
            return index - m_start;
        }

        /// <summary>
        /// Compares characters ordinally against the original text without creating a substring; an
        /// empty value always matches.
        /// </summary>
        public bool StartsWith(string value)
        {
            if (value.Length > m_length)
            {
                return false;
            }
            for (int i = 0; i < value.Length; i++)
            {
                if (m_text[m_start + i] != value[i])
                {
                    return false;
                }
            }
            return true;
        }

        public bool EndsWith(string value)
        {
            if (value.Length > m_length)
            {
                return false;
            }
            // Aligns the value with the end of the part, e.g. start 10, length 5 and a value of 2
            // chars compares positions 13 and 14.
            int start = m_start + m_length - value.Length;
            for (int i = 0; i < value.Length; i++)
            {
                if (m_text[start + i] != value[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            return GetPart();
        }

        public static explicit operator MailString(string text)
        {
            return new MailString(text, 0);
        }

        public static explicit operator string(MailString part)
        {
            return part == null ? null : part.GetPart();
        }
    }
}
