using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Picks from lists parsed out of a reply.
    /// </summary>
    internal static class CollectionUtil
    {
        /// <summary>
        /// The only item; null when the list is empty or holds more than one.
        /// </summary>
        public static T SingleOrNull<T>(List<T> list) where T : class
        {
            return list.Count == 1 ? list[0] : null;
        }

        /// <summary>
        /// The first item; null when the list is empty.
        /// </summary>
        public static T Head<T>(this List<T> list) where T : class
        {
            return list.Count > 0 ? list[0] : null;
        }
    }
}
