using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(571)]
	class ResponseQuotaParser : ResponseParser
	{
		string _quotaRoot;
		public string QuotaRoot {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}

		internal ResponseQuotaParser(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			string value = 
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("") + "" +
				stream.ReadByte().ToString("") + stream.ReadByte().ToString("");

			QuotaRoot = value;
		}
	}
}
