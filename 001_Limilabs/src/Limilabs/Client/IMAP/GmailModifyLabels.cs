/*
 * Builds a STORE or UID STORE command that adds (+X-GM-LABELS) or removes (-X-GM-LABELS) Gmail
 * labels on a set of messages, sends it, and reads the resulting labels from the reply through
 * GmailLabels. Each public method picks the command (UID STORE for UIDs, STORE for sequence
 * numbers) and the sign, wraps its messages in a SequenceSet, and passes them to StoreAsync.
 * StoreAsync throws before building anything when no folder is selected. The list forms return the
 * labels of every message in the reply. The single-message forms pick one message's labels by a
 * MessageKey. Adding with no messages or no labels, or removing from no messages, returns an empty
 * list without sending a command.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Adds Gmail labels to messages or removes one (STORE +X-GM-LABELS / -X-GM-LABELS) and reads
    /// the labels the server gives back.
    /// </summary>
    internal class GmailModifyLabels
    {
        private readonly Imap _imap;

        public GmailModifyLabels(Imap imap)
        {
            _imap = imap;
        }

        public async Task<List<GmailMessageLabels>> GmailLabelMessageByUIDAsync(List<long> uids, List<string> labels, CancellationToken cancel)
        {
            // These checks run before StoreAsync, so an empty call returns an empty list even when
            // no folder is selected, and no command goes to the server.
            if (uids.Count == 0 || labels.Count == 0)
                return new List<GmailMessageLabels>();
            return new GmailLabels(await StoreAsync("UID STORE", new SequenceSet(uids), "+", labels, cancel)).GetLabels();
        }

        public async Task<List<GmailMessageLabels>> GmailLabelMessageByNumberAsync(List<long> messageNumbers, List<string> labels, CancellationToken cancel)
        {
            if (messageNumbers.Count == 0 || labels.Count == 0)
                return new List<GmailMessageLabels>();
            return new GmailLabels(await StoreAsync("STORE", new SequenceSet(messageNumbers), "+", labels, cancel)).GetLabels();
        }

        public async Task<List<string>> GmailLabelMessageByUIDAsync(long uid, List<string> labels, CancellationToken cancel)
        {
            if (labels.Count == 0)
                return new List<string>();
            // A key from ForUid carries a UID, so by MessageKey's equality it matches the reply
            // entry with that UID whatever its message number.
            return new GmailLabels(await StoreAsync("UID STORE", new SequenceSet(uid), "+", labels, cancel)).GetLabels(MessageKey.ForUid(uid));
        }

        public async Task<List<string>> GmailLabelMessageByNumberAsync(long messageNumber, List<string> labels, CancellationToken cancel)
        {
            if (labels.Count == 0)
                return new List<string>();
            // A key from ForNumber has no UID, so it matches the reply entry by message number
            // alone.
            return new GmailLabels(await StoreAsync("STORE", new SequenceSet(messageNumber), "+", labels, cancel)).GetLabels(MessageKey.ForNumber(messageNumber));
        }

        public async Task<List<string>> GmailUnlabelMessageByUIDAsync(long uid, string label, CancellationToken cancel)
        {
            // The one label is wrapped in a one-element list, so the same StoreAsync builds
            // "-X-GM-LABELS (label)".
            return new GmailLabels(await StoreAsync("UID STORE", new SequenceSet(uid), "-", new List<string> { label }, cancel)).GetLabels(MessageKey.ForUid(uid));
        }

        public async Task<List<string>> GmailUnlabelMessageByNumberAsync(long messageNumber, string label, CancellationToken cancel)
        {
            return new GmailLabels(await StoreAsync("STORE", new SequenceSet(messageNumber), "-", new List<string> { label }, cancel)).GetLabels(MessageKey.ForNumber(messageNumber));
        }

        public async Task<List<GmailMessageLabels>> GmailUnlabelMessageByUIDAsync(List<long> uids, string label, CancellationToken cancel)
        {
            if (uids.Count == 0)
                return new List<GmailMessageLabels>();
            return new GmailLabels(await StoreAsync("UID STORE", new SequenceSet(uids), "-", new List<string> { label }, cancel)).GetLabels();
        }

        public async Task<List<GmailMessageLabels>> GmailUnlabelMessageByNumberAsync(List<long> messageNumbers, string label, CancellationToken cancel)
        {
            if (messageNumbers.Count == 0)
                return new List<GmailMessageLabels>();
            return new GmailLabels(await StoreAsync("STORE", new SequenceSet(messageNumbers), "-", new List<string> { label }, cancel)).GetLabels();
        }

        private Task<ImapResponse> StoreAsync(string store, SequenceSet messages, string sign, List<string> labels, CancellationToken cancel)
        {
            Guard.NotNull(labels, nameof(labels));
            // This throws before the command is built when no folder is selected.
            _imap.EnsureFolderSelected();

            ImapCommand command = _imap.Command(store);
            command.AddSpace();
            command.Add(messages.ToImapString());
            command.AddSpace();
            // The sign is "+" or "-". With "+" and labels A and B, the command goes on with
            // "+X-GM-LABELS (", then the two labels as arguments separated by one space, then ")".
            command.Add(sign + "X-GM-LABELS (");
            for (int i = 0; i < labels.Count; i++)
            {
                if (i > 0)
                    command.AddSpace();
                // The labels go through AddArgument rather than Add, so the command formats each
                // label as an argument instead of copying raw text.
                command.AddArgument(labels[i]);
            }
            command.Add(")");
            // Callers hand the returned response to GmailLabels, which reads the labels from it.
            return _imap.ExecuteOkAsync(command, cancel);
        }
    }
}
