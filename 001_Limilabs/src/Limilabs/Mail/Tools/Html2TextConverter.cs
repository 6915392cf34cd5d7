namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// Html2Text converter.
    /// </summary>
    public class Html2TextConverter
    {
        /// <summary>
        /// Converts Html to plain text.
        /// </summary>
        public string GetPlainText(string html)
        {
            // Null and empty input are returned unchanged, so null stays null.
            if (string.IsNullOrEmpty(html))
                return html;

            return new HtmlToText().Html2Text(html);
        }
    }
}
