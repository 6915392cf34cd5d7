using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(13)]
	class ResponseQuotedSkipParser : ResponseParser
	{
		internal ResponseQuotedSkipParser(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			new ResponseQuotedParser().Quoted(stream);
		}
	}

	[NoLogging(13)]
	class ResponseQuotedIgnoreParser : ResponseParser
	{
		internal ResponseQuotedIgnoreParser(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			new ResponseQuotedParser().Quoted(stream);
		}
	}

	[NoLogging(65)]
	class ResponseQuotedPair : ResponseParser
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

		internal ResponseQuotedPair(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			First = new ResponseQuotedParser().Quoted(stream);
			Second = new ResponseQuotedParser().Quoted(stream);
		}
	}

	[NoLogging(13)]
	class ResponseQuotedDiscardParser : ResponseParser
	{
		internal ResponseQuotedDiscardParser(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			new ResponseQuotedParser().Quoted(stream);
		}
	}
}
