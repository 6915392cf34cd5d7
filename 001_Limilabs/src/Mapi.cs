/// <summary>
/// Lists MAPI property type codes. Integer16 and Short share 2, and MultiValue 4096 is a flag OR-ed
/// onto a base type, so 4096 | 31 = 4127 is multi-valued Unicode.
/// </summary>
internal enum MapiPropertyType : ushort
{
    Unspecified = 0,
    Null = 1,
    Integer16 = 2,
    Short = 2,
    Long = 3,
    Float = 4,
    Double = 5,
    Currency = 6,
    AppTime = 7,
    Error = 10,
    Boolean = 11,
    Object = 13,
    LongLong = 20,
    String8 = 30,
    Unicode = 31,
    SysTime = 64,
    ClassId = 72,
    ServerEntryId = 251,
    Restriction = 253,
    Actions = 254,
    Binary = 258,
    MultiValue = 4096,
}

internal enum VariantType
{
    Int32 = 3,
    Double = 5,
    FileTime = 64,
    Boolean = 11,
    AnsiString = 30,
}
