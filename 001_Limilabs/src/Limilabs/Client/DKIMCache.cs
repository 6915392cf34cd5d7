/*
 * Caches DNS results for DKIM keys in one static dictionary guarded by one lock, so every
 * DKIMCache instance shares the same entries. Each Get first drops expired entries, then looks up
 * the key; Add keeps the first entry for a key and never replaces it.
 */
using System.Collections.Generic;
using Limilabs.Mail.DKIM;

namespace Limilabs.Client;

class DKIMCache {
    static readonly object Locker = new();

    static readonly Dictionary<string, CachedTtl<string>> Cache = new();

    public CachedTtl<string>? Get(string domain) {
        lock (Locker) {
            ClearExpired();
            if (Cache.ContainsKey(domain)) {
                return Cache[domain];
            }
        }
        return null;
    }

    void ClearExpired() {
        List<string> toRemove = new();

        foreach (KeyValuePair<string, CachedTtl<string>> pair in Cache) {
            if (pair.Value.HasExpired()) {
                toRemove.Add(pair.Key);
            }
        }

        // Removal happens after the loop because changing a Dictionary while enumerating it
        // throws.
        toRemove.ForEach(x => Cache.Remove(x));
    }

    public void Add(string selector, string domain, string? publicKey) {
        Add(new DKIMLookup(selector, domain), publicKey);
    }

    public void Add(DKIMLookup lookup, string? publicKey) {
        lock (Locker) {
            if (!Cache.ContainsKey(lookup.Key)) {
                Cache.Add(lookup.Key, new CachedTtl<string>(publicKey));
            }
        }
    }
}
