/*
 * Claim set of a JWT, written by Json.NET under the short claim names iss, scope, aud, exp and
 * iat.
 */
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Models
{
    internal class GoogleOAuthJwtPayload
    {
        [JsonProperty("iss")]
        internal string Issuer { get; set; }

        [JsonProperty("scope")]
        internal string Scope { get; set; }

        [JsonProperty("aud")]
        internal string Audience { get; set; }

        /// <summary>
        /// Per the JWT standard, exp and iat are seconds since the Unix epoch.
        /// </summary>
        [JsonProperty("exp")]
        internal long ExpirationTime { get; set; }

        [JsonProperty("iat")]
        internal long IssuedAt { get; set; }
    }
}
