using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class FetchTuple
    {
        private long _messageNo;
        private Token _data;

        public long MessageNumber
        {
            get
            {
                return _messageNo;
            }
            set
            {
                _messageNo = value;
            }
        }

        public long? Uid
        {
            get
            {
                return TokenConverter.ToNullableLong(Data.Find(_.__0(102)));
            }
        }

        public Token Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        public FetchTuple()
        {
        }
    }
}
