/*
 * Holds the access_token read from the token endpoint's JSON reply.
 */
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Models
{
    internal class GoogleOAuthResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
