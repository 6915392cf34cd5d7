/// <summary>
/// The type of a TNEF attribute's data: the high word of its attribute tag (MS-OXTNEF).
/// </summary>
internal enum AttributeType : ushort
{
    Triples = 0x0000,
    String = 0x0001,
    Text = 0x0002,
    Date = 0x0003,
    Byte = 0x0006,
}
