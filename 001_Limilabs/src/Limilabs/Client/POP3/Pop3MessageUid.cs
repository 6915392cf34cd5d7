/*
 * Pairs a message number with its string unique id; both are set once in the constructor and
 * exposed read-only.
 */
namespace Limilabs.Client.POP3
{
    internal class Pop3MessageUid
    {
        private readonly string _uid;
        private readonly long _number;

        public string Uid
        {
            get { return _uid; }
        }

        public long Number
        {
            get { return _number; }
        }

        public Pop3MessageUid( long number, string uid )
        {
            _number = number;
            _uid = uid;
        }
    }
}
