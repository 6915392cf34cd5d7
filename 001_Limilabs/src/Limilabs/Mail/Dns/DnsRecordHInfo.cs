/*
 * Reads two consecutive text strings from the record data, the first into Flags and the second
 * into Separator.
 */
using System.IO;

namespace Limilabs.Mail.Dns {
	[___0__(65)]
	class DnsRecordHInfo : DnsRecord
	{
		string _flags;
		string _separator;

		internal DnsRecordHInfo( DnsRecordBase source ) : base( source ) { }

		public string Flags {
			get { return _flags; }
			private set { _flags = value; }
		}

		public string Separator {
			get { return _separator; }
			private set { _separator = value; }
		}

		public override void Parse(Stream stream)
		{
			// Each parser starts where the previous read stopped, so swapping these lines would
			// swap the two values.
			Flags = new DnsTextParser().Parse( stream );
			Separator = new DnsTextParser().Parse( stream );
		}
	}
}
