/*
 * Fluently builds the JSON object for one exception entry, holding a type and a value.
 */
using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
	public class ExceptionBuilder
	{
		private readonly JObject json = new JObject();

		public JObject Json()
		{
			return json;
		}

		public ExceptionBuilder Type(string value)
		{
			return Append(SentryConstants.ExceptionInterface.Type, value);
		}

		public ExceptionBuilder Value(string value)
		{
			return Append(SentryConstants.ExceptionInterface.Value, value);
		}

		private ExceptionBuilder Append(string prop, object value)
		{
			// Null becomes "n/a", and calling the same setter twice throws on the duplicate
			// property.
			json.Add(prop, JToken.FromObject(value ?? "n/a"));
			return this;
		}
	}
}
