/*
 * Pairs a command keyword with a FolderCommand and renders, in order, the keyword, a space, then
 * whatever the folder command writes; neither argument is null-checked.
 */
namespace Limilabs.Client.IMAP
{
    internal class ImapCommandPart
    {
        readonly private string command;
        readonly private FolderCommand FolderCommand;

        public ImapCommandPart(string command, FolderCommand folderCommand)
        {
            this.command = command;
            FolderCommand = folderCommand;
        }

        public void Render(ImapCommand context)
        {
            context.Add(command);
            context.AddSpace();
            FolderCommand.Render(context);
        }
    }
}
