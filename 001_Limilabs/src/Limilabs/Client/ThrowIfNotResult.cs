/*
 * Checks an ImapResponse status against what the caller expects and throws when it differs. Should
 * accepts Positive or PreAuth, ContinuePositive accepts only Positive, and ContinueSendMoreData
 * accepts only SendMoreData; each mismatch goes through Throw.
 */
using Limilabs.Client.IMAP;

namespace Limilabs.Client
{
    internal static class ThrowIfNotResult
    {
        public static void Should(ImapResponse response)
        {
            if (response.Status != ImapResponseStatus.Positive &&
                response.Status != ImapResponseStatus.PreAuth)
            {
                Throw(response);
            }
        }

        public static void ContinuePositive(ImapResponse response)
        {
            if (response.Status != ImapResponseStatus.Positive)
            {
                Throw(response);
            }
        }

        public static void ContinueSendMoreData(ImapResponse response)
        {
            if (response.Status != ImapResponseStatus.SendMoreData)
            {
                Throw(response);
            }
        }

        /// <summary>
        /// Never returns normally: a referral response raises ImapReferralException, and any other
        /// response raises ImapResponseException.
        /// </summary>
        public static ImapResponseException Throw(ImapResponse response)
        {
            if (ImapReferralException.IsReferralResponse(response))
            {
                throw new ImapReferralException(response);
            }

            throw new ImapResponseException(response);
        }
    }
}
