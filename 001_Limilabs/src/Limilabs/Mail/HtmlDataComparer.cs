/*
 * Decides whether a candidate MIME text part should replace the current one. A candidate whose
 * main content type is "text" always wins, and a current part of that type is kept. Otherwise a
 * longest-common-subsequence comparison of the two texts decides.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.MIME;

    internal class HtmlDataComparer
    {
        /// <summary>
        ///  Longest common string wins
        /// </summary>
        public bool IsBetter(MimeText current, MimeText candidate)
        {
            if (IsTextPlain(candidate))
                return true;

            if (IsTextPlain(current))
                return false;

            LongestCommonSubsequence lcs = new LongestCommonSubsequence();
            return lcs.IsBetter(current.Text, candidate.Text);
        }

        private static bool IsTextPlain(MimeText text)
        {
            // Only the main type is read, so any "text/..." subtype counts here.
            return text.ContentTypeHeader["type"] == "text";
        }
    }
}
