/*
 * Fills the record from its data: two strings read one after another with DnsTextParser.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(65)]
	class DnsRecordISDN : DnsRecord
	{
		string _state;
		string _tag;

		internal DnsRecordISDN( DnsRecordBase source ) : base( source ) { }

		public string State {
			get { return _state; }
			private set { _state = value; }
		}

		public string Tag {
			get { return _tag; }
			private set { _tag = value; }
		}

		public override void Parse(Stream stream)
		{
			// Each parse consumes its string from the stream, so State must be read before Tag.
			State = new DnsTextParser().Parse( stream );
			Tag = new DnsTextParser().Parse( stream );
		}
	}
}
