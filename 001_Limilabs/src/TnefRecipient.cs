/// <summary>
/// An address together with the recipient type read from a recipient table row.
/// </summary>
internal class TnefRecipient : TnefAddress {
    private RecipientType type;
    public RecipientType Type {
        get {
            return this.type;
        }
        set {
            this.type = value;
        }
    }
}
