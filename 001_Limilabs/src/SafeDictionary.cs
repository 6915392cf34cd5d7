using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary whose indexer gives the default value (null for references) for a missing key
/// instead of throwing.
/// </summary>
[Serializable]
internal class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public SafeDictionary()
    {
    }

    protected SafeDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    public new TValue this[TKey key]
    {
        get
        {
            TValue value;
            return TryGetValue(key, out value) ? value : default(TValue);
        }
        set { base[key] = value; }
    }
}
