/*
 * Streams rows into a BigQuery table through the insertAll REST call. Each InsertAll builds a
 * fresh JWT claim set for the insertdata scope and signs it with the provider's service account
 * key. It exchanges the signed token for an access token through GoogleOAuthClient, then POSTs the
 * caller's JSON body with a bearer header. The base URL comes from the BigQueryBaseUrl setting
 * when present, while project id, e-mail and key all come from the provider.
 */
using System;
using System.Configuration;
using System.Net;
using Go.Installer.Supervisor.Reporting.Auth;
using Go.Installer.Supervisor.Reporting.Models;
using Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount;
using Go.Utils.Dispatchers;
using Go.Utils.Extensions;

namespace Go.Installer.Supervisor.Reporting.BigQuery
{
    internal class BigQueryClient
    {
        private const string BASE_URL = "https://bigquery.googleapis.com/bigquery/v2/";

        /// <summary>
        /// The BigQueryBaseUrl setting where set.
        /// </summary>
        private static string BaseUrl => ConfigurationManager.AppSettings["BigQueryBaseUrl"] ?? BASE_URL;

        private GoogleOAuthClient OAuthClient { get; set; }
        private Rsa256JwtGenerator JwtGenerator { get; set; }
        private BigQueryProjectServiceAccountProvider Provider { get; set; }

        /// <summary>
        /// Read from the provider on every use, not stored.
        /// </summary>
        private string ProjectId { get { return Provider.ProjectId; } }

        internal BigQueryClient(BigQueryProjectServiceAccountProvider provider)
        {
            OAuthClient = new GoogleOAuthClient();
            JwtGenerator = new Rsa256JwtGenerator();

            Provider = provider;
        }

        /// <summary>
        /// payloadJson is sent unchanged, for example the string from InsertAllBodyBuilder.Build.
        /// No token is cached, so every call signs and exchanges a new one.
        /// </summary>
        internal void InsertAll(string datasetId, string tableId, string payloadJson)
        {
            var jwtPayload = CreateJwtPayload(Scopes.InsertData);
            var jwt = GetJwtToken(jwtPayload);

            var accessToken = GetAccessToken(jwt);

            var url = BaseUrl + "projects/" + ProjectId + "/datasets/" + datasetId + "/tables/" + tableId + "/insertAll";

            // Only the upload is retried; the token obtained above is reused for every attempt.
            new PolicyDispatcher()
            .Retry(3)
            .WaitBeforeRetry(TimeSpan.FromMilliseconds(250))
            .Execute(() =>
            {
                using (var webClient = new WebClient())
                {
                    webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
                    webClient.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                    webClient.UploadString(new Uri(url), payloadJson);
                }
            });
        }

        private string GetAccessToken(string rsa256Jwt)
        {
            return OAuthClient.GetAccessToken(rsa256Jwt);
        }

        private string GetJwtToken(GoogleOAuthJwtPayload payload)
        {
            return JwtGenerator.Generate(payload, Provider.KeyFile, Provider.KeyFilePassword);
        }

        /// <summary>
        /// Issued-at is now and expiry is expiryMinutes later, 60 by default. The audience is
        /// always the constant token URL, whatever the TokenUrl setting says.
        /// </summary>
        private GoogleOAuthJwtPayload CreateJwtPayload(string scope, int expiryMinutes = 60)
        {
            var now = DateTime.UtcNow;

            return new GoogleOAuthJwtPayload
            {
                Issuer = Provider.EMail,
                Scope = scope,
                Audience = GoogleOAuthClient.TOKEN_URL,
                ExpirationTime = now.AddMinutes(expiryMinutes).ToUnixTime(),
                IssuedAt = now.ToUnixTime()
            };
        }


        /// <summary>
        /// OAuth scope strings placed in the JWT claim set.
        /// </summary>
        internal static class Scopes
        {
            internal const string InsertData = "https://www.googleapis.com/auth/bigquery.insertdata";
        }
    }
}
