/*
 * Reads one property entry. The 2-byte type comes first and selects the class, MsgTimeProperty for
 * SysTime and MsgProperty otherwise, and that object then reads the rest of the entry.
 */
namespace Limilabs.Mail.MSG;

internal class PropertyEntryReader
{
    public MsgProperty Read(BinaryDataReader reader)
    {
        var type = (PropertyType)reader.ReadUInt16();

        MsgProperty property = Create(type);
        property.Type = type;
        property.Read(reader);

        return property;
    }

    private static MsgProperty Create(PropertyType type)
    {
        if (type == PropertyType.SysTime)
            return new MsgTimeProperty();

        return new MsgProperty();
    }
}
