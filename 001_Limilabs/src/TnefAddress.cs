/// <summary>
/// A mutable holder for an address, display name and address type. GetFrom fills one from the
/// sender attribute, and TnefRecipient extends it with a recipient type.
/// </summary>
internal class TnefAddress {
    private string address;
    private string name;
    private string addressType;
    public string Address {
        get {
            return this.address;
        }
        set {
            this.address = value;
        }
    }
    public string Name {
        get {
            return this.name;
        }
        set {
            this.name = value;
        }
    }
    public string AddressType {
        get {
            return this.addressType;
        }
        set {
            this.addressType = value;
        }
    }
}
