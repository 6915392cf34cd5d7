/*
 * Collects simple search fields and, on demand, turns them into one AND of Expression criteria for
 * the IMAP SEARCH command. Each non-empty text field, each non-null size bound and each true flag
 * switch adds exactly one criterion; anything unset is left out. ToCriterion rebuilds that list on
 * every call to Render or IsASCII, so property changes made between calls show up in the next
 * result. With nothing set at all, the query becomes ALL.
 */
namespace Limilabs.Client.IMAP
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds all the information about SEARCH Imap command qery
    /// </summary>
    public class SimpleImapQuery : ICriterion
    {
        /// <summary>
        /// Text criteria; a null or empty value means the field is left out of the search entirely.
        /// </summary>
        private string subject;
        private string body;
        private string from;
        private string to;
        private string cc;
        private string bcc;
        /// <summary>
        /// Flag switches; false only omits the flag and does not search for its absence, which is
        /// what the matching Un* switch is for.
        /// </summary>
        private bool answered;
        private bool flagged;
        private bool deleted;
        private bool draft;
        private bool newMessage;
        private bool old;
        private bool recent;
        private bool seen;
        private bool unanswered;
        private bool undeleted;
        private bool undraft;
        private bool unflagged;
        private bool unseen;

        /// <summary>
        /// Constructs the object
        /// </summary>
        public SimpleImapQuery()
        {
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        public string From
        {
            get { return from; }
            set { from = value; }
        }

        public string To
        {
            get { return to; }
            set { to = value; }
        }

        public string Cc
        {
            get { return cc; }
            set { cc = value; }
        }

        public string Bcc
        {
            get { return bcc; }
            set { bcc = value; }
        }

        public bool Answered
        {
            get { return answered; }
            set { answered = value; }
        }

        public bool Flagged
        {
            get { return flagged; }
            set { flagged = value; }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        public bool Draft
        {
            get { return draft; }
            set { draft = value; }
        }

        public bool New
        {
            get { return newMessage; }
            set { newMessage = value; }
        }

        public bool Old
        {
            get { return old; }
            set { old = value; }
        }

        public bool Recent
        {
            get { return recent; }
            set { recent = value; }
        }

        public bool Seen
        {
            get { return seen; }
            set { seen = value; }
        }

        public bool Unanswered
        {
            get { return unanswered; }
            set { unanswered = value; }
        }

        public bool Undeleted
        {
            get { return undeleted; }
            set { undeleted = value; }
        }

        public bool Undraft
        {
            get { return undraft; }
            set { undraft = value; }
        }

        public bool Unflagged
        {
            get { return unflagged; }
            set { unflagged = value; }
        }

        public bool Unseen
        {
            get { return unseen; }
            set { unseen = value; }
        }

        /// <summary>
        /// Lower size bound passed to Expression.Larger; null omits it, while 0 is still sent as a
        /// criterion.
        /// </summary>
        public long? LargerThen
        {
            get;
            set;
        }

        /// <summary>
        /// Upper size bound passed to Expression.Smaller; null omits it, and it may be combined
        /// with LargerThen to ask for a size window.
        /// </summary>
        public long? SmallerThen
        {
            get;
            set;
        }

        /// <summary>
        /// Appends one HasFlag criterion per true switch, in the fixed order Answered through
        /// Unseen. Contradictory pairs such as Seen and Unseen are not checked, so both go in and
        /// are ANDed together.
        /// </summary>
        private void AddFlags(List<ICriterion> tokens)
        {
            if (Answered)
            {
                tokens.Add(Expression.HasFlag(Flag.Answered));
            }

            if (Flagged)
            {
                tokens.Add(Expression.HasFlag(Flag.Flagged));
            }

            if (Deleted)
            {
                tokens.Add(Expression.HasFlag(Flag.Deleted));
            }

            if (Draft)
            {
                tokens.Add(Expression.HasFlag(Flag.Draft));
            }

            if (New)
            {
                tokens.Add(Expression.HasFlag(Flag.New));
            }

            if (Old)
            {
                tokens.Add(Expression.HasFlag(Flag.Old));
            }

            if (Recent)
            {
                tokens.Add(Expression.HasFlag(Flag.Recent));
            }

            if (Seen)
            {
                tokens.Add(Expression.HasFlag(Flag.Seen));
            }

            if (Unanswered)
            {
                tokens.Add(Expression.HasFlag(Flag.Unanswered));
            }

            if (Undeleted)
            {
                tokens.Add(Expression.HasFlag(Flag.Undeleted));
            }

            if (Undraft)
            {
                tokens.Add(Expression.HasFlag(Flag.Undraft));
            }

            if (Unflagged)
            {
                tokens.Add(Expression.HasFlag(Flag.Unflagged));
            }

            if (Unseen)
            {
                tokens.Add(Expression.HasFlag(Flag.Unseen));
            }
        }

        /// <summary>
        /// Creates the Imap SEARCH query from itself
        /// </summary>
        /// <param name="commands">Commands</param>
        public void Render(ImapCommand command)
        {
            // The criterion tree is built fresh here, so the output reflects the property values
            // at the moment of rendering.
            ToCriterion().Render(command);
        }

        public bool IsASCII()
        {
            // Rebuilds the same tree as Render and asks it, so the answer follows the current
            // property values.
            return ToCriterion().IsASCII();
        }

        /// <summary>
        /// Criteria go in this order: the six text fields, then Larger, Smaller, then flags. For
        /// example, Subject = "x" with Unseen = true yields And(Subject("x"), HasFlag(Unseen)).
        /// </summary>
        private ICriterion ToCriterion()
        {
            List<ICriterion> tokens = new List<ICriterion>();

            // Add data
            if (string.IsNullOrEmpty(Subject) == false) tokens.Add(Expression.Subject(Subject));
            // An empty string counts as unset here, just like null, so a search for an empty value
            // cannot be expressed.
            if (string.IsNullOrEmpty(Body) == false) tokens.Add(Expression.Body(Body));
            if (string.IsNullOrEmpty(From) == false) tokens.Add(Expression.From(From));
            if (string.IsNullOrEmpty(To) == false) tokens.Add(Expression.To(To));
            if (string.IsNullOrEmpty(Cc) == false) tokens.Add(Expression.Cc(Cc));
            if (string.IsNullOrEmpty(Bcc) == false) tokens.Add(Expression.Bcc(Bcc));

            // Only a non-null bound adds a criterion; Value is read after the null check.
            if (LargerThen != null)
            {
                tokens.Add(Expression.Larger(LargerThen.Value));
            }

            if (SmallerThen != null)
            {
                tokens.Add(Expression.Smaller(SmallerThen.Value));
            }

            // Add flags
            AddFlags(tokens);

            // Default "ALL" QUERY
            if (tokens.Count == 0)
            {
                // With no other criteria, ALL is added so the rendered query still carries a
                // search key; And then wraps this single criterion.
                tokens.Add(Expression.All());
            }

            // Render values
            return Expression.And(tokens.ToArray());
        }
    }
}
