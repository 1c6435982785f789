/*
 * Collects event tags as a JSON array of two-element name and value pairs, which MessageBuilder
 * merges into the event's tags.
 */
using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
	public class TagsBuilder
	{
		public JArray Tags { get; } = new JArray();

		public TagsBuilder CodeExit(int value)
		{
			return Append(SentryConstants.Tags.CodeExit, value);
		}

		public TagsBuilder UUID(string value)
		{
			return Append(SentryConstants.Tags.UUID, value);
		}

		public TagsBuilder Country(string value)
		{
			return Append(SentryConstants.Tags.Country, value);
		}

		public TagsBuilder TimeZone(string value)
		{
			return Append(SentryConstants.Tags.TimeZone, value);
		}

		public TagsBuilder InstallationAction(string value)
		{
			return Append(SentryConstants.Tags.InstallationAction, value);
		}

		public TagsBuilder InstallationType(string value)
		{
			return Append(SentryConstants.Tags.InstallationType, value);
		}

		public TagsBuilder OSVersion(string value)
		{
			return Append(SentryConstants.Tags.OSVersion, value);
		}

		private TagsBuilder Append(string prop, object value)
		{
			var val = JToken.FromObject(value ?? SentryConstants.Empty);
			// Each tag becomes a pair such as ["name", value]. Repeated names are not merged, so
			// both pairs are kept. A null value is replaced by SentryConstants.Empty.
			var tag = JToken.FromObject(new JToken[] { prop, val });
			Tags.Add(tag);

			return this;
		}
	}
}
