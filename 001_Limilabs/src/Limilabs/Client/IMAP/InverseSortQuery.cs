/*
 * Wraps another sorter and writes a fixed keyword, then a space, then the inner sorter's output,
 * so the keyword always comes before the wrapped key.
 */
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class InverseSortQuery : ISorter
    {
        private readonly ISorter _inner;
        
        public InverseSortQuery(ISorter inner) 
        {
            _inner = inner;
        }

        public void Render(ImapCommand imapCommand)
        {
            imapCommand.Add(_.__0(80));
            imapCommand.AddSpace();
            _inner.Render(imapCommand);
        }
    }
}
