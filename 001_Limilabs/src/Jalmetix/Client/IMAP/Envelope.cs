/*
 * Builds a read-only view of one message's IMAP FETCH reply: the UID, INTERNALDATE, Gmail id and
 * RFC822.SIZE items, plus the ten fields of the ENVELOPE list. The constructor sets only the
 * sequence number. Parse or FromEnvelopeResponse then hands a parsed TokenPart to FromTokenPart,
 * which fills every other property by position. Address lists go through parseMailbox or
 * parseMailAddresses, which build one MailBox per non-empty entry, and text fields pass through
 * HeaderCoding.Decode.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    public class Envelope
    {
        #region Fields

        /// <summary>
        /// Null when the FETCH reply carried no UID item; unlike the other setters, its setter is
        /// internal.
        /// </summary>
        private long? uid;
        private long msgno;
        private string subject;
        private string inReplyTo;
        private string messageID;
        private DateTime? date;
        private IList<MailBox> from;
        private MailBox sender;
        private IList<MailAddress> replyTo;
        private IList<MailAddress> to;
        private IList<MailAddress> cc;
        private IList<MailAddress> bcc;
        private string internalDate;
        private string gmailThreadId;
        private string gmailMessageId;
        /// <summary>
        /// Null when the reply has no RFC822.SIZE item.
        /// </summary>
        private long? size;

        #endregion

        #region Properties

        public long? UID { get { return uid; } internal set { uid = value; } }
        public long MessageNumber { get { return msgno; } private set { msgno = value; } }
        public string Subject { get { return subject; } private set { subject = value; } }
        public string InReplyTo { get { return inReplyTo; } private set { inReplyTo = value; } }
        public string MessageID { get { return messageID; } private set { messageID = value; } }
        public DateTime? Date { get { return date; } private set { date = value; } }
        public IList<MailBox> From { get { return from; } private set { from = value; } }
        public MailBox Sender { get { return sender; } private set { sender = value; } }
        public IList<MailAddress> ReplyTo { get { return replyTo; } private set { replyTo = value; } }
        public IList<MailAddress> To { get { return to; } private set { to = value; } }
        public IList<MailAddress> Cc { get { return cc; } private set { cc = value; } }
        public IList<MailAddress> Bcc { get { return bcc; } private set { bcc = value; } }
        public string InternalDate { get { return internalDate; } private set { internalDate = value; } }
        public string GmailThreadId { get { return gmailThreadId; } private set { gmailThreadId = value; } }
        public string GmailMessageId { get { return gmailMessageId; } private set { gmailMessageId = value; } }
        public long? Size { get { return size; } private set { size = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// The sequence number is the only value known before the reply is parsed; all other
        /// properties stay at their defaults until FromTokenPart runs.
        /// </summary>
        internal Envelope(long seqno)
        {
            MessageNumber = seqno;
        }

        /// <summary>
        /// Fills the envelope from a message's FETCH data; false when the data has no ENVELOPE.
        /// </summary>
        internal bool Parse(TokenPart data)
        {
            // Checked here so that FromTokenPart is only reached with an ENVELOPE part to index
            // into.
            if (data.GetPart("ENVELOPE") == null)
                return false;

            FromTokenPart(data);
            return true;
        }

        internal Envelope FromEnvelopeResponse(string response)
        {
            return FromTokenPart(TokenPart.Parse(response));
        }

        internal Envelope FromTokenPart(TokenPart token)
        {
            string responseUid = token.Get("UID");
            // A missing or empty UID item gives null, while a non-numeric one makes Int64.Parse
            // throw.
            UID = string.IsNullOrEmpty(responseUid) ? (long?) null : Int64.Parse(responseUid);
            InternalDate = token.Get("INTERNALDATE");
            GmailThreadId = token.Get("X-GM-THRID");
            GmailMessageId = token.Get("X-GM-MSGID");

            string responseSize = token.Get("RFC822.SIZE");
            Size = string.IsNullOrEmpty(responseSize) ? (long?) null : Int64.Parse(responseSize);

            // ENVELOPE is read by position in IMAP order: 0 date, 1 subject, 2 from, 3 sender, 4
            // reply-to, 5 to, 6 cc, 7 bcc, 8 in-reply-to, 9 message-id.
            TokenPart envelopePart = token.GetPart("ENVELOPE");
            Date = HeaderDateParser.Parse(envelopePart.GetString(0));
            Subject = fixEmpty(envelopePart.GetString(1));

            From = parseMailbox(envelopePart.GetParts()[2]);
            IList<MailBox> senders = parseMailbox(envelopePart.GetParts()[3]);
            // Sender is a list on the wire but is kept as one mailbox: its first entry, or null
            // when the list is empty or holds only NIL entries.
            Sender = senders.Count > 0 ? senders[0] : null;
            ReplyTo = parseMailAddresses(envelopePart.GetParts()[4]);
            To = parseMailAddresses(envelopePart.GetParts()[5]);
            Cc = parseMailAddresses(envelopePart.GetParts()[6]);
            Bcc = parseMailAddresses(envelopePart.GetParts()[7]);

            // Strips one pair of surrounding double quotes when both are present, so "\"<x>\""
            // becomes "<x>"; unquoted values pass through unchanged.
            InReplyTo = parseSize(envelopePart.GetString(8));
            MessageID = parseSize(envelopePart.GetString(9));

            Subject = HeaderCoding.Decode(this.Subject);

            return this;
        }

        private static string parseSize(string size)
        {
            if (size == null)
                return null;

            if (size.StartsWith("\"") && size.EndsWith("\""))
                return (size.Substring(1, size.Length - 2));

            return size;
        }

        /// <summary>
        /// Returns an empty list rather than null when no entry survives, and entries made only of
        /// NILs are dropped.
        /// </summary>
        private static IList<MailAddress> parseMailAddresses(TokenPart token)
        {
            List<MailAddress> results = new List<MailAddress>();

            foreach (TokenPart item in token.GetParts())
            {
                MailAddress mailbox = parseMailAddressItem(item);
                if (mailbox != null)
                    results.Add(mailbox);
            }

            return results;
        }

        private static IList<MailBox> parseMailbox(TokenPart token)
        {
            List<MailBox> results = new List<MailBox>();

            foreach (TokenPart item in token.GetParts())
            {
                MailBox mailbox = parseEnvelopeItem(item);
                if (mailbox != null)
                    results.Add(mailbox);
            }

            return results;
        }

        private static MailBox parseEnvelopeItem(TokenPart token)
        {
            List<TokenPart> listTokens = token.GetParts();

            // An address entry whose parts are all NIL carries nothing, so it is skipped and the
            // caller's list gets no empty mailbox.
            if (listTokens.TrueForAll(delegate(TokenPart x) { return x.HasNil(); }))
                return null;

            // The parts are name, route, mailbox and host, and the route at index 1 is not read. A
            // name "Ann", mailbox "a" and host "b" give MailBox("a@b", "Ann").
            string displayName = fixEmpty(token.GetString(0));
            string username = fixEmpty(token.GetString(2));
            string host = fixEmpty(token.GetString(3));
            return new MailBox(username + "@" + host, displayName);
        }

        private static MailAddress parseMailAddressItem(TokenPart token)
        {
            List<TokenPart> listTokens = token.GetParts();

            if (listTokens.TrueForAll(delegate(TokenPart x) { return x.HasNil(); }))
                return null;

            string displayName = fixEmpty(token.GetString(0));
            string username = fixEmpty(token.GetString(2));
            string host = fixEmpty(token.GetString(3));

            // Builds a MailBox the same way parseEnvelopeItem does and returns it as a
            // MailAddress.
            return new MailBox(username + "@" + host, displayName);
        }

        private static string fixEmpty(string input)
        {
            return HeaderCoding.Decode(input);
        }

        #endregion

    }
}
