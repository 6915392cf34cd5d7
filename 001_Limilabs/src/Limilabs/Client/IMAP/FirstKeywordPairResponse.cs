/*
 * Filters an IMAP response by a fixed pair of keywords, passing both to KeywordFilteredResponse
 * and adding no behaviour of its own.
 */
namespace Limilabs.Client.IMAP
{
    internal class FirstKeywordPairResponse : KeywordFilteredResponse
    {
        public FirstKeywordPairResponse(ImapResponse response) : base(response, new[]
		{
			ResponseKeyword.Create(Strings.Get(@"")),
			ResponseKeyword.Create(Strings.Get(@""))
		})
        {
        }
    }
}
