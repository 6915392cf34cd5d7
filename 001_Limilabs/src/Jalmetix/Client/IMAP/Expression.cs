/*
 * Offers static factory methods that turn search conditions into ICriterion objects for
 * FluentSearch.Where. Each method only wraps its input with an IMAP search key such as SUBJECT,
 * FROM, LARGER or SINCE, or with a Gmail extension key. And, Or and Not nest other criteria.
 * Nothing is sent until the search builds its command and the criterion renders itself into it.
 */
using System;
using System.Linq;
using Limilabs.Mail;
using Limilabs.Client.IMAP.Queries;

namespace Limilabs.Client.IMAP
{
    public static class Expression
    {
        public static ICriterion All()
        {
            return new AllCriterion();
        }

        public static ICriterion Subject(string subject)
        {
            return new KeyValueCriterion("SUBJECT", subject);
        }

        /// <summary>
        /// Accepts any number of criteria as one AndCriterion, whereas Or takes exactly two.
        /// </summary>
        public static ICriterion And(params ICriterion[] criterions)
        {
            return new AndCriterion(criterions);
        }

        public static ICriterion Or(ICriterion first, ICriterion second)
        {
            return new OrCriterion(first, second);
        }

        public static ICriterion UID(Range range)
        {
            return new RangeCriterion(range);
        }

        public static ICriterion From(string from)
        {
            return new KeyValueCriterion("FROM", from);
        }

        public static ICriterion To(string to)
        {
            return new KeyValueCriterion("TO", to);
        }

        public static ICriterion Cc(string cc)
        {
            return new KeyValueCriterion("CC", cc);
        }

        public static ICriterion Bcc(string bcc)
        {
            return new KeyValueCriterion("BCC", bcc);
        }

        public static ICriterion Not(ICriterion criterion)
        {
            return new NotCriterion(criterion);
        }

        public static ICriterion HasFlag(Flag flag)
        {
            return new FlagCriterion(flag);
        }

        public static ICriterion Body(string text)
        {
            return new KeyValueCriterion("BODY", text);
        }

        public static ICriterion Text(string text)
        {
            return new KeyValueCriterion("TEXT", text);
        }

        /// <summary>
        /// The size is a byte count written in decimal; for example, Larger(1024) gives the key
        /// LARGER with the value "1024".
        /// </summary>
        public static ICriterion Larger(long largerThan)
        {
            return new KeyValueCriterion("LARGER", largerThan.ToString());
        }

        public static ICriterion Smaller(long smallerThan)
        {
            return new KeyValueCriterion("SMALLER", smallerThan.ToString());
        }

        /// <summary>
        /// ON, BEFORE and SINCE compare against the server's internal date of a message, while the
        /// SENT forms below compare against its Date header.
        /// </summary>
        public static ICriterion On(DateTime dateTime)
        {
            return new DateCriterion("ON", dateTime);
        }

        public static ICriterion SentOn(DateTime dateTime)
        {
            return new DateCriterion("SENTON", dateTime);
        }

        public static ICriterion Before(DateTime dateTime)
        {
            return new DateCriterion("BEFORE", dateTime);
        }

        public static ICriterion SentBefore(DateTime dateTime)
        {
            return new DateCriterion("SENTBEFORE", dateTime);
        }

        public static ICriterion Since(DateTime dateTime)
        {
            return new DateCriterion("SINCE", dateTime);
        }

        public static ICriterion SentSince(DateTime dateTime)
        {
            return new DateCriterion("SENTSINCE", dateTime);
        }

        /// <summary>
        /// Unlike the other key-value methods, the header name here is chosen by the caller and is
        /// passed to PrefixedCriterion together with the value.
        /// </summary>
        public static ICriterion Header(string header,string value)
        {
            return new PrefixedCriterion(header,value);
        }

        public static ICriterion HasKeyword(string keyword)
        {
            // Uses the same X-GM-RAW key as GmailRawSearch, so the keyword is read as a Gmail
            // search string.
            return new KeyValueCriterion("X-GM-RAW", keyword);
        }

        /// <summary>
        /// The Gmail ids are passed as strings, in the same form as Envelope.GmailMessageId and
        /// GmailThreadId.
        /// </summary>
        public static ICriterion GmailMessageId(string messageId)
        {
            return new KeyValueCriterion("X-GM-MSGID", messageId);
        }

        public static ICriterion GmailThreadId(string threadId)
        {
            return new KeyValueCriterion("X-GM-THRID", threadId);
        }

        public static ICriterion GmailRawSearch(string search)
        {
            return new KeyValueCriterion("X-GM-RAW", search);
        }

        public static ICriterion GmailLabel(string label)
        {
            return new KeyValueCriterion("X-GM-LABELS", label);
        }
    }
}
