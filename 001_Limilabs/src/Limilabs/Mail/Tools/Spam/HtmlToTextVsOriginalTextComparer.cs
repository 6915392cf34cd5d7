using System;

namespace Limilabs.Mail.Tools.Spam
{
    /// <summary>
    /// Chooses the body text to learn from: the text made from the HTML body or the plain text
    /// body, whichever holds more words.
    /// </summary>
    class HtmlToTextVsOriginalTextComparer
    {
        public bool IsMoreDetailed(string textFromHtml, string text)
        {
            return CountWords(textFromHtml) > CountWords(text);
        }

        static int CountWords(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
        }
    }
}
