/*
 * Filters an IMAP response by a second fixed pair of keywords through KeywordFilteredResponse and
 * adds nothing else.
 */
namespace Limilabs.Client.IMAP
{
    internal class SecondKeywordPairResponse : KeywordFilteredResponse
    {
        public SecondKeywordPairResponse(ImapResponse response) : base(response, new[]
		{
			ResponseKeyword.Create(Strings.Get(@"")),
			ResponseKeyword.Create(Strings.Get(@""))
		})
        {
        }
    }
}
