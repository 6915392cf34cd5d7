namespace Limilabs.Client;

class DKIMCache {
    static readonly object Locker = new();

    static readonly Dictionary<string, Timed<string>> Cache = new();

    public Timed<string>? Get(string domain) {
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

        foreach (KeyValuePair<string, Timed<string>> pair in Cache) {
            if (pair.Value.HasExpired()) {
                toRemove.Add(pair.Key);
            }
        }

        toRemove.ForEach(x => Cache.Remove(x));
    }

    public void Add(string selector, string domain, string? publicKey) {
        Add(new DKIMLookup(selector, domain), publicKey);
    }

    public void Add(DKIMLookup lookup, string? publicKey) {
        lock (Locker) {
            if (!Cache.ContainsKey(lookup.Key)) {
                Cache.Add(lookup.Key, new Timed<string>(publicKey));
            }
        }
    }
}
