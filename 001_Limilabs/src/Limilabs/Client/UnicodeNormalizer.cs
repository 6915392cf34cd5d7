/*
 * Prepares a string by walking it char by char. Listed space characters become an ASCII space,
 * listed ignorable ones are dropped, and control or prohibited code points raise
 * ArgumentException. The result is NFKC-normalized. A surrogate pair is checked once, at its high
 * half, as a full code point.
 */
using System;
using System.Text;

namespace Limilabs.Client
{
    internal class UnicodeNormalizer
    {
        public static string Normalize(string s)
        {
            Guard.NotNull(s, "string");
            StringBuilder normalized = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                // The high half at i-1 was already checked as a whole code point, so the low half
                // is copied unchanged. For example, D83D DE00 is tested as 0x1F600.
                if (char.IsLowSurrogate(s[i]) && i > 0 && char.IsHighSurrogate(s[i - 1]))
                {
                    normalized.Append(s[i]);
                    continue;
                }
                // Spaces are tested first, so U+200B, which is also in the ignorable list, becomes
                // a space rather than being dropped.
                if (IsSpaceCharacter(s[i]))
                {
                    normalized.Append(' ');
                }
                else if (!IsIgnorableCharacter(s[i]))
                {
                    if (char.IsControl(s[i]))
                    {
                        throw new ArgumentException("String contains a control character", "s");
                    }
                    // An unpaired surrogate makes ConvertToUtf32 throw ArgumentException here.
                    if (IsPrivateUseCharacter(char.ConvertToUtf32(s, i)))
                    {
                        throw new ArgumentException("String contains a private-use character", "s");
                    }
                    normalized.Append(s[i]);
                }
            }
            // NFKC runs after filtering, so compatibility forms fold afterwards. For example,
            // full-width U+FF21 becomes 'A'.
            return normalized.ToString().Normalize(NormalizationForm.FormKC);
        }
    
        /// <summary>
        /// Returns true if character is prohibited: private use, non-character, surrogate or other disallowed code point.
        /// </summary>
        /// <param name="c">the character to test</param>
        /// <returns>true if character is prohibited</returns>
        private static bool IsPrivateUseCharacter(int c)
        {
            return (c >= 0xE000 && c <= 0xF8FF) ||    //private use area
            (c >= 0xF0000 && c <= 0xFFFFD) ||   //private use plan 15
            (c >= 0x100000 && c <= 0x10FFFD)    //private use plan 16
            || (c >= 0xFDD0 && c <= 0xFDEF)     //non-character code points
            || ((c & 0xFFFF) >= 0xFFFE)         //last two code points of each plane
            || (c >= 0xD800 && c <= 0xDFFF)     //surrogates
            || (c >= 0xFFF9 && c <= 0xFFFD)
            || (c >= 0x2FF0 && c <= 0x2FFB)
            || (c >= 0x0340 && c <= 0x0341)
            || (c >= 0x200E && c <= 0x200F)
            || (c >= 0x202A && c <= 0x202E)
            || (c >= 0x206A && c <= 0x206F)
            || (c == 0xE0001)
            || (c >= 0xE0020 && c <= 0xE007F);
        }

        private static bool IsIgnorableCharacter(char c)
        {
            return
                (c == 0x00AD)
                || (c == 0x034F)
                || (c == 0x1806)
                || ((c >= 0x180B) && (c <= 0x180D))
                || ((c >= 0x200B) && (c <= 0x200D))
                || (c == 0x2060)
                || ((c >= 0xFE00) && (c <= 0xFE0F))
                || (c == 0xFEFF);
        }

        private static bool IsSpaceCharacter(char c)
        {
        return 
            (c == 0x00A0)
            || (c == 0x1680)
            || ((c >= 0x2000) && (c <= 0x200B))
            || (c == 0x202F)
            || (c == 0x205F)
            || (c == 0x3000);
        }
    }
}
