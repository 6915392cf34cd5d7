using System.Collections.Generic;

using System.Collections.Generic;
using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP;

internal class GmailLabels : Binary
{
    private readonly FolderLabelsRegEx _regex;

    public GmailLabels(ImapResponse response) : base(response)
    {
        _regex = new FolderLabelsRegEx(!response.Utf7ToUnicode);
    }

    public List<GmailMessageLabels> GetLabels()
    {
        var labels = new List<GmailMessageLabels>();

        foreach (var item in GetMessagesParts())
        {
            var messageLabels = new GmailMessageLabels(item.Number, item.UID);
            if (_regex.GetLabels(messageLabels, item.Data))
                labels.Add(messageLabels);
        }

        return labels;
    }

    public List<string>? GetLabels(UniqueId id)
    {
        var uniqueCompare = id;
        var allLabels = GetLabels();
        var messageLables = allLabels.Find(x=> new UniqueId(x.MessageNumber, x.UID) == uniqueCompare);

        messageLables ??= CollectionUtil.SingleOrNull(allLabels);

        return messageLables?.Labels;
    }
}
