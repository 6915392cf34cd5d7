/*
 * Parses the top-level property stream. Its 32-byte header holds the recipient and attachment
 * counts, and the 16-byte entries after it go into a MsgProperties.
 */
using System.IO;

namespace Limilabs.Mail.MSG;

internal class TopLevelPropertyReader
{
    public MsgProperties Read(byte[] data)
    {
        MsgProperties properties = new();

        var reader = new BinaryDataReader(new MemoryStream(data));

        // Skip first 8 bytes, 8 bytes where reserved for future use.
        reader.Skip(8);

        // These two 4-byte fields are read and dropped, which puts the two counts at offsets 16
        // and 20.
        reader.ReadInt32();
        reader.ReadInt32();

        properties.RecipientCount = (int)reader.ReadUInt32();
        properties.AttachmentCount = (int)reader.ReadUInt32();

        reader.Skip(8); // reserved

        // Entries start at offset 32; for example, 96 bytes give (96 - 32) / 16 = 4 entries.
        int count = (data.Length - 32) / 16;
        for (int i = 0; i < count; i++)
        {
            properties.Properties.Add(new PropertyEntryReader().Read(reader));
        }

        return properties;
    }
}
