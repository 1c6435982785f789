/*
 * Fluently builds one breadcrumb JSON object with timestamp, category and message properties,
 * which MessageBuilder collects into the event's breadcrumb list.
 */
using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
    public class BreadcrumbBuilder
    {
        private readonly JObject json = new JObject();

        public BreadcrumbBuilder Timestamp(long value)
        {
            json.Add(new JProperty(SentryConstants.Breadcrumbs.Timestamp, value));
            return this;
        }

        public BreadcrumbBuilder Category(string value)
        {
            json.Add(new JProperty(SentryConstants.Breadcrumbs.Category, value));
            return this;
        }

        public BreadcrumbBuilder Message(string message)
        {
            json.Add(new JProperty(SentryConstants.Breadcrumbs.Message, message));
            return this;
        }

        /// <summary>
        /// Returns the live object, not a copy. Each setter may be called only once, since
        /// JObject.Add throws when a property name repeats.
        /// </summary>
        public JObject Json()
        {
            return json;
        }
    }
}
