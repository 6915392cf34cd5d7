using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(82)]
	class ResponseQuotaResources : ResponseParser
	{
		string _quotaRoot;
		Quota _quota;
		public string QuotaRoot {
			get { return _quotaRoot; }
			private set { _quotaRoot = value; }
		}
		public Quota Quota {
			get { return _quota; }
			private set { _quota = value; }
		}

		internal ResponseQuotaResources(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			var digits = new ResponseNumberParser(stream);
			Quota = (Quota)digits.ReadValue();
			int length = Source.Length - 1;
			QuotaRoot = digits.ReadString(length, TextEncodings.Default);
		}
	}
}
