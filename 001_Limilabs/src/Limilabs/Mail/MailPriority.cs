/*
 * Classifies a priority value by its leading prefix. Is5 checks the first prefix list and Is4 the
 * second, and each returns true on the first prefix that TextHelper.StartsWith matches.
 */
namespace Limilabs.Mail
{
    using System.Collections.Generic;

    internal class MailPriority
    {
        public static bool Is5(string value)
        {
            foreach (var prefix in FirstPrefixes)
            {
                if (TextHelper.StartsWith(value, prefix))
                    return true;
            }

            return false;
        }

        public static bool Is4(string value)
        {
            foreach (var prefix in SecondPrefixes)
            {
                if (TextHelper.StartsWith(value, prefix))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Each list is built by splitting a token string and appending ':' to every piece, so a
        /// value has to begin with a token followed by a colon to match.
        /// </summary>
        static readonly List<string> FirstPrefixes = new StringSplitter("-3 -2 1 2").Split().ConvertAll(x => x + ":");
        static readonly List<string> SecondPrefixes = new StringSplitter("3 4 X").Split().ConvertAll(x => x + ":");
    }
}
