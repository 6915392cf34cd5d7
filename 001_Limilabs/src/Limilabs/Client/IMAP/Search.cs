/*
 * Empty base type shared by the Literal and Unquoted query elements.
 */
namespace Limilabs.Client.IMAP
{
    internal class Search
    {
    }
}
