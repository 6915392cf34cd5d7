/*
 * Holds the Gmail labels that one FETCH reply reports for a message, together with its sequence
 * number and, if fetched, its UID. Init reads the UID and X-GM-LABELS items from a parsed reply.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Client.IMAP
{
    public class GmailMessageLabels
    {
        private long? uid;
        private long messageNumber;
        private List<string> labels;

        internal GmailMessageLabels(long messageNumber)
        {
            this.MessageNumber = messageNumber;
            this.Labels = new List<string>();
        }

        public long? UID { get { return uid; } internal set { uid = value; } }
        public long MessageNumber { get { return messageNumber; } private set { messageNumber = value; } }
        public List<string> Labels { get { return labels; } private set { labels = value; } }

        internal GmailMessageLabels Init(string envelopeResponse)
        {
            var token = TokenPart.Parse(envelopeResponse);
            return Init(token);
        }

        internal GmailMessageLabels Init(TokenPart token)
        {
            string responseUid = token.Get("UID");
            // A missing or empty UID item gives null.
            UID = string.IsNullOrEmpty(responseUid) ? (long?)null : Int64.Parse(responseUid);

            TokenPart labelsToken = token.GetPart("X-GM-LABELS");

            if (labelsToken != null)
            {
                // Labels are appended to the existing list, so a second Init call adds to the
                // first set. A reply with no X-GM-LABELS item leaves the list as it was.
                foreach (TokenPart label in labelsToken.GetParts())
                {
                    Labels.Add(label.GetString());
                }
            }
            return this;
        }
    }
}
