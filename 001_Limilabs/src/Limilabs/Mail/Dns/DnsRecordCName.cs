/*
 * Fills the record from its data, which is a single domain name.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(33)]
	class DnsRecordCName : DnsRecord
	{
		string _quotaRoot;
		public string Quota {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}

		internal DnsRecordCName(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			// DnsNameParser reads the name from the stream and leaves it past the name.
			Quota = new DnsNameParser().Parse( stream );
		}
	}
}
