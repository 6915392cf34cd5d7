/*
 * Collects message parts from an IMAP response's data lines by splitting each line on the encoded
 * TEXT marker. A line shaped like a part header starts a new MessagePart with a parsed number and
 * tokenized data. Later lines that do not begin with the DATA marker are appended to the current
 * part's raw bytes, and those bytes are tokenized again after every append. The marker byte arrays
 * are encoded once, in the constructor, with the response's encoder, so every comparison works on
 * raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Limilabs.Client.IMAP;

internal class Binary
{
    private readonly byte[] _text;
    private readonly byte[] _customData;
    private readonly byte[] _nonCustomData;
    private readonly ImapResponse _response;

    public Binary(ImapResponse response)
    {
        _response = response;

        _text = _response.Encoder.GetBytes("TEXT");
        _customData = _response.Encoder.GetBytes("DATA");
        _nonCustomData = _response.Encoder.GetBytes("ANY.PEEK");
    }

    /// <summary>
    ///     Creates a new list of text messages found in imap message data lines.
    /// </summary>
    /// <returns>Returns a new list of text messages found in imap message data lines.</returns>
    public List<MessagePart> GetMessagesParts()
    {
        var messages = new List<MessagePart>();
        // messageItem and lastMessageData are always set together, so once a part exists the bytes
        // passed to Join are never null.
        MessagePart? messageItem = null;
        MessageData? lastMessageData = null;

        // Detect binary data. Parse BINARY[1] {1120}.

        foreach (var imapLine in _response.DataLines)
        {
            var parts = imapLine.Split(_text, 4);
            if (IsMessageData(parts))
            {
                // Only an exact four-piece split with the DATA and ANY.PEEK markers in pieces 0
                // and 2 counts as a header; piece 1 must parse as a long.
                messageItem = new MessagePart { Number = Parse(parts[1].ToBytes()), Data = ImapToken.Basic(parts[3]) };
                messages.Add(messageItem);
                lastMessageData = parts[3];
            }
            else if (!IsPartialData(parts) && messageItem != null)
            {
                // Lines that come before the first header are ignored. Each continuation line is
                // joined with the separator and the whole buffer is tokenized again, so a part
                // spread over three lines is tokenized three times.
                lastMessageData = Join(lastMessageData, ImapConstants.Separator, imapLine); // append to last partial
                messageItem.Data = ImapToken.Basic(lastMessageData);
            }
        }

        return messages;
    }

    private static byte[] Join(MessageData first, byte[] middle, MessageData last)
    {
        // Example: inputs of 3, 2 and 4 bytes give a 9-byte array, with middle at offset 3 and
        // last at offset 5.
        var all = new byte[first.Length + middle.Length + last.Length];
        first.CopyTo(all, 0);
        Array.Copy(middle, 0, all, first.Length, middle.Length);
        last.CopyTo(all, first.Length + middle.Length);
        return all;
    }

    private long Parse(byte[] value)
    {
        // Throws if the decoded text is not a plain integer that fits in a long.
        return long.Parse(_response.Encoder.GetString(value), CultureInfo.InvariantCulture);
    }

    private bool IsPartialData(List<MessageData> parts)
    {
        return parts.Count > 0 && parts[0].StartsWith(_customData);
    }

    private bool IsMessageData(List<MessageData> parts)
    {
        return parts.Count == 4 && parts[0].StartsWith(_customData) && parts[2].StartsWith(_nonCustomData);
    }
}
