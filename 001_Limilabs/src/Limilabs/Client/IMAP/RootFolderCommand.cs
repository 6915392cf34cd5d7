/*
 * Renders a folder pattern followed by a wildcard chosen by SubFolders: '*' for all descendants
 * and '%' for direct children, as in IMAP LIST. IsRecursive is true only for SubFolders.All.
 */
using System;

namespace Limilabs.Client.IMAP
{
    internal class RootFolderCommand : FolderCommand
    {
        private readonly FolderInfo folder;
        private readonly SubFolders recursive;

        public RootFolderCommand(FolderInfo folder, SubFolders recursive)
            : base(recursive == SubFolders.All)
        {
            this.folder = folder;
            this.recursive = recursive;
        }

        public override void Render(ImapCommand context)
        {
            // A null folder stands for the root and is rendered as an empty argument.
            if (folder == null)
                context.AddArgument("");
            else
                context.AddFolderPattern(folder);

            context.AddSpace();
            context.AddArgument(GetRecursiveMode(recursive));
        }

        private static string GetRecursiveMode(SubFolders recursive)
        {
            switch (recursive)
            {
                case SubFolders.All:
                    return "*";
                case SubFolders.Direct:
                    return "%";
                default:
                    // A SubFolders value other than All or Direct throws only when Render runs,
                    // not at construction.
                    throw new ArgumentOutOfRangeException("recursive");
            }
        }
    }
}
