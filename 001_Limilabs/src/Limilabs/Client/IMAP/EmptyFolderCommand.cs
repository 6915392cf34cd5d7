/*
 * Renders two empty arguments separated by a space: a non-recursive folder command that names no
 * folder.
 */
namespace Limilabs.Client.IMAP
{
    internal class EmptyFolderCommand : FolderCommand
    {
        public EmptyFolderCommand()
            : base(false)
        {
        }

        public override void Render(ImapCommand command)
        {
            command.AddArgument("");
            command.AddSpace();
            command.AddArgument("");
        }
    }
}
