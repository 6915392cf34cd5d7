using System;
using System.Collections.Generic;
using System.Linq;

namespace Limilabs.Client.IMAP;

/// <summary>
/// Imap client.
/// </summary>
public partial class Imap : ClientBase
{
    string GetCapabilityFetchCommand()
    {
        var metadata = new List<string>
        {
            ImapCommands.CapabilityMetadata.Envelope,
            ImapCommands.CapabilityMetadata.InternalDate,
            ImapCommands.CapabilityMetadata.Flags,
            ImapCommands.CapabilityMetadata.Size,
            ImapCommands.CapabilityMetadata.BodyStructure
        };

        if (_capabilities.Has(ImapExtension.XGMailExtensions1))
        {
            metadata.AddRange(new List<string>
            {
                ImapCommands.CapabilityMetadata.ThreadID,
                ImapCommands.CapabilityMetadata.MessageID,
                ImapCommands.CapabilityMetadata.Labels,
            });
        }

        return string.Join(ImapCommands.Space, metadata.ToArray());
    }

    /// <summary>
    /// Fetches the envelope of a message with specified UID.
    /// </summary>
    public Envelope GetEnvelopeByUID(long uid)
    {
        EnsureStateAndLogged();

        var reader = new EnvelopeResponseReader(GetEnvelopeByUidResponse(new SequenceSet(uid)));
        return reader.Read(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Fetches the envelope of a message with specified message number.
    /// </summary>
    public Envelope GetEnvelopeByNumber(long messageNumber)
    {
        EnsureStateAndLogged();

        var reader = new EnvelopeResponseReader(GetEnvelopeByNumberResponse(new SequenceSet(messageNumber)));
        return reader.Read(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Fetches the envelopes of messages with specified UIDs.
    /// </summary>
    public List<Envelope> GetEnvelopeByUID(List<long> uids)
    {
        return GetEnvelopeByUID(new SequenceSet(uids));
    }

    /// <summary>
    /// Fetches the envelopes of messages with specified UIDs.
    /// </summary>
    public List<Envelope> GetEnvelopeByUID(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        var reader = new EnvelopeResponseReader(GetEnvelopeByUidResponse(sequence));
        return reader.ReadAll();
    }

    /// <summary>
    /// Fetches the envelopes of messages with specified message numbers.
    /// </summary>
    public List<Envelope> GetEnvelopeByNumber(List<long> messageNumbers)
    {
        return GetEnvelopeByNumber(new SequenceSet(messageNumbers));
    }

    /// <summary>
    /// Fetches the envelopes of messages with specified message numbers.
    /// </summary>
    public List<Envelope> GetEnvelopeByNumber(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        var reader = new EnvelopeResponseReader(GetEnvelopeByNumberResponse(sequence));
        return reader.ReadAll();
    }

    ImapResponse GetEnvelopeByUidResponse(SequenceSet set)
    {
        return GetResponse(
            ImapCommands.UID.Fetch,
            set.Build(), GetEnvelopeFetchCommand());
    }

    ImapResponse GetEnvelopeByNumberResponse(SequenceSet set)
    {
        return GetResponse(
            ImapCommands.Number.Fetch,
            set.Build(), GetEnvelopeFetchCommand());
    }

    string GetEnvelopeFetchCommand()
    {
        var metadata = new List<string>
        {
            ImapCommands.EnvelopeMetadata.Envelope,
            ImapCommands.EnvelopeMetadata.InternalDate,
            ImapCommands.EnvelopeMetadata.Size
        };

        if (_capabilities.Has(ImapExtension.XGMailExtensions1))
        {
            metadata.Add(ImapCommands.EnvelopeMetadata.ThreadID);
            metadata.Add(ImapCommands.EnvelopeMetadata.MessageID);
        }

        return string.Join(ImapCommands.Space, metadata.ToArray());
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message. 
    /// </summary>
    public BodyStructure GetBodyStructureByUID(long uid)
    {
        EnsureStateAndLogged();

        ImapResponse response = GetBodyStructureByUidResponse(new SequenceSet(uid));
        var reader = new BodyStructureResponseReader(response, _identity);
        return reader.Read(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message.
    /// </summary>
    public BodyStructure GetBodyStructureByNumber(long messageNumber)
    {
        EnsureStateAndLogged();

        ImapResponse response = GetBodyStructureByNumberResponse(new SequenceSet(messageNumber));
        var reader = new BodyStructureResponseReader(response, _identity);
        return reader.Read(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message.
    /// </summary>
    public List<BodyStructure> GetBodyStructureByUID(List<long> uids)
    {
        return GetBodyStructureByUID(new SequenceSet(uids));
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message.
    /// </summary>
    public List<BodyStructure> GetBodyStructureByUID(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        var response = GetBodyStructureByUidResponse(sequence);
        var reader = new BodyStructureResponseReader(response, _identity);
        return reader.ReadAll();
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message.
    /// </summary>
    public List<BodyStructure> GetBodyStructureByNumber(List<long> messageNumbers)
    {
        return GetBodyStructureByNumber(new SequenceSet(messageNumbers));
    }

    /// <summary>
    /// Fetches the structure-related fields of each specified message.
    /// </summary>
    public List<BodyStructure> GetBodyStructureByNumber(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        var response = GetBodyStructureByNumberResponse(sequence);
        var reader = new BodyStructureResponseReader(response, _identity);
        return reader.ReadAll();
    }

    ImapResponse GetBodyStructureByUidResponse(SequenceSet set)
    {
        return GetResponse(
            ImapCommands.UID.Fetch,
            set.Build());
    }

    ImapResponse GetBodyStructureByNumberResponse(SequenceSet set)
    {
        return GetResponse(
            ImapCommands.Number.Fetch,
            set.Build());
    }

    /// <summary>
    /// Retrieves specified message text section from IMAP server.
    /// </summary>
    public byte[] GetHeadersByUID(MimeStructure structure)
    {
        var client = new DataClient(this);

        return client.GetHeaders(structure);
    }

    /// <summary>
    /// Retrieves specified message text section from IMAP server.
    /// </summary>
    public byte[] GetHeadersByNumber(MimeStructure structure)
    {
        var client = new DataClient(this)
        {
            Addressing = MessageAddressing.Number
        };

        return client.GetHeaders(structure);
    }

    /// <summary>
    /// Retrieves specified message text section from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekHeadersByUID(MimeStructure structure)
    {
        var client = new DataClient(this)
        {
            Peek = true
        };

        return client.GetHeaders(structure);
    }

    /// <summary>
    /// Retrieves specified message text section from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekHeadersByNumber(MimeStructure structure)
    {
        var client = new DataClient(this)
        {
            Peek = true,
            Addressing = MessageAddressing.Number
        };

        return client.GetHeaders(structure);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public byte[] GetDataByUID(MimeStructure structure)
    {
        return new DataClient(this).GetData(structure);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public byte[] GetDataByUID(MimeStructure structure, long count)
    {
        return new DataClient(this).GetData(structure, count);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public void GetDataByUID(List<MimeStructure> structures)
    {
        new DataClient(this).GetData(structures);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public byte[] GetDataByNumber(MimeStructure structure)
    {
        return new DataClient(this) { Addressing = MessageAddressing.Number }.GetData(structure);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public byte[] GetDataByNumber(MimeStructure structure, long count)
    {
        return new DataClient(this) { Addressing = MessageAddressing.Number }.GetData(structure, count);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server.
    /// </summary>
    public void GetDataByNumber(List<MimeStructure> structures)
    {
        new DataClient(this) { Addressing = MessageAddressing.Number }.GetData(structures);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public string GetTextByUID(MimeTextStructure structure)
    {
        return new DataClient(this).GetText(structure);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public string GetTextByUID(MimeTextStructure structure, long count)
    {
        return new DataClient(this).GetText(structure, count);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public void GetTextByUID(List<MimeTextStructure> structures)
    {
        new DataClient(this).GetData(structures.Cast<MimeStructure>().ToList());
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public string GetTextByNumber(MimeTextStructure structure)
    {
        return new DataClient(this) { Addressing = MessageAddressing.Number }.GetText(structure);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public string GetTextByNumber(MimeTextStructure structure, long count)
    {
        return new DataClient(this) { Addressing = MessageAddressing.Number }.GetText(structure, count);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server.
    /// </summary>
    public void GetTextByNumber(List<MimeTextStructure> structures)
    {
        new DataClient(this) { Addressing = MessageAddressing.Number }.GetData(structures.Cast<MimeStructure>().ToList());
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekDataByUID(MimeStructure structure)
    {
        return new DataClient(this) { Peek = true }.GetData(structure);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekDataByUID(MimeStructure structure, long count)
    {
        return new DataClient(this) { Peek = true }.GetData(structure, count);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public void PeekDataByUID(List<MimeStructure> structures)
    {
        new DataClient(this) { Peek = true }.GetData(structures);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekDataByNumber(MimeStructure structure)
    {
        return new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetData(structure);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public byte[] PeekDataByNumber(MimeStructure structure, long count)
    {
        return new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetData(structure, count);
    }

    /// <summary>
    /// Retrieves message section content from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public void PeekDataByNumber(List<MimeStructure> structures)
    {
        new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetData(structures);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public string PeekTextByUID(MimeTextStructure structure)
    {
        return new DataClient(this) { Peek = true }.GetText(structure);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public string PeekTextByUID(MimeTextStructure structure, long count)
    {
        return new DataClient(this) { Peek = true }.GetText(structure, count);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public void PeekTextByUID(List<MimeTextStructure> structures)
    {
        new DataClient(this) { Peek = true }.GetData(structures.Cast<MimeStructure>().ToList());
    }

    /// <summary>
    /// Retrieves message section text from IMAP server without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public string PeekTextByNumber(MimeTextStructure structure)
    {
        return new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetText(structure);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public string PeekTextByNumber(MimeTextStructure structure, long count)
    {
        return new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetText(structure, count);
    }

    /// <summary>
    /// Retrieves message section text from IMAP server, without setting the \Seen 
    /// flag (setting of this flag is a side effect of calling rfc822.text on the IMAP server).
    /// </summary>
    public void PeekTextByNumber(List<MimeTextStructure> structures)
    {
        new DataClient(this) { Peek = true, Addressing = MessageAddressing.Number }.GetData(structures.Cast<MimeStructure>().ToList());
    }

    /// <summary>
    /// Gets the flags of a message with specified UID.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation </exception>
    public List<Flag> GetFlagsByUID(long uid)
    {
        EnsureStateAndLogged();

        return GetFlagsByUidResponse(new SequenceSet(uid)).BuildFlagList(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Gets the flags of a message with specified message number.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation </exception>
    public List<Flag> GetFlagsByNumber(long messageNumber)
    {
        EnsureStateAndLogged();

        return GetFlagsByNumberResponse(new SequenceSet(messageNumber)).BuildFlagList(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Gets the flags of messages with specified UIDs.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<MessageFlags> GetFlagsByUID(List<long> uids)
    {
        return GetFlagsByUID(new SequenceSet(uids));
    }

    /// <summary>
    /// Gets the flags of messages with specified UIDs.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<MessageFlags> GetFlagsByUID(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        return GetFlagsByUidResponse(sequence).BuildFlagList();
    }

    /// <summary>
    /// Gets the flags of messages with specified message numbers.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<MessageFlags> GetFlagsByNumber(List<long> messageNumbers)
    {
        return GetFlagsByNumber(new SequenceSet(messageNumbers));
    }

    /// <summary>
    /// Gets the flags of messages with specified message numbers.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<MessageFlags> GetFlagsByNumber(SequenceSet sequence)
    {
        EnsureStateAndLogged();

        if (sequence.Empty)
            return [];

        return GetFlagsByNumberResponse(sequence).BuildFlagList();
    }

    FlagListReader GetFlagsByUidResponse(SequenceSet set)
    {
        var response = GetResponse(ImapCommands.UID.Fetch, set.Build());
        return new FlagListReader(response);
    }

    FlagListReader GetFlagsByNumberResponse(SequenceSet set)
    {
        var response = GetResponse(ImapCommands.Number.Fetch, set.Build());
        return new FlagListReader(response);
    }

    /// <summary>
    /// Sets specified flag to a message with specified uid.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<Flag> FlagMessageByUID(long uid, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        return new FlagListReader(FlagsByUidResponse(new SequenceSet(uid), false, flag)).BuildFlagList(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Sets specified flag to a message with specified message number.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<Flag> FlagMessageByNumber(long messageNumber, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        return new FlagListReader(FlagsByNumberResponse(new SequenceSet(messageNumber), false, flag)).BuildFlagList(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Sets specified flag to a messages with specified UIDs.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<MessageFlags> FlagMessageByUID(List<long> uids, Flag flag)
    {
        return FlagMessageByUidInternal(uids, silent: false, flag);
    }

    List<MessageFlags> FlagMessageByUidInternal(List<long> uids, bool silent, Flag flag)
    {
        EnsureStateAndLogged();
        Flag.Validate(flag);
        if (uids.Count == 0)
            return [];

        return new FlagListReader(FlagsByUidResponse(new SequenceSet(uids), silent, flag)).BuildFlagList();
    }

    /// <summary>
    /// Sets specified flag to a messages with specified message numbers.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<MessageFlags> FlagMessageByNumber(List<long> messageNumbers, Flag flag)
    {
        return FlagMessageByNumberInternal(messageNumbers, silent: false, flag);
    }

    List<MessageFlags> FlagMessageByNumberInternal(List<long> messageNumbers, bool silent, Flag flag)
    {
        EnsureStateAndLogged();
        Flag.Validate(flag);

        if (messageNumbers.Count == 0)
            return [];

        return new FlagListReader(FlagsByNumberResponse(new SequenceSet(messageNumbers), silent, flag)).BuildFlagList();
    }

    /// <summary>
    /// Clears specified flag from a message with specified UID.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<Flag> UnflagMessageByUID(long uid, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        return new FlagListReader(UnflagByUidResponse(new SequenceSet(uid), flag)).BuildFlagList(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Clears specified flag from a message with specified message number.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<Flag> UnflagMessageByNumber(long messageNumber, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        return new FlagListReader(UnflagByNumberResponse(new SequenceSet(messageNumber), flag)).BuildFlagList(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Clears specified flag from messages with specified UIDs.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<MessageFlags> UnflagMessageByUID(List<long> uids, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        if (uids.Count == 0)
            return [];

        return new FlagListReader(UnflagByUidResponse(new SequenceSet(uids), flag)).BuildFlagList();
    }

    /// <summary>
    /// Clears specified flag from messages with specified message numbers.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    public List<MessageFlags> UnflagMessageByNumber(List<long> messageNumbers, Flag flag)
    {
        EnsureStateAndLogged();

        Flag.Validate(flag);

        if (messageNumbers.Count == 0)
            return [];

        return new FlagListReader(UnflagByNumberResponse(new SequenceSet(messageNumbers), flag)).BuildFlagList();
    }

    ImapResponse FlagsByUidResponse(SequenceSet set, bool silent, Flag flag)
    {
        return GetResponse(ImapCommands.UID.Store.Add,
                    set.Build(), silent ? ImapStore.Type.SILENT : ImapStore.Type.NORMAL, flag.FullName);
    }

    ImapResponse UnflagByUidResponse(SequenceSet set, Flag flag)
    {
        return GetResponse(ImapCommands.UID.Store.Remove,
                    set.Build(), flag.FullName);
    }

    ImapResponse FlagsByNumberResponse(SequenceSet set, bool silent, Flag flag)
    {
        return GetResponse(ImapCommands.Number.Store.Add,
                    set.Build(), silent ? ImapStore.Type.SILENT : ImapStore.Type.NORMAL, flag.FullName);
    }

    ImapResponse UnflagByNumberResponse(SequenceSet set, Flag flag)
    {
        return GetResponse(ImapCommands.Number.Store.Remove,
                    set.Build(), flag.FullName);
    }

    /// <summary>
    /// Marks the message as seen with a given UID.
    /// </summary>
    public List<Flag> MarkMessageSeenByUID(long uid)
    {
        return FlagMessageByUID(uid, Flag.Seen);
    }

    /// <summary>
    /// Marks the message as seen with a given message number.
    /// </summary>
    public List<Flag> MarkMessageSeenByNumber(long messageNumber)
    {
        return FlagMessageByNumber(messageNumber, Flag.Seen);
    }

    /// <summary>
    /// Marks the messages as seen with a given UIDs.
    /// </summary>
    /// <param name="uids">UIDs of the messages to change.</param>
    public List<MessageFlags> MarkMessageSeenByUID(List<long> uids)
    {
        return FlagMessageByUID(uids, Flag.Seen);
    }

    /// <summary>
    /// Marks the messages as seen with a given message numbers.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to change.</param>
    public List<MessageFlags> MarkMessageSeenByNumber(List<long> messageNumbers)
    {
        return FlagMessageByNumber(messageNumbers, Flag.Seen);
    }

    /// <summary>
    /// Marks a message as unseen with a given UID.
    /// </summary>
    public List<Flag> MarkMessageUnseenByUID(long uid)
    {
        return UnflagMessageByUID(uid, Flag.Seen);
    }

    /// <summary>
    /// Marks a message as unseen with a given message number.
    /// </summary>
    public List<Flag> MarkMessageUnseenByNumber(long messageNumber)
    {
        return UnflagMessageByNumber(messageNumber, Flag.Seen);
    }

    /// <summary>
    /// Marks messages as unseen with given UIDs.
    /// </summary>
    /// <param name="uids">UIDs of the messages to change.</param>
    public List<MessageFlags> MarkMessageUnseenByUID(List<long> uids)
    {
        return UnflagMessageByUID(uids, Flag.Seen);
    }

    /// <summary>
    /// Marks messages as unseen with given message numbers.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to change.</param>
    public List<MessageFlags> MarkMessageUnseenByNumber(List<long> messageNumbers)
    {
        return UnflagMessageByNumber(messageNumbers, Flag.Seen);
    }

    /// <summary>
    /// Retrieves Gmail labels for a message with a specified UID.
    /// </summary>
    public List<string> GmailGetLabelsByUID(long uid)
    {
        EnsureStateAndLogged();

        return new GmailLabelsResponseReader(GmailLabelsByUidResponse(new SequenceSet(uid))).BuildLabels(MessageKey.Uid(uid));
    }

    /// <summary>
    /// Retrieves Gmail labels for a message with a specified message number.
    /// </summary>
    public List<string> GmailGetLabelsByNumber(long messageNumber)
    {
        EnsureStateAndLogged();

        return new GmailLabelsResponseReader(GmailLabelsByNumberResponse(new SequenceSet(messageNumber))).BuildLabels(MessageKey.Number(messageNumber));
    }

    /// <summary>
    /// Retrieves Gmail labels for messages with specified UIDs.
    /// </summary>
    public List<GmailMessageLabels> GmailGetLabelsByUID(List<long> uids)
    {
        EnsureStateAndLogged();

        if (uids.Count == 0)
            return [];

        return new GmailLabelsResponseReader(GmailLabelsByUidResponse(new SequenceSet(uids))).BuildLabels();
    }

    /// <summary>
    /// Retrieves Gmail labels for messages with specified message numbers.
    /// </summary>
    public List<GmailMessageLabels> GmailGetLabelsByNumber(List<long> messageNumbers)
    {
        EnsureStateAndLogged();

        if (messageNumbers.Count == 0)
            return [];

        return new GmailLabelsResponseReader(GmailLabelsByNumberResponse(new SequenceSet(messageNumbers))).BuildLabels();
    }

    ImapResponse GmailLabelsByUidResponse(SequenceSet set)
    {
        return GetResponse(ImapCommands.UID.Fetch, set.Build());
    }

    ImapResponse GmailLabelsByNumberResponse(SequenceSet set)
    {
        return GetResponse(ImapCommands.Number.Fetch, set.Build());
    }

    /// <summary>
    /// Applies label to the message with a specified UIDs.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailLabelMessageByUID(List<long> uids, string label)
    {
        return GmailLabelMessageByUID(uids, [label]);
    }

    /// <summary>
    /// Applies label to the message with a specified message numbers.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailLabelMessageByNumber(List<long> messageNumbers, string label)
    {
        return GmailLabelMessageByNumber(messageNumbers, [label]);
    }

    /// <summary>
    /// Applies labels to the message with a specified UIDs.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailLabelMessageByUID(List<long> uids, List<string> labels)
    {
        return new GmailLabelHandler(this).ByUid(uids, labels);
    }

    /// <summary>
    /// Applies labels to the message with a specified message numbers.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailLabelMessageByNumber(List<long> messageNumbers, List<string> labels)
    {
        return new GmailLabelHandler(this).ByNumber(messageNumbers, labels);
    }

    /// <summary>
    /// Applies label to the message with a specified UID.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailLabelMessageByUID(long uid, string label)
    {
        return GmailLabelMessageByUID(uid, [label]);
    }

    /// <summary>
    /// Applies label to the message with a specified message number.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailLabelMessageByNumber(long messageNumber, string label)
    {
        return GmailLabelMessageByNumber(messageNumber, [label]);
    }

    /// <summary>
    /// Applies labels to the message with a specified UID.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailLabelMessageByUID(long uid, List<string> labels)
    {
        return new GmailLabelHandler(this).ByUid(uid, labels);
    }

    /// <summary>
    /// Applies labels to the message with a specified message number.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailLabelMessageByNumber(long messageNumber, List<string> labels)
    {
        return new GmailLabelHandler(this).ByNumber(messageNumber, labels);
    }

    /// <summary>
    /// Removes the label to the message with a specified UID.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailUnlabelMessageByUID(long uid, string label)
    {
        return new GmailLabelHandler(this).RemoveByUid(uid, label);
    }

    /// <summary>
    /// Removes the label to the message with a specified message number.
    /// Only available with GMail.
    /// </summary>
    public List<string> GmailUnlabelMessageByNumber(long messageNumber, string label)
    {
        return new GmailLabelHandler(this).RemoveByNumber(messageNumber, label);
    }

    /// <summary>
    /// Removes the label to the messages with a specified list of UIDs.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailUnlabelMessageByUID(List<long> uids, string label)
    {
        return new GmailLabelHandler(this).RemoveByUid(uids, label);
    }

    /// <summary>
    /// Removes the label to the messages with a specified list of message numbers.
    /// Only available with GMail.
    /// </summary>
    public List<GmailMessageLabels> GmailUnlabelMessageByNumber(List<long> messageNumbers, string label)
    {
        return new GmailLabelHandler(this).RemoveByNumber(messageNumbers, label);
    }

    /// <summary>
    /// Immediately deletes a message with a specified UID.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    /// <exception cref="Limilabs.Mail.Exceptions.ServerException">Server internal error</exception>
    public void DeleteMessageByUID(long uid)
    {
        DeleteMessageByUID([uid]);
    }

    /// <summary>
    /// Immediately deletes a message with a specified message number.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    /// <exception cref="Limilabs.Mail.Exceptions.ServerException">Server internal error.</exception>
    public void DeleteMessageByNumber(long messageNumber)
    {
        DeleteMessageByNumber([messageNumber]);
    }

    /// <summary>
    /// Immediately deletes messages with specified UIDs.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    /// <exception cref="Limilabs.Mail.Exceptions.ServerException">Server internal error.</exception>
    public void DeleteMessageByUID(List<long> uids)
    {
        EnsureStateAndLogged();

        try
        {
            CurrentFolder.Lock();

            FlagMessageByUidInternal(uids, silent: true, Flag.Deleted);

            Expunge();
        }
        finally
        {
            CurrentFolder.Unlock();
        }
    }

    /// <summary>
    /// Immediately deletes messages with specified message numbers.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation.</exception>
    /// <exception cref="Limilabs.Mail.Exceptions.ServerException">Server internal error.</exception>
    public void DeleteMessageByNumber(List<long> messageNumbers)
    {
        EnsureStateAndLogged();

        try
        {
            CurrentFolder.Lock();

            FlagMessageByNumberInternal(messageNumbers, silent: true, Flag.Deleted);

            Expunge();
        }
        finally
        {
            CurrentFolder.Unlock();
        }
    }

    void Expunge()
    {
        SendCommand(ImapCommands.Expunge);
    }

    /// <summary>
    /// Copies the message with a specified UID to the end of the destination folder.
    /// </summary>
    /// <param name="uid">UID of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS.
    /// </returns>
    public long? CopyByUID(long uid, string destinationFolder)
    {
        return CopyByUID(uid, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Copies the message with a specified number to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumber">Message number of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS.
    /// </returns>
    public long? CopyByNumber(long messageNumber, string destinationFolder)
    {
        return CopyByNumber(messageNumber, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Copies the message with a specified UID to the end of the destination folder.
    /// </summary>
    /// <param name="uid">UID of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS.
    /// </returns>
    public long? CopyByUID(long uid, FolderInfo destinationFolder)
    {
        var result = CopyByUID([uid], destinationFolder);

        if (result.Count == 0)
            return null;

        return result[0];
    }

    /// <summary>
    /// Copies the message with a specified message number to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumber">Message number of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS.
    /// </returns>
    public long? CopyByNumber(long messageNumber, FolderInfo destinationFolder)
    {
        var result = CopyByNumber([messageNumber], destinationFolder);

        if (result.Count == 0)
            return null;

        return result[0];
    }

    /// <summary>
    /// Copies the messages with a specified UIDs to the end of the destination folder.
    /// </summary>
    /// <param name="uids">UIDs of the messages to copy.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of copied messages.
    /// Returns empty list if server doesn't support UID PLUS.
    /// </returns>
    public List<long> CopyByUID(List<long> uids, FolderInfo destinationFolder)
    {
        return new CopyHandler(this).ByUid(uids, destinationFolder);
    }

    /// <summary>
    /// Copies the message with a specified message numbers to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to copy.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of copied messages.
    /// Returns empty list if server doesn't support UID PLUS.
    /// </returns>
    public List<long> CopyByNumber(List<long> messageNumbers, FolderInfo destinationFolder)
    {
        return new CopyHandler(this).ByNumber(messageNumbers, destinationFolder);
    }

    /// <summary>
    /// Copies the messages with a specified UIDs to the end of the destination folder.
    /// </summary>
    /// <param name="uids">UIDs of the messages to copy.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of copied messages.
    /// Returns empty list if server doesn't support UID PLUS.
    /// </returns>
    public List<long> CopyByUID(List<long> uids, string destinationFolder)
    {
        return CopyByUID(uids, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Copies the messages with a specified message numbers to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to copy.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of copied messages.
    /// Returns empty list if server doesn't support UID PLUS.
    /// </returns>
    public List<long> CopyByNumber(List<long> messageNumbers, string destinationFolder)
    {
        return CopyByNumber(messageNumbers, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Moves the message with a specified UID to the end of the destination folder.
    /// </summary>
    /// <param name="uid">UID of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public long? MoveByUID(long uid, FolderInfo destinationFolder)
    {
        var result = MoveByUID([uid], destinationFolder);

        if (result.Count == 0)
            return null;

        return result[0];
    }

    /// <summary>
    /// Moves the message with a specified message number to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumber">Message number of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public long? MoveByNumber(long messageNumber, FolderInfo destinationFolder)
    {
        var result = MoveByNumber([messageNumber], destinationFolder);

        if (result.Count == 0)
            return null;

        return result[0];
    }

    /// <summary>
    /// Moves the message with a specified UID to the end of the destination folder.
    /// </summary>
    /// <param name="uid">UID of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public long? MoveByUID(long uid, string destinationFolder)
    {
        return MoveByUID(uid, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Moves the message with a specified number to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumber">Message number of the message in the current folder.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UID of the message in the destination folder. 
    /// Returns null if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public long? MoveByNumber(long messageNumber, string destinationFolder)
    {
        return MoveByNumber(messageNumber, GetFolder(destinationFolder));
    }


    /// <summary>
    /// Moves the messages with a specified UIDs to the end of the destination folder.
    /// </summary>
    /// <param name="uids">UIDs of the messages to move.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of moved messages.
    /// Returns empty list if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public List<long> MoveByUID(List<long> uids, string destinationFolder)
    {
        return MoveByUID(uids, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Moves the message with a specified message numbers to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to move.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of moved messages.
    /// Returns empty list if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public List<long> MoveByNumber(List<long> messageNumbers, string destinationFolder)
    {
        return MoveByNumber(messageNumbers, GetFolder(destinationFolder));
    }

    /// <summary>
    /// Moves the messages with a specified UIDs to the end of the destination folder.
    /// </summary>
    /// <param name="uids">UIDs of the messages to move.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of moved messages.
    /// Returns empty list if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public List<long> MoveByUID(List<long> uids, FolderInfo destinationFolder)
    {
        EnsureStateAndLogged();
        Guard.NotNullOrEmpty(destinationFolder);

        if (uids.Count == 0)
            return [];

        if (_capabilities.SupportsMove())
        {
            var command = CreateCommand(ImapCommands.UID.Move);
            command.Space();
            command.Sequence(new SequenceSet(uids).Build());
            command.Space();
            command.QuotedParameter(destinationFolder);

            return new MoveResponseReader(ExecuteCommand(command)).CopyUid.DestinationIds;
        }

        try
        {
            CurrentFolder.Lock();

            var moved = CopyByUID(uids, destinationFolder);
            DeleteMessageByUID(uids);

            return moved;
        }
        finally
        {
            CurrentFolder.Unlock();
        }
    }

    /// <summary>
    /// Moves the messages with a specified message numbers to the end of the destination folder.
    /// </summary>
    /// <param name="messageNumbers">Message numbers of the messages to move.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>
    /// UIDs of moved messages.
    /// Returns empty list if server doesn't support UID PLUS and MOVE command.
    /// </returns>
    public List<long> MoveByNumber(List<long> messageNumbers, FolderInfo destinationFolder)
    {
        EnsureStateAndLogged();
        Guard.NotNullOrEmpty(destinationFolder);

        if (messageNumbers.Count == 0)
            return [];

        if (_capabilities.SupportsMove())
        {
            var command = CreateCommand(ImapCommands.Number.Move);
            command.Space();
            command.Sequence(new SequenceSet(messageNumbers).Build());
            command.Space();
            command.QuotedParameter(destinationFolder);

            return new MoveResponseReader(ExecuteCommand(command)).CopyUid.DestinationIds;
        }

        try
        {
            CurrentFolder.Lock();

            var moved = CopyByNumber(messageNumbers, destinationFolder);
            DeleteMessageByNumber(messageNumbers);

            return moved;
        }
        finally
        {
            CurrentFolder.Unlock();
        }
    }

    /// <summary>
    /// Gets the namespaces that are available to the user.
    /// </summary>
    public Namespaces GetNamespaces()
    {
        var response = SendCommand(ImapCommands.Namespace);
        var reader = new NamespaceResponseReader(response);
        return reader.Read();
    }

    /// <summary>
    /// Subscribes folder.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public void SubscribeFolder(FolderInfo folder)
    {
        SetSubscriptionStatus(ImapCommands.Subscribe, folder);
    }

    /// <summary>
    /// Subscribes folder.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public void SubscribeFolder(string folder)
    {
        Guard.NotNullOrEmpty(folder);

        SubscribeFolder(GetFolder(folder));
    }

    /// <summary>
    /// Unsubscribes folder.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public void UnsubscribeFolder(FolderInfo folder)
    {
        SetSubscriptionStatus(ImapCommands.Unsubscribe, folder);
    }

    /// <summary>
    /// Unsubscribes folder.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public void UnsubscribeFolder(string folder)
    {
        Guard.NotNullOrEmpty(folder);

        UnsubscribeFolder(GetFolder(folder));
    }

    /// <summary>
    /// Lists subscribed folders.
    /// </summary>
    /// <returns>List of subscribed folders</returns>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetSubscribedFolders()
    {
        return GetSubscribedFolders(ListCommand.Create(SubFolders.All));
    }

    /// <summary>
    /// Lists subscribed folders.
    /// </summary>
    /// <param name="folder">The folder name to start with.</param>
    /// <returns>List of subscribed folders</returns>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetSubscribedFolders(string folder)
    {
        return GetSubscribedFolders(GetFolder(folder));
    }

    /// <summary>
    /// Lists subscribed folders.
    /// </summary>
    /// <param name="folder">The folder name to start with.</param>
    /// <returns>List of subscribed folders</returns>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetSubscribedFolders(FolderInfo folder)
    {
        Guard.NotNullOrEmpty(folder);

        return GetSubscribedFolders(ListCommand.Create(folder, SubFolders.All));
    }

    List<FolderInfo> GetSubscribedFolders(ListCommand listCommand)
    {
        var response = ExecuteCommand(CreateListCommand(ImapCommands.Subscribed, listCommand));
        var reader = new LsubResponseReader(response);
        return reader.ReadAll();
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders()
    {
        return GetFolders(SubFolders.All);
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <param name="subFolders">Sub folders option.</param>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders(SubFolders subFolders)
    {
        return GetFolders(ListCommand.Create(subFolders));
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <param name="parent">The folder name to start the search.</param>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders(string parent)
    {
        return GetFolders(GetFolder(parent));
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <param name="parent">The folder name to start the search.</param>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders(FolderInfo parent)
    {
        return GetFolders(parent, SubFolders.All);
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <param name="parent">The folder name to start the search.</param>
    /// <param name="subFolders">Sub folders option.</param>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders(string parent, SubFolders subFolders)
    {
        return GetFolders(GetFolder(parent), subFolders);
    }

    /// <summary>
    /// Retrieves folders.
    /// </summary>
    /// <param name="parent">The folder name to start the search.</param>
    /// <param name="subFolders">Sub folders option.</param>
    /// <exception cref="Limilabs.Mail.Exceptions.IMAPResponseException">Cannot perform this operation</exception>
    public List<FolderInfo> GetFolders(FolderInfo parent, SubFolders subFolders)
    {
        Guard.NotNullOrEmpty(parent);

        return GetFolders(ListCommand.Create(parent, subFolders));
    }

    internal List<FolderInfo> GetFolders(ListCommand listCommand)
    {
        var query = listCommand;

        List<FolderInfo> folders;
        if (_capabilities.Has(ImapExtension.XList))
            folders = XList(query);
        else if (_capabilities.Has(ImapExtension.SpecialUse))
            folders = ListExtended(query);
        else
            folders = List(query);

        folders.ForEach(x => { x.ListCommand = query.Id; });
        return folders;
    }
}
