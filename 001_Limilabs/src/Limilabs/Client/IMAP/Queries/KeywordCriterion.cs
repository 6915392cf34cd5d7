/*
 * Writes one fixed token through the command and always reports ASCII.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class KeywordCriterion : ICriterion
{
    public void Render(ImapCommand command)
    {
        command._0(____00._0(""));
    }

    public bool IsASCII()
    {
        return true;
    }
}
