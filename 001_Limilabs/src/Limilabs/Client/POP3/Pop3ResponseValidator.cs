/*
 * Checks a POP3 reply's status and throws Pop3ResponseException through Fail when it is not the
 * expected one; EnsurePositive and EnsureSuccess apply the same Positive test.
 */
namespace Limilabs.Client.POP3
{
    internal class Pop3ResponseValidator
    {
        public static void EnsurePositive( Pop3Response response )
        {
            if (response.Status != Pop3ResponseStatus.Positive)
                Fail( response );
        }

        public static void EnsureSuccess( Pop3Response response )
        {
            if (response.Status != Pop3ResponseStatus.Positive)
                Fail( response );
        }

        public static void EnsureSendMoreData( Pop3Response response )
        {
            if (response.Status != Pop3ResponseStatus.SendMoreData)
                Fail( response );
        }

        /// <summary>
        /// Always throws, so the declared return value is never produced.
        /// </summary>
        public static Pop3ResponseException Fail( Pop3Response response )
        {
            throw new Pop3ResponseException( response );
        }
    }
}
