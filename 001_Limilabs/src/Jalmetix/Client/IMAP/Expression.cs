using System;
using System.Linq;
using Jalmetix.Mail;

namespace Jalmetix.Client.IMAP
{
    /// <summary>
    /// Factory for search criteria. Results nest through And, Or and Not, and FluentSearch renders
    /// them into the search command.
    /// </summary>
    public static class Expression
    {
        public static ICriterion All()
        {
            return new AllCriterion();
        }

        public static ICriterion Subject(string subject)
        {
            return new SubjectCriterion(subject);
        }

        /// <summary>
        /// Takes any number of criteria. AndCriterion decides what an empty array renders to.
        /// </summary>
        public static ICriterion And(params ICriterion[] criterions)
        {
            return new AndCriterion(criterions);
        }

        /// <summary>
        /// Takes exactly two operands. Nest calls for more, e.g. Or(a, Or(b, c)).
        /// </summary>
        public static ICriterion Or(ICriterion first, ICriterion second)
        {
            return new OrCriterion(first, second);
        }

        public static ICriterion UID(Range range)
        {
            return new UIDCriterion(range);
        }

        public static ICriterion From(string from)
        {
            return new FromCriterion(from);
        }

        public static ICriterion To(string to)
        {
            return new ToCriterion(to);
        }

        public static ICriterion Cc(string cc)
        {
            return new CcCriterion(cc);
        }

        public static ICriterion Bcc(string bcc)
        {
            return new BccCriterion(bcc);
        }

        public static ICriterion Not(ICriterion criterion)
        {
            return new NotCriterion(criterion);
        }

        public static ICriterion HasFlag(Flag flag)
        {
            return new HasFlagCriterion(flag);
        }

        public static ICriterion Body(string text)
        {
            return new BodyCriterion(text);
        }

        public static ICriterion Text(string text)
        {
            return new TextCriterion(text);
        }

        public static ICriterion Larger(long largerThan)
        {
            return new LargerCriterion(largerThan);
        }

        public static ICriterion Smaller(long smallerThan)
        {
            return new SmallerCriterion(smallerThan);
        }

        /// <summary>
        /// On, Before and Since compare the server's internal date. The Sent variants compare the
        /// message's Date header.
        /// </summary>
        public static ICriterion On(DateTime dateTime)
        {
            return new DateCompareCriterion("ON", dateTime);
        }

        public static ICriterion SentOn(DateTime dateTime)
        {
            return new DateCompareCriterion("SENTON", dateTime);
        }

        public static ICriterion Before(DateTime dateTime)
        {
            return new DateCompareCriterion("BEFORE", dateTime);
        }

        public static ICriterion SentBefore(DateTime dateTime)
        {
            return new DateCompareCriterion("SENTBEFORE", dateTime);
        }

        public static ICriterion Since(DateTime dateTime)
        {
            return new DateCompareCriterion("SINCE", dateTime);
        }

        public static ICriterion SentSince(DateTime dateTime)
        {
            return new DateCompareCriterion("SENTSINCE", dateTime);
        }

        public static ICriterion Header(string header,string value)
        {
            return new HeaderCriterion(header,value);
        }

        /// <summary>
        /// Uses the same X-GM-RAW key as GmailRawSearch, so the keyword is read with Gmail's search
        /// syntax.
        /// </summary>
        public static ICriterion HasKeyword(string keyword)
        {
            return new GmailStringCompareCriterion("X-GM-RAW", keyword);
        }

        /// <summary>
        /// The X-GM keys below need a server that supports Gmail's IMAP extensions.
        /// </summary>
        public static ICriterion GmailMessageId(string messageId)
        {
            return new GmailStringCompareCriterion("X-GM-MSGID", messageId);
        }

        public static ICriterion GmailThreadId(string threadId)
        {
            return new GmailStringCompareCriterion("X-GM-THRID", threadId);
        }

        public static ICriterion GmailRawSearch(string search)
        {
            return new GmailStringCompareCriterion("X-GM-RAW", search);
        }

        public static ICriterion GmailLabel(string label)
        {
            return new GmailStringCompareCriterion("X-GM-LABELS", label);
        }
    }
}
