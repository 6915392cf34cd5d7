using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A dictionary whose indexer gives the value type's default (null) for a missing key.
    /// </summary>
    internal class DefaultDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get { return TryGetValue(key, out TValue value) ? value : default; }
            set { base[key] = value; }
        }
    }
}
