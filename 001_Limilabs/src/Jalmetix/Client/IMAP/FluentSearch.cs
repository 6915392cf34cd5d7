/*
 * Builds and runs an IMAP SEARCH, or a SORT when a sorter is set, through fluent setters that each
 * return the same instance. A caller sets a criterion with Where, optionally sets an encoding,
 * result type or sorter, and then calls GetList or converts the search to List<long>.
 * BuildCommandList turns that state into an ImapCommandList, the executor delegate sends it, and
 * SearchResult or ESearchResult reads the ids from the reply. The criterion must be set before
 * Sort or any run, or an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    public class FluentSearch
    {
        /// <summary>
        /// Defaults to UIDs, and it decides whether the command gets the UID prefix.
        /// </summary>
        private ResultType resultType;
        private readonly ImapCommandExecutor executor;
        /// <summary>
        /// Fixed at construction. Only Sort consults it, unlike IsUidMode, which follows
        /// resultType.
        /// </summary>
        private readonly bool isUidMode;

        private ICriterion criterion;
        private ISorter sorter;

        /// <summary>
        /// Kept separate from encoding so that an explicit null from NoCharset can be told apart
        /// from no choice at all.
        /// </summary>
        private bool hasUsedEncoding;
        private Encoding encoding;

        /// <summary>
        /// A search that the client runs (UID mode).
        /// </summary>
        internal FluentSearch(Imap imap) : this(commands => imap.ExecuteCommand(imap.Command(commands.Command)), true)
        {
        }

        /// <summary>
        /// What the server supports, as the client read it.
        /// </summary>
        public ImapCapabilities SearchSettings { get; set; }

        /// <summary>
        /// Whether the server answers ESEARCH.
        /// </summary>
        public bool UseESearch { get; set; }

        internal FluentSearch(ImapCommandExecutor executor, bool isUidMode)
        {
            resultType = ResultType.Uids;

            this.executor = executor;
            this.isUidMode = isUidMode;
        }

        public FluentSearch ResultsAs(ResultType resultType)
        {
            this.resultType = resultType;
            return this;
        }

        public FluentSearch UseEncoding(Encoding encoding)
        {
            this.hasUsedEncoding = true;
            this.encoding = encoding;
            return this;
        }

        /// <summary>
        /// Sends the search with no CHARSET part even for non-ASCII criteria; for SORT it makes the
        /// charset US-ASCII.
        /// </summary>
        public FluentSearch NoCharset()
        {
            this.UseEncoding(null);
            return this;
        }

        public FluentSearch Where(ICriterion criterion)
        {
            this.criterion = criterion;
            return this;
        }

        /// <summary>
        /// Where must be called before Sort, since Sort throws when no criterion is set.
        /// </summary>
        public FluentSearch Sort(ISorter sorter)
        {
            throwIfNotUidMode();
            ThrowIfNoCriterion();

            this.sorter = sorter;
            return this;
        }

        public List<long> GetList()
        {
            ImapResponse response = executor(BuildCommandList());

            // SORT is sent with RETURN (ALL), so its reply is read with ESearchResult rather than
            // SearchResult.
            if (HasSorter)
            {
                return new ESearchResult(response).Ids();
            }

            return new SearchResult(response).Ids();
        }

        public async Task<List<long>> GetListAsync(CancellationToken cancel = default)
        {
            // The token is checked once before the search starts; the search itself then runs
            // through GetList.
            cancel.ThrowIfCancellationRequested();
            return GetList();
        }

        internal ImapCommandList BuildCommandList()
        {
            ThrowIfNoCriterion();

            Encoding classEncoding = findGoodEncoding();

            ImapCommandList commands = new ImapCommandList();


            // With default settings and a sorter, the command reads "UID SORT RETURN (ALL) (" +
            // sorter + ") US-ASCII " + criterion. Without a sorter, it reads "UID SEARCH " +
            // criterion.
            if (IsUidMode)
            {
                commands.Add(new ImapCommand("UID"));
                commands.Add(new ImapCommand(' '));
            }

            if (HasSorter)
            {
                commands.Add(new ImapCommand("SORT"));
                commands.Add(new ImapCommand(' '));
                commands.Add(new ImapCommand("RETURN"));
                commands.Add(new ImapCommand(' '));
                commands.Add(new ImapCommand("(ALL)"));
                commands.Add(new ImapCommand(" ("));
                this.AddSorter(commands);
                commands.Add(new ImapCommand(") "));
                // SORT takes a charset argument in every case, so US-ASCII is written when no
                // encoding was chosen; SEARCH simply leaves CHARSET out.
                if (classEncoding == null)
                {
                    commands.Add(new ImapCommand("US-ASCII"));
                }
                else
                {
                    // For UTF-8, HeaderName is "utf-8", which is sent as "UTF-8".
                    commands.Add(new ImapCommand(classEncoding.HeaderName.ToUpper()));
                }
                commands.Add(new ImapCommand(' '));
            }
            else
            {
                commands.Add(new ImapCommand("SEARCH"));
                commands.Add(new ImapCommand(' '));
                if (classEncoding != null)
                {
                    commands.Add(new ImapCommand("CHARSET"));
                    commands.Add(new ImapCommand(' '));
                    commands.Add(new ImapCommand(classEncoding.HeaderName.ToUpper()));
                    commands.Add(new ImapCommand(' '));
                    
                }
            }

            criterion.Render(commands);

            // Without an encoding, a blank is appended only if the rendered criterion did not
            // already end in one. With an encoding, the list is rebuilt through the overload that
            // takes it.
            if (classEncoding == null)
            {
                if (!commands.hasTrailingBlank())
                {
                    commands = commands.addTrailingBlank();
                }
            }
            else
            {
                commands = commands.addTrailingBlank(classEncoding);
            }


            return commands;
        }

        private void ThrowIfNoCriterion()
        {
            if (this.criterion == null)
            {
                throw new Exception("You cannot execute a search without criterion.");
            }
        }

        private void throwIfNotUidMode()
        {
            if (!isUidMode)
            {
                throw new Exception("Sorting can only be done from UID mode.");
            }
        }

        private bool IsUidMode { get { return resultType == ResultType.Uids; } }

        private bool HasSorter { get { return sorter != null; } }

        private void AddSorter(ImapCommand commands)
        {
            sorter.Render(commands);
        }

        /// <summary>
        /// An explicit UseEncoding choice wins, even null. Otherwise a criterion that is not all
        /// ASCII selects UTF-8. All-ASCII criteria get no encoding.
        /// </summary>
        private Encoding findGoodEncoding()
        {
            if (hasUsedEncoding)
            {
                return encoding;
            }

            // For example, Subject("café") with no UseEncoding call is not ASCII, so the command
            // becomes "UID SEARCH CHARSET UTF-8 " followed by the criterion.
            if (!hasUsedEncoding && !criterion.IsASCII())
            {
                return Encoding.UTF8;
            }

            return null;
        }

        /// <summary>
        /// The conversion runs the search on the server each time it happens.
        /// </summary>
        public static implicit operator List<System.Int64>(FluentSearch search)
        {
            return search.GetList();
        }
    }
}
