/*
 * Builds IDInformation from the first response line that starts with "* ID ", compared
 * case-insensitively. The rest of that line is parsed as a token list, and when it forms exactly
 * one list its items are read as alternating key/value pairs with lowercased keys.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP;

internal class ID
{
    private readonly ImapResponse _response;

    public ID(ImapResponse response)
    {
        _response = response;
    }

    public IDInformation Parse()
    {
        var dic = new SafeDictionary<string, string>();
        var idData = _response.Lines.Find(x => x.StartsWith("* ID ", StringComparison.OrdinalIgnoreCase));
        if (idData != null)
        {
            List<TokenPart> folders = TokenPart.ParseList(idData.Substring(5));
            if (folders.Count == 1)
            {
                var f = folders[0].GetParts();
                // Stopping at Count - 1 drops an unpaired trailing item, and a pair with a null
                // key is skipped.
                for (int i = 0; i < f.Count - 1; i += 2)
                {
                    string? key = f[i].GetString();
                    string? value = f[i + 1].GetString();
                    if(key != null)
                        dic[key.ToLowerInvariant()] = value;
                }
            }
        }
        return IDInformation.Build(dic);
    }
}
