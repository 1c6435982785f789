/*
 * Token request body that trades a signed JWT for an access token; grant_type never changes and
 * only the assertion varies.
 */
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Models
{
    internal class GoogleOAuthPayload
    {
        [JsonProperty("grant_type")]
        internal string GrantType => GRANT_TYPE;

        [JsonProperty("assertion")]
        internal string Assertion { get; }

        private const string GRANT_TYPE = "urn:ietf:params:oauth:grant-type:jwt-bearer"; 

        /// <summary>
        /// Takes the JWT string after it has already been signed.
        /// </summary>
        internal GoogleOAuthPayload
            (string rsa256Jwt) => Assertion = rsa256Jwt;
    }
}
