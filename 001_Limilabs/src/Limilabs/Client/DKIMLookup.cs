/*
 * Identifies a DKIM key record by selector and domain and builds the DNS name that is queried and
 * used as the cache key. Equality and hashing use only that name, so two lookups match whenever
 * their names agree ignoring case.
 */
namespace Limilabs.Client;

/// <summary>
/// DKIM Lookup Key
/// </summary>
class DKIMLookup {
    readonly string _selector;
    readonly string _domain;
    readonly string _key;

    /// <summary>
    /// Selector
    /// </summary>
    public string Selector {
        get => _selector;
    }

    /// <summary>
    /// Domain
    /// </summary>
    public string Domain {
        get => _domain;
    }

    /// <summary>
    /// Key for cache
    /// </summary>
    public string Key {
        get => _key;
    }

    /// <summary>
    /// ctor
    /// </summary>
    public DKIMLookup(string selector, string domain) {
        _selector = selector;
        _domain = domain;

        // Example: selector "S1" and domain "Example.com" give "s1._domainkey.example.com";
        // lowercasing makes case variants equal.
        _key = (Selector + "._domainkey." + Domain).ToLowerInvariant();
    }

    protected bool Equals(DKIMLookup other) {
        return string.Equals(_key, other._key);
    }

    public override bool Equals(object? obj) {
        if (obj == null) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        if (obj.GetType() != GetType()) {
            return false;
        }
        return Equals((DKIMLookup)obj);
    }

    public override int GetHashCode() {
        return _key.GetHashCode();
    }

    public static bool operator ==(DKIMLookup? left, DKIMLookup? right) {
        // The static object.Equals handles null on either side and then calls the override, so two
        // nulls are equal and one null is not.
        return Equals(left, right);
    }

    public static bool operator !=(DKIMLookup? left, DKIMLookup? right) {
        return !Equals(left, right);
    }

    public override string ToString() {
        return _key;
    }
}
