/*
 * Reads a big-endian signed 16-bit Code, then an unsigned 16-bit Num, then a domain name into
 * Atom.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns {
	[___0__(94)]
	class DnsRecordAFSDB : DnsRecord
	{
		ushort _num;
		string _atom;
		short _code;
		public ushort Num {
			get { return _num; }
			private set { _num = value; }
		}
		public string Atom {
			get { return _atom; }
			private set { _atom = value; }
		}
		public short Code {
			get { return _code; }
			private set { _code = value; }
		}

		internal DnsRecordAFSDB(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			var digits = new BigEndianReader(stream);
			// These two reads must come before the name parse, because all three consume the same
			// stream in order; reordering them would misalign every field.
			Code = digits.ReadInt16();
			Num = digits.ReadUInt16();

			Atom = new DnsNameParser().Parse(stream);
		}
	}
}
