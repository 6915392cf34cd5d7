/*
 * Writes one sort key, given at construction, into an IMAP command as a single argument.
 */
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class BaseSortQuery : ISorter
    {
        private readonly string _sortBy;

        public BaseSortQuery(string sortBy) 
        {
            _sortBy = sortBy;    
        }

        public void Render(ImapCommand imapCommand)
        {
            imapCommand.Add(_sortBy);
        }
    }
}
