/*
 * Builds IMAP commands that pair a sequence set of message UIDs or message numbers with one or
 * more labels, sends them and turns the reply into label lists. Each public method first calls
 * _0(), then builds a command through one of the four private builders. The synchronous methods
 * send it with __0 and the async ones with __00, passing a cancellation token. Every reply goes
 * into a new __000_0__0_: single-message methods read it with __ and return a List<string>, while
 * multi-message methods read it with _0() and return a List<GmailMessageLabels>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Limilabs.Client;
using Limilabs.Client.Cryptography;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using System.Collections.Concurrent;
using System.Threading;
using Limilabs.Mail.Address;

namespace Limilabs.Client.IMAP
{
    class GmailLabelStore : __00___0___
    {
        /// <summary>
        /// The store keeps no fields of its own; the Imap instance goes only to the base
        /// constructor.
        /// </summary>
        public GmailLabelStore(Imap imap) : base(imap) { }

        /// <summary>
        /// An empty label list returns a new empty list and builds or sends no command. Otherwise
        /// the reply parser's __ method gets the value __00_000__0.__ builds from the uid, so the
        /// result is a plain list of strings, not per-message entries.
        /// </summary>
        public List<string> StoreLabelsByUid(long uid, List<string> labels)
        {
            // _0() runs before any input check in every public method, so it runs even when the
            // method then returns an empty result.
            _0();
            if (labels.Count == 0) return new List<string>();
            return new __000_0__0_(__0(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uid), labels))).__(__00_000__0.__(uid));
        }

        /// <summary>
        /// If either the uid list or the label list is empty, no command is sent and a new empty
        /// list is returned.
        /// </summary>
        public List<GmailMessageLabels> StoreLabelsByUids(List<long> uids, List<string> labels)
        {
            _0();
            if (uids.Count == 0 || labels.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(__0(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uids), labels)))._0();
        }

        public List<string> StoreLabelsByNumber(long messageNumber, List<string> labels)
        {
            _0();
            if (labels.Count == 0) return new List<string>();
            // The message-number variants pass the value from __00_000__0._0, where the UID
            // variants use __00_000__0.__.
            return new __000_0__0_(__0(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumber), labels))).__(__00_000__0._0(messageNumber));
        }

        public List<GmailMessageLabels> StoreLabelsByNumbers(List<long> messageNumbers, List<string> labels)
        {
            _0();
            if (messageNumbers.Count == 0 || labels.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(__0(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumbers), labels)))._0();
        }

        /// <summary>
        /// Unlike the label-list overloads, the single-label methods have no early return, so each
        /// call builds and sends a command.
        /// </summary>
        public List<string> StoreLabelByUid(long uid, string label)
        {
            _0();
            return new __000_0__0_(__0(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uid), label))).__(__00_000__0.__(uid));
        }

        public List<GmailMessageLabels> StoreLabelByUids(List<long> uids, string label)
        {
            _0();
            // Only the uid list is checked here, because a single label has no count to test.
            if (uids.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(__0(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uids), label)))._0();
        }

        public List<string> StoreLabelByNumber(long messageNumber, string label)
        {
            _0();
            return new __000_0__0_(__0(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumber), label))).__(__00_000__0._0(messageNumber));
        }

        public List<GmailMessageLabels> StoreLabelByNumbers(List<long> messageNumbers, string label)
        {
            _0();
            if (messageNumbers.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(__0(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumbers), label)))._0();
        }

        /// <summary>
        /// Matches StoreLabelsByUid, except the command goes through __00 with the token and is
        /// awaited before the reply is parsed; the token defaults to none.
        /// </summary>
        public async Task<List<string>> StoreLabelsByUidAsync(long uid, List<string> labels, CancellationToken cancel = default)
        {
            _0();
            if (labels.Count == 0) return new List<string>();
            return new __000_0__0_(await __00(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uid), labels), cancel)).__(__00_000__0.__(uid));
        }

        public async Task<List<GmailMessageLabels>> StoreLabelsByUidsAsync(List<long> uids, List<string> labels, CancellationToken cancel = default)
        {
            _0();
            if (uids.Count == 0 || labels.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(await __00(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uids), labels), cancel))._0();
        }

        public async Task<List<string>> StoreLabelsByNumberAsync(long messageNumber, List<string> labels, CancellationToken cancel = default)
        {
            _0();
            if (labels.Count == 0) return new List<string>();
            return new __000_0__0_(await __00(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumber), labels), cancel)).__(__00_000__0._0(messageNumber));
        }

        public async Task<List<GmailMessageLabels>> StoreLabelsByNumbersAsync(List<long> messageNumbers, List<string> labels, CancellationToken cancel = default)
        {
            _0();
            if (messageNumbers.Count == 0 || labels.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(await __00(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumbers), labels), cancel))._0();
        }

        public async Task<List<string>> StoreLabelByUidAsync(long uid, string label, CancellationToken cancel = default)
        {
            _0();
            // As in StoreLabelByUid, there is no early return, so every call awaits a sent
            // command.
            return new __000_0__0_(await __00(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uid), label), cancel)).__(__00_000__0.__(uid));
        }

        public async Task<List<GmailMessageLabels>> StoreLabelByUidsAsync(List<long> uids, string label, CancellationToken cancel = default)
        {
            _0();
            if (uids.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(await __00(CreateUidCommand(new Limilabs.Client.IMAP.SequenceSet(uids), label), cancel))._0();
        }

        public async Task<List<string>> StoreLabelByNumberAsync(long messageNumber, string label, CancellationToken cancel = default)
        {
            _0();
            return new __000_0__0_(await __00(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumber), label), cancel)).__(__00_000__0._0(messageNumber));
        }

        public async Task<List<GmailMessageLabels>> StoreLabelByNumbersAsync(List<long> messageNumbers, string label, CancellationToken cancel = default)
        {
            _0();
            if (messageNumbers.Count == 0) return new List<GmailMessageLabels>();
            return new __000_0__0_(await __00(CreateNumberCommand(new Limilabs.Client.IMAP.SequenceSet(messageNumbers), label), cancel))._0();
        }

        ImapCommand CreateUidCommand(SequenceSet set, List<string> labels)
        {
            // The steps run in a fixed order: the set's __0() text is added first, then the second
            // ____00._0 value, and the label writer last, with command.__() called between them
            // and before the first. Reordering them changes the order of the parts in the command.
            var command = __(____00._0(""));
            command.__();
            command.__0(set.__0());
            command.__();
            command.__0(____00._0(""));
            command.__();
            // __0000__000 receives the whole label list and writes it into the command last, after
            // the set and the second value.
            new __0000__000(labels)._0(command);
            return command;
        }

        ImapCommand CreateNumberCommand(SequenceSet set, List<string> labels)
        {
            // Makes the same sequence of calls as the label-list CreateUidCommand.
            var command = __(____00._0(""));
            command.__();
            command.__0(set.__0());
            command.__();
            command.__0(____00._0(""));
            command.__();
            new __0000__000(labels)._0(command);
            return command;
        }

        ImapCommand CreateUidCommand(SequenceSet set, string label)
        {
            // Like the label-list builder, except that __0000__000 is constructed from a single
            // label string.
            var command = __(____00._0(""));
            command.__();
            command.__0(set.__0());
            command.__();
            command.__0(____00._0(""));
            command.__();
            new __0000__000(label)._0(command);
            return command;
        }

        ImapCommand CreateNumberCommand(SequenceSet set, string label)
        {
            // Makes the same sequence of calls as the single-label CreateUidCommand.
            var command = __(____00._0(""));
            command.__();
            command.__0(set.__0());
            command.__();
            command.__0(____00._0(""));
            command.__();
            new __0000__000(label)._0(command);
            return command;
        }
    }
}
