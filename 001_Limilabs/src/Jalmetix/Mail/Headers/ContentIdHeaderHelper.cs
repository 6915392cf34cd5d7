/*
 * Extracts content IDs from 'cid:' references and undoes their percent escapes. GetContentId
 * checks the prefix and passes the rest to DecodeContentId, which runs the shared escape decoder
 * with '%'.
 */
using System;
using System.Text;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    public class ContentIdHeaderHelper
    {
        /// <summary>
        /// Each escape char plus two hex digits becomes one character, e.g. 'a%40b' gives 'a@b'. An
        /// escape too close to the end throws; null or empty gives an empty string.
        /// </summary>
        static string DecodeMessageID(string cid, char escapeChar)
        {
            if (string.IsNullOrEmpty(cid))
            {
                return string.Empty;
            }

            var result = new StringBuilder(cid.Length);

            for (var i = 0; i < cid.Length; i++)
            {
                if (cid[i] == escapeChar)
                {
                    if (i + 2 >= cid.Length)
                    {
                        throw new Exception("Error in QuotedPrintable string");
                    }

                    var b = Convert.ToByte(cid.Substring(i + 1, 2), 16);

                    result.Append(Convert.ToChar(b));

                    i += 2;
                }
                else
                {
                    result.Append(cid[i]);
                }
            }

            return result.ToString();
        }
        public static string DecodeContentId(string cid)
        {
            return DecodeMessageID(cid, '%');
        }
        /// <summary>
        /// The prefix check is case-sensitive and a non-'cid:' href returns null; 'cid:img%401'
        /// returns 'img@1'.
        /// </summary>
        public static string GetContentId(string href)
        {
            if (href == null)
                throw new ArgumentNullException("href");
            if (!href.StartsWith("cid:"))
                return null;
            return ContentIdHeaderHelper.DecodeContentId(href.Substring(4));
        }
    }
}
