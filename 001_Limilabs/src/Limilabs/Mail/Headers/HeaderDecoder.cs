/*
 * Decodes RFC 2047 encoded words in header text and passes plain text through. Bytes from
 * neighbouring encoded words with the same charset are joined before conversion, so a multibyte
 * character split across two words still decodes. A chunk is flushed to text when the charset
 * changes, when kept plain text interrupts it, or at the end. The regexes and decoder switch are
 * static and shared by all instances.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers;

public class HeaderDecoder
{
    /// <summary>
    /// Decodes header text that may contain encoded words (RFC 2047) and unencoded characters.
    /// </summary>
    /// <param name="text">The header text to decode.</param>
    /// <returns>Decoded header text.</returns>
    public string Decode(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        MatchCollection matches = _regex.Matches(text);
        if (matches.Count == 0)
            return text;

        StringBuilder result = new StringBuilder();
        int pos = 0;
        byte[]? bytes = null;
        string? charset = null;
        
        foreach (Match match in matches)
        {
            // Handle unencoded content between tokens
            if (pos != match.Index)
            {
                string unencoded = text.Substring(pos, match.Index - pos);
                
                // pos is 0 here only for text before the first encoded word, which is always kept.
                bool isFirstMatch = (pos == 0);
                bool containsNewLineAndSpaceOrTab = _newLine.IsMatch(unencoded);
                
                // Text between two encoded words that matches _newLine is dropped, and the byte
                // chunk keeps growing across it; any other gap is kept and flushes the chunk
                // first.
                if (isFirstMatch || containsNewLineAndSpaceOrTab == false)
                {
                    // Reset chunk when non-whitespace content found between encoded words
                    if (bytes != null)
                    {
                        result.Append(CreateString(bytes, charset!));
                        bytes = null;
                        charset = null;
                    }
                    result.Append(unencoded);
                }
            }
            
            string currentCharset = match.Groups[Base.CharsetSubgroup].Value;
            string encoding = match.Groups[Base.EncodingSubgroup].Value;
            string encodedText = match.Groups[Base.TextSubgroup].Value;
            // The decoder is picked by the first character of the encoding token only.
            byte[] decodedBytes = _switch.GetDecoder(encoding[0]).Decode(encodedText);
            
            // The comparison is ordinal and case-sensitive, so "UTF-8" followed by "utf-8" is
            // flushed as two separate chunks.
            if (bytes != null && charset != currentCharset)
            {
                // Charset changed - flush current chunk and start new one
                result.Append(CreateString(bytes, charset!));
                bytes = decodedBytes;
                charset = currentCharset;
            }
            else
            {
                charset = currentCharset;
                if (bytes == null)
                {
                    bytes = decodedBytes;
                }
                else
                {
                    bytes = ByteArrays.Combine(bytes, decodedBytes);
                }
            }
            
            // Moves past the encoded word, so the next gap starts right after it.
            pos = match.Index + match.Length;
        }
        
        // Flush any remaining bytes
        if (bytes != null)
        {
            result.Append(CreateString(bytes, charset!));
        }
        
        // Append any remaining text after last match
        if (pos < text.Length)
        {
            // Trailing plain text after the last encoded word is copied unchanged.
            result.Append(text.Substring(pos, text.Length - pos));
        }
        
        return result.ToString();
    }

    static string CreateString(byte[] bytes, string charset)
    {
        // Converts one chunk using the encoding found for its charset name.
        return new StringEncoder(new EncodingFinder().Find(charset)!).GetString(bytes);
    }

    static readonly Regex _regex = new Regex(Base.Encodedword, RegexOptions.IgnorePatternWhitespace | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
    static readonly Regex _newLine = new Regex(Base.NewLine, RegexOptions.ExplicitCapture);
    static readonly HeaderDecoderSwitch _switch = new HeaderDecoderSwitch();
}
