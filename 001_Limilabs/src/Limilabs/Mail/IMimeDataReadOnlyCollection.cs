using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail
{
    /// <summary>
    /// IMimeData read-only collection.
    /// </summary>
    public interface IMimeDataReadOnlyCollection : IEnumerable<MimeData>
    {
        /// <summary>
        /// Gets the <see cref="MimeData"/> with the specified content id.
        /// </summary>
        /// <value>MimeData object.</value>
        MimeData this[string contentId] { get; }

        /// <summary>
        /// Gets the <see cref="MimeData"/> at the specified index.
        /// </summary>
        /// <value>MimeData object.</value>
        MimeData this[int index] { get; }

        /// <summary>
        /// Gets the number of mimedata objects.
        /// </summary>
        /// <value>Count.</value>
        int Count { get; }

        /// <summary>
        /// Performs an operation on each mimedata object.
        /// </summary>
        /// <param name="action">The action.</param>
        void ForEach(Action<MimeData> action);

        /// <summary>
        /// Finds the first mimedata object that matches the specified criteria.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>MimeData object.</returns>
        MimeData Find(Predicate<MimeData> predicate);

        /// <summary>
        /// Finds all mimedata objects that match the specified criteria.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>List of mimedata objects.</returns>
        List<MimeData> FindAll(Predicate<MimeData> predicate);

        /// <summary>
        /// Determines whether the specified mime data is exists.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if specified mime data exists; otherwise, <c>false</c>.
        /// </returns>
        bool Contains(MimeData item);

        /// <summary>
        /// Returns list of mimedata objects.
        /// </summary>
        List<MimeData> ToList();
    }
}
