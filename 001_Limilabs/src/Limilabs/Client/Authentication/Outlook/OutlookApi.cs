/*
 * Calls Microsoft Graph with an OAuth access token to find the signed-in user's address. GetEmail
 * sends an authenticated GET to the /me endpoint, reads the whole response body as a string and
 * returns its "mail" field. Requests get a query string only when parameters are given, and always
 * carry the token as a bearer Authorization header.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Limilabs.Client;
using Limilabs.Client.Authentication.Google;
using Limilabs.Client.Authentication.Outlook;

namespace Limilabs.Client.Authentication.Outlook
{
    [Serializable]
	public class OutlookApi
	{
		#region Members

		private readonly string _accessToken;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new Outlook api.
		/// </summary>
		public OutlookApi(string accessToken)
		{
            Guard.AssertNotNull(accessToken, "accessToken");

			_accessToken = accessToken;
		}

		#endregion

		#region UserAccount

		/// <summary>
		/// Gets the email address of the authenticated user.
		/// </summary>
        public string GetEmail()
		{
			string json = DownloadString("https://graph.microsoft.com/v1.0/me", new ParameterList());
            return GetEmail(json);
		}

        /// <summary>
        /// Static and network-free, so Graph JSON text can be parsed directly, e.g. {"mail":"x"}
        /// gives "x".
        /// </summary>
        internal static string GetEmail(string json)
        {
            return (string)(
                (IDictionary<string, object>)SimpleJson.DeserializeObject(json))["mail"];
        }
		#endregion

		#region Private methods

		private string DownloadString(string url, ParameterList parameters)
		{
			using (System.IO.StreamReader reader = new System.IO.StreamReader(CreateWebRequest(url, parameters).GetResponse().GetResponseStream()))
				return reader.ReadToEnd();
		}

		private WebRequest CreateWebRequest(string url, ParameterList parameters)
		{
			string webRequestString = url;
			// GetEmail passes an empty list, so no '?' is added and the URL stays exactly the /me
			// endpoint.
			if (parameters.Count > 0)
				webRequestString += "?" + parameters.Render();

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(webRequestString);
			request.AddBearer(_accessToken);
			return request;
		}

		#endregion
	}
}
