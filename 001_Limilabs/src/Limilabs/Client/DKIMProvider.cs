/*
 * Resolves a DKIM public key: it checks the shared cache, otherwise queries DNS TXT records for
 * the lookup key, takes the public key tag and turns it into an RSA provider. Missing, empty or
 * unreadable keys are logged and returned as null.
 */
using System.Security.Cryptography;
using Limilabs.Mail;

namespace Limilabs.Client;

class DKIMProvider {
    readonly bool _useCache;

    public DKIMProvider()
        : this(true) { }

    /// <summary>
    /// Each provider has its own DKIMCache object, but that class keeps its entries in static
    /// fields, so all providers see the same cached keys.
    /// </summary>
    readonly DKIMCache _cache = new();

    public DKIMProvider(bool useCache) {
        _useCache = useCache;
    }

    string? Receive(string domain) {
        using DnsFactory factory = GlobalConfiguration.UseDnsOverHttps ? DnsFactory.CreateFactoryOverHTTPS() : DnsFactory.CreateFactoryOverUDP();
        factory.AddServer();
        return Receive(factory, domain);
    }

    string? Receive(DnsFactory factory, string domain) {
        Log.Write($"Receiving DKIM Record for: {domain}");
        DnsRequest request = new(domain, DnsType.Text, DnsClass.IN);
        DnsResponse response = factory.Resolve(request);

        DnsAnswerRecord? record = null;
        DnsAnswerAlias? alias = null;

        foreach (DnsAnswer answer in response.Answers) {
            if (answer is DnsAnswerAlias a) {
                alias = a;
            }
            if (answer is DnsAnswerRecord) {
                record = (DnsAnswerRecord)answer;
            }
        }

        // The loop keeps only the last alias and last record; a text record wins, and an alias
        // target is resolved again through the same factory.
        if (record != null) {
            string result = DKIMConfig.Parse(record.Data).publicKeyPem;
            Log.Write($"Receiving DKIM Record Complete: {result}");
            return result;
        }

        if (alias != null) {
            return Receive(factory, alias.Data);
        }

        Log.Write($"Receiving DKIM Record Complete: null");
        return null;
    }

    internal string? GetPublicKeyPem(DKIMLookup lookup) {
        if (_useCache) {
            Timed<string>? cached = _cache.Get(lookup.Key);
            if (cached != null) {
                return cached.Value;
            }
        }

        // The lookup key is the DNS name queried. A null result is cached too, so a missing record
        // is not queried again until its entry expires.
        string? publicKeyPem = Receive(lookup.Key);

        if (_useCache) {
            _cache.Add(lookup, publicKeyPem);
        }

        return publicKeyPem;
    }

    public RSACryptoServiceProvider? GetPublicKey(DKIMLookup lookup) {
        string? publicKeyPem = GetPublicKeyPem(lookup);
        if (publicKeyPem == null) {
            Log.Write(string.Format("Cannot find DKIM record for {0}._domainkey.{1}. DKIM record might be invalid or not publicly readable by your SPF provider. Nslookup might not be accurate due to the lack of security.", lookup.Selector, lookup.Domain));
            return null;
        }

        // An empty string means the record exists but its public key tag is empty, which is
        // reported apart from a missing record.
        if (publicKeyPem == "") {
            Log.Write(string.Format("Domain {0}._domainkey.{1} does not have public key assigned.", lookup.Selector, lookup.Domain));
            return null;
        }

        try {
            return new DKIMPublicKeyReader().Read(publicKeyPem);
        } catch (Exception ex) {
            Log.Write(string.Format("{0} for {2} and selector {1}. PublicKeyPem: {3}", ex.Message, lookup.Selector, lookup.Domain, publicKeyPem));
            return null;
        }
    }
}
