using System.IO;

namespace Limilabs.Client.IMAP {
	[NoLogging(94)]
	class ResponseQuota : ResponseParser
	{
		ushort _num;
		string _atom;
		short _code;
		public ushort Num {
			get { return _num; }
			private set { _num = value; }
		}
		public string Atom {
			get { return _atom; }
			private set { _atom = value; }
		}
		public short Code {
			get { return _code; }
			private set { _code = value; }
		}

		internal ResponseQuota(ResponseSource source) : base(source) {}

		public override void Parse(Stream stream)
		{
			var digits = new ResponseNumberParser(stream);
			Code = digits.ReadShort();
			Num = digits.ReadUShort();

			Atom = new ResponseQuotedParser().Quoted(stream);
		}
	}
}
