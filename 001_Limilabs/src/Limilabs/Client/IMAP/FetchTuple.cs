/*
 * Holds one FETCH result: its message number and the token data returned for it.
 */
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class FetchTuple
    {
        private long _messageNo;
        private TokenPart _data;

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

        /// <summary>
        /// Nothing is stored for the UID itself. It is read again from the part of Data under a
        /// fixed key on every access, so it follows any later change to Data, and
        /// TokenConverter.ToNullableLong decides the result when that part is absent.
        /// </summary>
        public long? Uid
        {
            get
            {
                return TokenConverter.ToNullableLong(Data.GetPart(_.__0(102)));
            }
        }

        public TokenPart Data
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
