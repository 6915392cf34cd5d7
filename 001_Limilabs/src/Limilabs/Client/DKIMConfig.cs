/*
 * Turns a DKIM key record's tag list into an object with one nullable string per tag. Parse hands
 * the text to TAG.Parse, then reads each known tag by name; the setters are private, so values
 * come only from Parse.
 */
namespace Limilabs.Client;

class DKIMConfig {
    string? _publicKeyPem;
    string? _keyRecordType;
    string? _flags;
    string? _serviceType;
    string? _granularity;
    string? _testMode;
    string? _hashAlgorithm;
    string? _notes;

    public string? publicKeyPem {
        get => _publicKeyPem;
        private set => _publicKeyPem = value;
    }
    public string? keyRecordType {
        get => _keyRecordType;
        private set => _keyRecordType = value;
    }
    public string? flags {
        get => _flags;
        private set => _flags = value;
    }
    public string? serviceType {
        get => _serviceType;
        private set => _serviceType = value;
    }
    public string? granularity {
        get => _granularity;
        private set => _granularity = value;
    }
    public string? testMode {
        get => _testMode;
        private set => _testMode = value;
    }
    public string? hashAlgorithm {
        get => _hashAlgorithm;
        private set => _hashAlgorithm = value;
    }
    public string? notes {
        get => _notes;
        private set => _notes = value;
    }

    public static DKIMConfig Parse(string config) {
        Dictionary<string, string> dictionary = TAG.Parse(config);
        // A tag missing from the dictionary gives null instead of a KeyNotFoundException; whatever
        // string the dictionary holds, including an empty one, passes through unchanged.
        string? Get(string tag) => dictionary.TryGetValue(tag, out var value) ? value : null;
        return new DKIMConfig {
            publicKeyPem = Get(Tag.PublicKeyPem),
            keyRecordType = Get(Tag.KeyRecordType),
            flags = Get(Tag.Flags),
            serviceType = Get(Tag.ServiceType),
            testMode = Get(Tag.TestMode),
            hashAlgorithm = Get(Tag.HashAlgorithm),
            granularity = Get(Tag.Granularity),
            notes = Get(Tag.Notes),
        };
    }
}
