/*
 * Extension method that rejects a null request or an empty token, then sets or replaces the
 * Authorization header with "Bearer " plus the token.
 */
using System.Net;

namespace Limilabs.Client.Authentication.Google
{
    internal static class XOAuth2Helper
    {
        internal static void AddBearer(this HttpWebRequest request, string bearer)
        {
            Guard.NotNull(request, "request");
            Guard.NotEmpty(bearer, "Base64 encoded token");

            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + bearer;
        }
    }
}
