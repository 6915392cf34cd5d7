/*
 * Holds a root sorter that can be replaced and renders it into a command, failing through
 * Guard.NotNull when no sorter has been set.
 */
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class SortQueryBuilder
    {
        private ISorter _baseQuery;

        /// <summary>
        /// This constructor leaves BaseQuery null, so BaseQuery has to be assigned before Render is
        /// called.
        /// </summary>
        public SortQueryBuilder() : this(null)
        {
        }

        public SortQueryBuilder(ISorter baseQuery) 
        {
            _baseQuery = baseQuery;
        }

        public ISorter BaseQuery
        {
            get
            {
                return _baseQuery;
            }
            set
            {
                _baseQuery = value;
            }
        }

        public void Render(ImapCommand imapCommand)
        {
            Guard.NotNull(BaseQuery, _.__0(161));
            BaseQuery.Render(imapCommand);
        }
    }
}
