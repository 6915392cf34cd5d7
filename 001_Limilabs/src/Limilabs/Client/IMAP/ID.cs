using System;

namespace Limilabs.Client.IMAP;

internal class ID : CommandParser
{
    public ID(ImapResponse response) : base(response) { }

    public IDInformation Parse()
    {
        var dic = new SafeDictionary<string, string>();
        var idData = FindFirstSingleDataLine(ImapResponseType.Get("ID"));
        if (idData != null)
        {
            var folders = ImapToken.FindSubfolders(idData);
            if (folders.Count == 1)
            {
                var f = folders[0].Data;
                for (int i = 0; i < f.Count - 1; i += 2)
                {
                    string? key = folders[0].Data[i].Literal;
                    string? value = f[i + 1].Literal;
                    if(key != null)
                        dic[key.ToLowerInvariant()] = value;
                }
            }
        }
        return IDInformation.Build(dic);
    }
}
