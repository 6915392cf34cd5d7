/*
 * Filters an IMAP response by one fixed keyword through KeywordFilteredResponse, with no added
 * behaviour.
 */
namespace Limilabs.Client.IMAP
{
    class SingleKeywordResponse : KeywordFilteredResponse
    {
        public SingleKeywordResponse(ImapResponse response) : base(response, new[]
        {
            ResponseKeyword.Create(Strings.Get(@""))
        })
        {
        }
    }
}
