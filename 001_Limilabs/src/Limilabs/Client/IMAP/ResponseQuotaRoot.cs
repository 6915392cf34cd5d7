using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(33)]
	class ResponseQuotaRoot : ResponseParser
	{
		string _quotaRoot;
		public string Quota {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}

		internal ResponseQuotaRoot(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			Quota = new ResponseQuotedParser().Quoted( stream );
		}
	}
}
