/*
 * Parses a property stream made of an 8-byte header followed by 16-byte entries; empty data gives
 * an empty list.
 */
using System.Collections.Generic;
using System.IO;

namespace Limilabs.Mail.MSG;

internal class PropertyListReader
{
    public List<MsgProperty> Read(byte[] data)
    {
        List<MsgProperty> properties = [];

        if (data.Length == 0) return properties;
        
        var reader = new BinaryDataReader(new MemoryStream(data));

        // Skip first 8 bytes, 8 bytes where reserved for future use.
        reader.Skip(8);

        // Bytes left over after the last full entry are ignored; for example, 45 bytes give (45 -
        // 8) / 16 = 2 entries.
        int count = (data.Length - 8) / 16;
        for (int i = 0; i < count; i++)
        {
            properties.Add(new PropertyEntryReader().Read(reader));
        }

        return properties;
    }
}
