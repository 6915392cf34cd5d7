/*
 * Pulls a sorted list of label strings out of a fetch token and can store that list on a
 * GmailMessageLabels object. Each label can optionally be decoded from modified UTF-7.
 */
using System.Collections.Generic;
using System;
using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP;

internal class FolderLabelsRegEx
{
    private readonly bool _utf7ToUnicode;

    public FolderLabelsRegEx(bool utf7ToUnicode)
    {
        _utf7ToUnicode = utf7ToUnicode;
    }

    public List<string>? GetLabels(ImapToken value)
    {
        var labels = value.FindChild("");
        if (labels == null)
        {
            // A missing child yields null rather than an empty list, and the second overload turns
            // that into false and leaves id.Labels untouched.
            return null;
        }

        var flags = new List<string>();

        foreach (var item in labels.Data)
        {
            // Items that have no literal value are skipped.
            string? flag = item.Literal;
            if (flag is not null)
            {
                if (_utf7ToUnicode)
                {
                    flag = new Utf7Encoding().Decode(flag);
                }
                flags.Add(flag);
            };
        }

        // The list is sorted with the default string comparer, so its order does not depend on the
        // order the server sent.
        flags.Sort();
        return flags;
    }

    public bool GetLabels(GmailMessageLabels id, ImapToken messageData)
    {
        var labels = GetLabels(messageData);
        if (labels == null)
        {
            return false;
        }
        id.Labels = labels;

        return true;
    }
}
