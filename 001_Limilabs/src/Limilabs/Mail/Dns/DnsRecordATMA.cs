/*
 * Fills a record from its data: one byte, then the rest of the data as text.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns {
	[___0__(82)]
	class DnsRecordATMA : DnsRecord
	{
		string _quotaRoot;
		byte _quota;
		public string QuotaRoot {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}
		public byte Quota {
			get { return _quota; }
			private set { _quota = value; }
		}

		internal DnsRecordATMA(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			var digits = new BigEndianReader(stream);
			Quota = digits.ReadByte();
			// Reads the record's declared data length minus the byte Quota has already consumed.
			int length = RecordBase.Length - 1;
			QuotaRoot = digits.ReadString(length, Encodings.Default);
		}
	}
}
