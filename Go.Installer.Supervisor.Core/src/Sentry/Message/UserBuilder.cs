using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
    /// <summary>
    /// The user entry of an event.
    /// </summary>
    public class UserBuilder
    {
        private readonly JObject json = new JObject();

        /// <summary>
        /// A second Id call throws, since JObject.Add rejects duplicate keys.
        /// </summary>
        public UserBuilder Id(string value)
        {
            json.Add(new JProperty(SentryConstants.User.Id, value));
            return this;
        }

        public JObject Json()
        {
            return json;
        }
    }
}
