using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(65)]
	class ResponseStatusParser : ResponseParser
	{
		string _state;
		string _tag;

		internal ResponseStatusParser( ResponseSource source ) : base( source ) { }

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
			State = new ResponseBracketParser().Brackets( stream );
			Tag = new ResponseBracketParser().Brackets( stream );
		}
	}
}
