/*
 * Base for the folder part of an IMAP command. The static factories pick the concrete class, and
 * each subclass writes its own arguments into an ImapCommand through Render. IsRecursive is fixed
 * at construction. Of these factories, only SubFoldersOf with SubFolders.All produces a recursive
 * command.
 */
using System;

namespace Limilabs.Client.IMAP
{
    public abstract class FolderCommand
    {
        readonly private bool isRecursive;

        public abstract void Render(ImapCommand command);

        public bool IsRecursive
        {
            get { return isRecursive; }
        }

        public static FolderCommand Empty()
        {
            return new EmptyFolderCommand();
        }

        public static FolderCommand SubFoldersOf(SubFolders recursiveMode)
        {
            // A null folder makes RootFolderCommand render an empty root argument instead of a
            // folder pattern.
            return new RootFolderCommand(null, recursiveMode);
        }

        public static FolderCommand SubFoldersOf(FolderInfo folder, SubFolders recursiveMode)
        {
            Guard.NotNull(folder, "folder");

            return new RootFolderCommand(folder, recursiveMode);
        }

        public static FolderCommand Single(FolderInfo folder)
        {
            Guard.NotNull(folder, "folder");

            return new FolderCommandRenderer(folder);
        }

        protected FolderCommand(bool isRecursive)
        {
            this.isRecursive = isRecursive;
        }
    }
}
