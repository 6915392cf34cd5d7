/*
 * Turns SMTP responses into SmtpResponseException throws, according to which status the caller
 * expects at that step of the exchange.
 */
namespace Limilabs.Client.SMTP
{
    internal static class SmtpResponseExceptionThrower
    {
        /// <summary>
        /// Accepts both Positive and SendMoreData, for commands that may either finish or ask for
        /// more input.
        /// </summary>
        public static void ThrowIfError(SmtpResponse response)
        {
            if (response.Status != SmtpResponseStatus.Positive && response.Status != SmtpResponseStatus.SendMoreData)
                Throw(response);
        }

        public static void ThrowIfNotOk(SmtpResponse response)
        {
            if (response.Status != SmtpResponseStatus.Positive)
                Throw(response);
        }

        public static void ThrowIfNotMore(SmtpResponse response)
        {
            if (response.Status != SmtpResponseStatus.SendMoreData)
                Throw(response);
        }

        /// <summary>
        /// Never returns normally. The return type lets callers write throw Throw(response), so the
        /// compiler sees that the branch ends.
        /// </summary>
        public static SmtpResponseException Throw(SmtpResponse response)
        {
            throw new SmtpResponseException(response);
        }

        /// <summary>
        /// Only reply code 421 throws. Any other response, even a negative one, is returned
        /// unchanged for further checks.
        /// </summary>
        public static SmtpResponse ThrowIfServerNotAvailable(SmtpResponse response)
        {
            if (response.Code == 421)
                Throw(response);

            return response;
        }
    }
}
