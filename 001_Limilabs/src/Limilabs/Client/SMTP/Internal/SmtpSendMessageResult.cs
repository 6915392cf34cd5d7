/*
 * Collects the server replies to one SMTP send and derives an overall status from them. Callers
 * feed each step's replies through FromAdd, RecipientsAdd, RawDataAdd, DataAdd and ResetAdd. Every
 * reply goes into AllResponses; failing ones also go into GeneralErrors or, for recipients, into
 * RejectedRecipientsErrors. Status starts as Success and can only move to PartialSuccess or
 * Failure, never back to Success, and Failure never changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
// ReSharper disable once CheckNamespace

namespace Limilabs.Client.SMTP.Internal
{
    [Serializable]
    internal class SmtpSendMessageResult:ISendMessageResult
    {
        public SendMessageStatus Status { get; set; }
        public List<string> RejectedRecipients { get; private set; }
        public List<string> ApprovedRecipients { get; private set; }
        public bool FromRejected { get; set; }
        public List<SmtpResponse> GeneralErrors { get; private set; }
        public List<SmtpResponse> AllResponses { get; private set; }
        public Dictionary<string,SmtpResponse> RejectedRecipientsErrors { get; private set; }

        internal SmtpSendMessageResult()
        {
            Status = SendMessageStatus.Success;
            RejectedRecipients = new List<string>();
            ApprovedRecipients = new List<string>();
            
            GeneralErrors = new List<SmtpResponse>();
            AllResponses = new List<SmtpResponse>();
            RejectedRecipientsErrors = new Dictionary<string, SmtpResponse>();
        }

        internal void FromAdd(SmtpResponse response)
        {
            AllResponses.Add(response);

            if (response.Status != SmtpResponseStatus.Positive)
            {
                FromRejected = true;
                Status = SendMessageStatus.Failure;
                GeneralErrors.Add(response);
            }
        }

        /// <summary>
        /// Recipients and responses are paired by index, so recipients needs at least as many
        /// entries as responses. With three recipients and one rejection the status goes from
        /// Success to PartialSuccess; if all three are rejected it becomes Failure. A status that
        /// is already Failure is left unchanged.
        /// </summary>
        internal void RecipientsAdd(List<string> recipients,List<SmtpResponse> responses)
        {
            AllResponses.AddRange(responses);

            for (int i = 0; i < responses.Count; i++) {
                var rcpt    = recipients[i];
                var response= responses[i];

                if (response.Status == SmtpResponseStatus.Positive) {
                    ApprovedRecipients.Add(rcpt);
                } else {

                    RejectedRecipients.Add(rcpt);

                    // Only the first rejection of a repeated address is kept, although the address
                    // is added to RejectedRecipients each time.
                    if (!RejectedRecipientsErrors.ContainsKey(rcpt))
                        RejectedRecipientsErrors.Add(rcpt, response);
                }
            }

            if (Status == SendMessageStatus.Success) {
                if (ApprovedRecipients.Count == 0)
                    Status = SendMessageStatus.Failure;
                else if (RejectedRecipients.Count > 0)
                    Status = SendMessageStatus.PartialSuccess;
            }
        }

        internal void ReplyingToData(bool isMDN)
        {
            // For ordinary mail a partial recipient rejection is turned into Failure at this step;
            // for an MDN it stays PartialSuccess.
            if (!isMDN && Status == SendMessageStatus.PartialSuccess)
                Status = SendMessageStatus.Failure;
        }

        internal void DataAdd(SmtpResponse response)
        {
            AllResponses.Add(response);

            if (response.Status != SmtpResponseStatus.Positive)
            {
                Status = SendMessageStatus.Failure;
                GeneralErrors.Add(response);
            }
        }

        internal void ResetAdd(SmtpResponse response)
        {
            AllResponses.Add(response);

            if (response.Status != SmtpResponseStatus.Positive)
            {
                Status = SendMessageStatus.Failure;
                GeneralErrors.Add(response);
            }
        }

        internal void RawDataAdd(SmtpResponse response)
        {
            AllResponses.Add(response);

            // Unlike the other steps, this one treats only SendMoreData as success, so a Positive
            // reply here is recorded as a failure.
            if (response.Status != SmtpResponseStatus.SendMoreData)
            {
                Status = SendMessageStatus.Failure;
                GeneralErrors.Add(response);
            }
        }

        public override string ToString()
        {
            // A successful result prints only the status name. Otherwise it prints each general
            // error, then each rejected recipient with its reply, one per line.
            if (Status == SendMessageStatus.Success)
                return Status.ToString();

            var sb = new StringBuilder();

            foreach (var err in GeneralErrors)
            {
                sb.AppendLine(err.ToString());
            }

            foreach (var err in RejectedRecipientsErrors)
            {
                sb.AppendLine(err.Key + ": " + err.Value);
            }

            return sb.ToString();
        }
    }
}
