/*
 * Four record types read domain names from their data: MB, MG and MR read one name each, and MINFO
 * reads two.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(13)]
	class DnsRecordMB : DnsRecord
	{
		internal DnsRecordMB(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			// The name is read and not kept, which still moves the stream past the data.
			new DnsNameParser().Parse(stream);
		}
	}

	[___0__(13)]
	class DnsRecordMG : DnsRecord
	{
		internal DnsRecordMG(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			new DnsNameParser().Parse(stream);
		}
	}

	[___0__(65)]
	class DnsRecordMINFO : DnsRecord
	{
		string _first;
		string _second;

		public string First {
			get { return _first; }
			private set { _first = value; }
		}

		public string Second {
			get { return _second; }
			private set { _second = value; }
		}

		internal DnsRecordMINFO(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			// The two names follow each other in the data, so the read order sets which is First
			// and which is Second.
			First = new DnsNameParser().Parse(stream);
			Second = new DnsNameParser().Parse(stream);
		}
	}

	[___0__(13)]
	class DnsRecordMR : DnsRecord
	{
		internal DnsRecordMR(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			new DnsNameParser().Parse(stream);
		}
	}
}
