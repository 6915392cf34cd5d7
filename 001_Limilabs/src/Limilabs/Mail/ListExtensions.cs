using System.Collections.Generic;

namespace Limilabs.Mail
{
    /// <summary>
    /// List&lt;T&gt;.AddRange for the IList&lt;T&gt; collections of the mail and its builder.
    /// </summary>
    internal static class ListExtensions
    {
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
                list.Add(item);
        }
    }
}
