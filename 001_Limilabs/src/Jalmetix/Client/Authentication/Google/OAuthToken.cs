/*
 * Holds an OAuth token and its secret together in a serializable object; only code in the same
 * assembly can create one, and nothing outside the class can change either value afterwards.
 */
using System;

namespace Limilabs.Client.Authentication.Google
{
    [Serializable]
    public class OAuthToken
    {
        private string token;
        private string tokenSecret;

        /// <summary>
        /// Both values are stored as given, without null checks.
        /// </summary>
        internal OAuthToken(string token, string tokenSecret)
        {
            this.Token = token;
            this.TokenSecret = tokenSecret;
        }


        public string Token
        {
            get { return this.token; }
            private set { this.token = value; }
        }


        public string TokenSecret
        {
            get { return this.tokenSecret; }
            private set { this.tokenSecret = value; }
        }
    }
}
