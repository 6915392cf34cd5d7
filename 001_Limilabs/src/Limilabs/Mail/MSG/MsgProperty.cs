/*
 * Holds one 16-byte property entry. The caller reads the 2-byte type first; Read then takes a
 * 2-byte id, skips 4 bytes and keeps the last 8 bytes as Value.
 */
namespace Limilabs.Mail.MSG;

internal class MsgProperty
{
    public PropertyType Type { get; set; }
    public PropertyId Id { get; set; }
    public long Value { get; set; }

    public virtual void Read(BinaryDataReader reader)
    {
        Id = (PropertyId)reader.ReadUInt16();
        reader.ReadInt32();
        Value = reader.ReadInt64();
    }

    public override string ToString()
    {
        return
            $"ID: {Id}\nType: {Type}\nTag: {Id.ToString()}\nType: {Type.ToString()}\nSize: {Value}";
    }
}
