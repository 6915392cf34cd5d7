using System;
using System.IO;
using Limilabs.Mail.Apple;

[___0__(217)]
internal class AppleSingleParser
{
  	public AppleSingle Parse(byte[] data)
	{
        AppleSingle appleSingle = new AppleSingle();
        MemoryStream memoryStream = new MemoryStream(data);
        ___00__000 reader = new ___00__000(memoryStream);
		appleSingle.MagicNumber = (MagicNumber)reader.__0();
		appleSingle.Version = reader.__0();
		reader.__0_(16L);
        int count = reader.__();
		if (count < 0 || (long)count * 12L > memoryStream.Length - memoryStream.Position)
		{
			throw new InvalidDataException("Invalid AppleSingle entry count.");
		}
		for (int i = 0; i < count; i++)
		{
			appleSingle.Entries.Add(new Entry{
				EntryId = (EntryId)reader.__0(),
				_0 = reader.__0(),
				__ = reader.__0()
			});
		}
		foreach (Entry entry in appleSingle.Entries)
		{
			long offset = (long)entry._0;
			long length = (long)entry.__;
			if (offset < 0L || length < 0L || offset > memoryStream.Length - length)
			{
				throw new InvalidDataException("Invalid AppleSingle entry.");
			}
			memoryStream.Seek((long)entry._0, SeekOrigin.Begin);
			entry.Data = reader.__0_(entry.__);
		}
		return appleSingle;
	}
}
