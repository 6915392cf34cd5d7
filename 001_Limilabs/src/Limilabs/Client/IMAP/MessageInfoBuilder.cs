/*
 * Joins the separately parsed pieces of fetched messages into MessageInfo objects. The constructor
 * only keeps the four lists. Each build method indexes the structures, flags and Gmail labels by a
 * key and then walks the envelopes. The envelopes therefore set both the count and the order of
 * the result, and pieces without a matching envelope are dropped. BuildByNumber keys on the
 * message number and BuildByUid on the UID.
 */
using System.Collections.Generic;
using System;

namespace Limilabs.Client.IMAP
{
    internal class MessageInfoBuilder
    {
        readonly List<Envelope> _envelopes;
        readonly List<BodyStructure> _structures;
        readonly List<MessageFlags> _messageFlags;
        readonly List<GmailMessageLabels> _gmailMessageLabels;

        public MessageInfoBuilder(List<Envelope> environment, List<BodyStructure> structure, List<MessageFlags> messageFlags, List<GmailMessageLabels> gmailMessageLabels)
        {
            _envelopes = environment;
            _structures = structure;
            _messageFlags = messageFlags;
            _gmailMessageLabels = gmailMessageLabels;
        }
        public List<MessageInfo> BuildByNumber()
        {
            // Create needed lookups.

            DefaultDictionary<long, BodyStructure> structureById = new DefaultDictionary<long, BodyStructure>();
            // When two structures share a number, the later one overwrites the earlier one in the
            // lookup; the same holds for the flags and labels below.
            foreach (var structure in _structures)
                structureById[structure.MessageNumber] = structure;

            DefaultDictionary<long, MessageFlags> messageFlagsById = new DefaultDictionary<long, MessageFlags>();
            foreach (var flags in _messageFlags)
                messageFlagsById[flags.MessageNumber] = flags;

            DefaultDictionary<long, GmailMessageLabels> gmailMessageLabelsById = new DefaultDictionary<long, GmailMessageLabels>();
            foreach (var mess in _gmailMessageLabels)
                gmailMessageLabelsById[mess.MessageNumber] = mess;

            // The capacity is the envelope count because exactly one MessageInfo is added per
            // envelope.
            List<MessageInfo> messages = new List<MessageInfo>(_envelopes.Count);

            foreach (var environment in _envelopes)
            {
                long id = environment.MessageNumber;

                messages.Add(new MessageInfo(environment,
                                  structureById[id],
                                  messageFlagsById[id],
                                  gmailMessageLabelsById[id]
                    ));
            }

            return messages;
        }

        public List<MessageInfo> BuildByUid()
        {
            DefaultDictionary<long, BodyStructure> structureById = new DefaultDictionary<long, BodyStructure>();
            // Pieces without a UID cannot be keyed and are left out of these lookups.
            foreach (var structure in _structures)
                if (structure.UID.HasValue)
                    structureById[structure.UID.Value] = structure;

            DefaultDictionary<long, MessageFlags> messageFlagsById = new DefaultDictionary<long, MessageFlags>();
            foreach (var messageFlags in _messageFlags)
                if (messageFlags.UID.HasValue)
                    messageFlagsById[messageFlags.UID.Value] = messageFlags;

            DefaultDictionary<long, GmailMessageLabels> gmailMessageLabelsById = new DefaultDictionary<long, GmailMessageLabels>();
            foreach (var gm in _gmailMessageLabels)
                if (gm.UID.HasValue)
                    gmailMessageLabelsById[gm.UID.Value] = gm;

            List<MessageInfo> messages = new List<MessageInfo>(_envelopes.Count);

            foreach (var environment in _envelopes)
            {
                // Envelopes without a UID are skipped, so the result can be shorter than the
                // envelope list: envelopes with UIDs 5, none and 9 give two MessageInfos, for 5
                // and 9.
                if (environment.UID.HasValue)
                {
                    long id = environment.UID.Value;

                    messages.Add(new MessageInfo(environment,
                        structureById[id],
                        messageFlagsById[id],
                        gmailMessageLabelsById[id]
                    ));
                }
            }

            return messages;
        }
    }
}
