/*
 * Exchanges a signed RS256 JWT for a Google OAuth access token by POSTing it as JSON to the token
 * endpoint and reading the access token from the JSON reply. The endpoint comes from the
 * GoogleOAuthTokenUrl app setting when present, otherwise the built-in constant, and the POST runs
 * inside a PolicyDispatcher set to Retry(3) with a 250 ms wait.
 */
using System;
using System.Configuration;
using System.Net;
using Go.Installer.Supervisor.Reporting.Models;
using Go.Utils.Dispatchers;
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Auth
{
    internal class GoogleOAuthClient
    {
        /// <summary>
        /// Also used by BigQueryClient as the JWT audience, so the audience stays this URL even
        /// when the setting redirects the request.
        /// </summary>
        internal const string TOKEN_URL = "https://www.googleapis.com/oauth2/v4/token";

        /// <summary>
        /// The GoogleOAuthTokenUrl setting where set.
        /// </summary>
        private static string TokenUrl => ConfigurationManager.AppSettings["GoogleOAuthTokenUrl"] ?? TOKEN_URL;

        internal string GetAccessToken(string rsa256Jwt)
        {
            // Assigned inside the retried lambda so the reply is available after Execute returns.
            string responseJson = null;

            new PolicyDispatcher()
            .Retry(3)
            .WaitBeforeRetry(TimeSpan.FromMilliseconds(250))
            .Execute(() =>
            {
                // A fresh client and payload are built on every attempt.
                using (var webClient = new WebClient())
                {
                    webClient.Headers[HttpRequestHeader.ContentType] = "application/json";

                    var payload = new GoogleOAuthPayload(rsa256Jwt);
                    var payloadJson = JsonConvert.SerializeObject(payload);

                    responseJson = webClient.UploadString(new Uri(TokenUrl), payloadJson);
                }
            });

            var response = JsonConvert.DeserializeObject<GoogleOAuthResponse>(responseJson);
            return response.AccessToken;
        }
    }
}
