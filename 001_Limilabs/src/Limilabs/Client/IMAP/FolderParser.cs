using System;

using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP;

internal class FolderParser
{
    private readonly bool _utf7ToUnicode;

    public FolderParser() : this(true) { }

    public FolderParser(bool utf7ToUnicode)
    {
        _utf7ToUnicode = utf7ToUnicode;
    }

    public FolderInfo Parse(MessageData parameters)
    {
        // Example: Flag list comes in this form: (flag1 flag2 flag3)
        var parts = new FolderRegEx(parameters) { SkipSeparatorParsing = true }.Parse();

        // ie. If Folder/Name -> Folder is parent, and Name is child
        var flags = parts[0].Data.ConvertAll(x => new FolderFlag(x.Literal));
        char? fsep = parts[1].Literal?[0];
        string name = parts[2].RawValue == null ? "" : parts[2].Literal;

        return new FolderInfo(_utf7ToUnicode ? new Utf7Encoding().Decode(name) : name, fsep, flags)
        {
            OriginalName = Escape(name, fsep)
        };
    }

    internal static string Escape(string name, char? fsep)
    {
        if (fsep is null)
            return name; // If the separator is null, there is no reason to separate the name

        if (!name.EndsWith(fsep.ToString()))
            return name; // If the name doesn't end with a separator, there is nothing to remove.

        return name[..^1];
    }
}
