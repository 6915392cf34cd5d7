using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(140)]
	class ResponseQuotaMinimal : ResponseParser
	{
		string _atom;
		public string Atom {
			get { return _atom; }
			private set { _atom = value; }
		}

		internal ResponseQuotaMinimal(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			Atom =
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString() + "" +
				stream.ReadByte().ToString()
			;
		}
	}
}
