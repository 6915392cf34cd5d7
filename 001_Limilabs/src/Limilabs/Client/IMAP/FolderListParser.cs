/*
 * Builds a folder hierarchy from list-style responses. Data lines for each configured response
 * type are gathered in that order, each line is parsed into a FolderInfo, and the list is sorted.
 * Each folder is then attached, through AddChild, to the first of its possible parents that is
 * present in the list. The flat sorted list is returned.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP;

internal abstract class FolderListParser : CommandParser
{
    private readonly FolderParser _parser;
    private readonly ImapResponseType[] _responseTypes;

    protected FolderListParser(ImapResponse response, ImapResponseType[] responseTypes) : base(response)
    {
        _responseTypes = responseTypes;
        _parser = new FolderParser(response.Utf7ToUnicode);
    }

    public List<FolderInfo> Parse()
    {
        var lines = new List<MessageData>();
        foreach (var responseType in _responseTypes)
        {
            lines.AddRange(FindDataLines(responseType));
        }

        var folders = lines.ConvertAll<FolderInfo>(_parser.Parse);
        folders.Sort();
        LinkParents(folders);
        return folders;
    }

    private void LinkParents(List<FolderInfo> folders)
    {
        foreach (var folder in folders)
        {
            var parent = FindParent(folders, folder);
            if (parent != null)
            {
                parent.AddChild(folder);
            }
        }
    }

    private static FolderInfo? FindParent(List<FolderInfo> folders, FolderInfo folder)
    {
        foreach (var possibleParent in folder.GetPossibleParents())
        {
            var parent = folders.Find(x => x == possibleParent);
            // HasChildren is nullable, and only an explicit false rules a folder out as a parent;
            // an unknown (null) value still qualifies.
            if (parent != null && parent.HasChildren != false)
            {
                return parent;
            }
        }
        return null;
    }
}
