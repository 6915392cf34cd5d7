/*
 * Reads the numbers listed under one fixed keyword and keeps them in response order.
 */
namespace Limilabs.Client.IMAP
{
    class SimpleNumberListResponse : NumberListResponse
    {
        public SimpleNumberListResponse(ImapResponse response) : base(response, ResponseKeyword.Create(Strings.Get(@"")))
        {
        }
    }
}
