/*
 * Reads sixteen bytes as eight pairs and formats every byte with the same format string. The two
 * bytes of each pair are joined directly, the eight pairs are joined with a separator, and the
 * result goes into QuotaRoot.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(571)]
	class DnsRecordAAAA : DnsRecord
	{
		string _quotaRoot;
		public string QuotaRoot {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}

		internal DnsRecordAAAA(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			string value = 
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("");

			// QuotaRoot is assigned only after all sixteen reads, so it keeps its earlier value if
			// a read throws.
			QuotaRoot = value;
		}
	}
}
