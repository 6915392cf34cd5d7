/*
 * Splits text into words on whitespace. It strips trailing punctuation and closing brackets, then
 * leading opening brackets and quotes, and drops tokens that end up empty.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Tools.Spam
{
    class NaiveBayesWordSplitter
    {
        /// <summary>
        /// Extracts the features.
        /// </summary>
        /// <param name="statement">The statement.</param>
        /// <returns></returns>
        public List<string> SplitWords(string statement)
        {
            List<string> list = new List<string>();
            // Null or empty text yields an empty list rather than an exception.
            if (string.IsNullOrEmpty(statement))
                return list;

            // With no arguments, Split breaks on any whitespace, and runs of spaces give empty
            // entries that are skipped below.
            string[] words = statement.Split();
            foreach (string word in words)
            {
                if (string.IsNullOrEmpty(word))
                    continue;

                char[] trims = new char[] { '.', ',', ';', '\'', '"', '!', '?', ')', ']', '}', '>', };
                char[] trimStarts = new char[] { '(', '[', '{', '\'', '"', '<', };

                // The end is trimmed before the start. For example, "(hello!)" becomes "(hello"
                // and then "hello", while "..." becomes empty and is dropped.
                string w = word.TrimEnd(trims);
                w = w.TrimStart(trimStarts);
                if (string.IsNullOrEmpty(w)==false)
                    list.Add(w);
            }
            return list;
        }
    }
}
