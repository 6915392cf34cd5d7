/*
 * Reads labels for each message from fetch items and keeps only items whose data parsed. It can
 * also pick the label list that belongs to one message key.
 */
using System.Collections.Generic;

using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP;

internal class GmailLabels : FetchResponse
{
    private readonly GmailLabelsParser _regex;

    public GmailLabels(ImapResponse response) : base(response)
    {
        _regex = new GmailLabelsParser(!response.Utf8Enabled);
    }

    public List<GmailMessageLabels> GetLabels()
    {
        var labels = new List<GmailMessageLabels>();

        foreach (var item in GetItems())
        {
            var messageLabels = new GmailMessageLabels(item.MessageNumber);
            // Messages whose data did not parse are left out of the result.
            if (_regex.Parse(messageLabels, item.Data))
                labels.Add(messageLabels);
        }

        return labels;
    }

    public List<string>? GetLabels(MessageKey id)
    {
        var uniqueCompare = id;
        // Every call parses all fetch items again.
        var allLabels = GetLabels();
        var messageLables = allLabels.Find(x=> new MessageKey(x.MessageNumber, x.UID) == uniqueCompare);

        // This runs only when no result's number and UID match id; otherwise the matching result's
        // labels are returned.
        messageLables ??= CollectionUtil.SingleOrNull(allLabels);

        return messageLables?.Labels;
    }
}
