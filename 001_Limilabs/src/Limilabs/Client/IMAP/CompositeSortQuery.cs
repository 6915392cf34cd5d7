/*
 * Renders several sorters in order into one command, with single spaces between them.
 */
namespace Limilabs.Client.IMAP
{
    class CompositeSortQuery : ISorter
    {
        private readonly ISorter[] _commands;

        public CompositeSortQuery(params ISorter[] commands) 
        {
            _commands = commands;
        }

        public void Render(ImapCommand imapCommand)
        {
            for( int i = 0; i < _commands.Length; ++i)
            {
                _commands[i].Render(imapCommand);
                // A space follows every sorter but the last, so three sorters give "A B C" with no
                // trailing space, and an empty array renders nothing.
                if (i != (_commands.Length - 1))
                {
                    imapCommand.AddSpace();      
                }
            }
        }
    }
}
