/*
 * Parses an AppleSingle buffer read big-endian: header fields, then a table of 12-byte entry
 * descriptors, then each entry's bytes, found by seeking to its offset. Counts and ranges that
 * don't fit the buffer throw InvalidDataException.
 */
using System;
using System.IO;
using Limilabs.Mail.Apple;
using Mail.IO;

[___0__(217)]
internal class AppleSingleParser
{
  	public AppleSingle Parse(byte[] data)
	{
        AppleSingle appleSingle = new AppleSingle();
        MemoryStream memoryStream = new MemoryStream(data);
        BigEndianReader reader = new BigEndianReader(memoryStream);
		appleSingle.MagicNumber = (MagicNumber)reader.ReadInt32();
		appleSingle.Version = reader.ReadInt32();
		reader.ReadBytes(16L);
        int count = reader.ReadUInt16();
		// The header read so far is 26 bytes and each descriptor takes 12, so a count of 3 needs
		// 36 more bytes or the buffer is rejected.
		if (count < 0 || (long)count * 12L > memoryStream.Length - memoryStream.Position)
		{
			throw new InvalidDataException("Invalid AppleSingle entry count.");
		}
		for (int i = 0; i < count; i++)
		{
			appleSingle.Entries.Add(new Entry{
				EntryId = (EntryId)reader.ReadInt32(),
				Offset = reader.ReadInt32(),
				Length = reader.ReadInt32()
			});
		}
		foreach (Entry entry in appleSingle.Entries)
		{
			long offset = entry.Offset;
			long length = entry.Length;
			// A range past the end is rejected: with length 100 in an 80-byte buffer, Length -
			// length is -20, so every offset fails.
			if (offset < 0L || length < 0L || offset > memoryStream.Length - length)
			{
				throw new InvalidDataException("Invalid AppleSingle entry.");
			}
			memoryStream.Seek(offset, SeekOrigin.Begin);
			entry.Data = reader.ReadBytes(entry.Length);
		}
		return appleSingle;
	}
}
