/*
 * Parses the record data as four bytes read in order, turns each into decimal text and joins them
 * into Atom.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(140)]
	class DnsRecordA : DnsRecord
	{
		string _atom;
		public string Atom {
			get { return _atom; }
			private set { _atom = value; }
		}

		internal DnsRecordA(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			// ReadByte returns -1 past the end of the stream, and that would appear in the text as
			// "-1".
			Atom =
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString()
			;
		}
	}
}
