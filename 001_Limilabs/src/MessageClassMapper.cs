/// <summary>
/// Translates a message class read from an attribute into a preferred form. The input is normalized
/// by a string replacement and trimming, then looked up in a fixed table. When the lookup yields
/// null, the normalized text itself is returned, and null input gives null.
/// </summary>
internal class MessageClassMapper {
    private readonly SafeDictionary<string, string> knownClasses = new SafeDictionary<string, string>(){{ Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }, { Constants.Get(""), Constants.Get("") }};

    private string Normalize(string messageClass) {
        return messageClass?.Replace(Constants.Get(""), Constants.Get("")).Trim();
    }

    public string Map(string messageClass) {
        if (messageClass == null) {
            return null;
        }
        messageClass = this.Normalize(messageClass);
        return this.knownClasses[messageClass] ?? messageClass;
    }
}
