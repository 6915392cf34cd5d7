using System.Collections.Generic;

namespace Limilabs.Mail
{
    internal static class Util
    {
        public const string Crlf = "\r\n";

        /// <summary>
        /// Appends every item of the source to the target.
        /// </summary>
        public static void ForEach<T, TSource>(ICollection<T> target, IEnumerable<TSource> source) where TSource : T
        {
            foreach (TSource item in source)
                target.Add(item);
        }
    }
}
