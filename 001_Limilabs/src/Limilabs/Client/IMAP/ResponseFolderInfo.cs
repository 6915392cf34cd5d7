using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(65)]
	class ResponseFolderInfo : ResponseParser
	{
		string _flags;
		string _separator;

		internal ResponseFolderInfo( ResponseSource source ) : base( source ) { }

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
			Flags = new ResponseBracketParser().Brackets( stream );
			Separator = new ResponseBracketParser().Brackets( stream );
		}
	}
}
