/// <summary>
/// Names the parts of a BER identifier octet: universal tag numbers, class values already shifted
/// into the top two bits, and masks that split an octet back into class, constructed bit and tag
/// number.
/// </summary>
internal enum BerTag : byte
{
    EndOfContent = 0,
    Boolean = 1,
    Integer = 2,
    BitString = 3,
    OctetString = 4,
    Null = 5,
    ObjectIdentifier = 6,
    ObjectDescriptor = 7,
    External = 8,
    Real = 9,
    Enumerated = 10,
    Utf8String = 12,
    RelativeOid = 13,
    Sequence = 16,
    Set = 17,
    NumericString = 18,
    PrintableString = 19,
    T61String = 20,
    VideotexString = 21,
    Ia5String = 22,
    UtcTime = 23,
    GeneralizedTime = 24,
    GraphicString = 25,
    VisibleString = 26,
    GeneralString = 27,
    UniversalString = 28,
    BmpString = 30,
    /// <summary>
    /// The SET identifier octet, constructed bit included: BerTaggedSet writes as a SET.
    /// </summary>
    TaggedSet = 49,
}

/// <summary>
/// Each class value is already in bits 8 and 7, so it can be OR-ed straight with a tag number. For
/// example, ContextSpecific 128, plus constructed 32, plus tag 0 gives 160.
/// </summary>
internal enum BerTagClass : byte
{
    Universal = 0,
    Application = 64,
    ContextSpecific = 128,
    Private = 192,
}

internal static class Asn1Masks
{
    public const byte ClassMask = 192;
    public const byte ConstructedFlag = 32;
    /// <summary>
    /// Worked split of 49: 49 &amp; 192 = 0 (Universal), 49 &amp; 32 is nonzero (constructed), and
    /// 49 &amp; 31 = 17 (Set).
    /// </summary>
    public const byte TagMask = 31;
}
