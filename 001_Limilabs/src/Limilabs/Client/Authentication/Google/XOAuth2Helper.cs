using System.Net;

namespace Limilabs.Client.Authentication.Google
{
    internal static class XOAuth2Helper
    {
        internal static void AddBearer(this HttpWebRequest request, string bearer)
        {
            Guard.AssertNotNull(request, "request");
            Guard.AssertNotEmpty(bearer, "Base64 encoded token");

            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + bearer;
        }
    }
}
