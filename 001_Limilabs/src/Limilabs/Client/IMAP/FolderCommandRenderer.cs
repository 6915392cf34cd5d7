/*
 * Renders an empty argument, a space, then one folder, and is never recursive; the constructor
 * does not null-check the folder, but FolderCommand.Single does.
 */
namespace Limilabs.Client.IMAP
{
    internal class FolderCommandRenderer : FolderCommand
    {
        private readonly FolderInfo folder;

        public FolderCommandRenderer(FolderInfo folder)
            : base(false)
        {
            this.folder = folder;
        }

        public override void Render(ImapCommand command)
        {
            command.AddArgument("");
            command.AddSpace();
            command.AddFolder(this.folder);
        }
    }
}
