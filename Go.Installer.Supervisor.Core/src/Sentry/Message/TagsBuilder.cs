using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
	/// <summary>
	/// Tags are kept as [key, value] pairs. Null values become "None".
	/// </summary>
	public class TagsBuilder
	{
		public JArray Tags { get; } = new JArray();

		public TagsBuilder CodeExit(int value)
		{
			return Append("code_exit", value);
		}

		public TagsBuilder UUID(string value)
		{
			return Append("uuid", value);
		}

		public TagsBuilder Country(string value)
		{
			return Append("country", value);
		}

		public TagsBuilder TimeZone(string value)
		{
			return Append("time_zone", value);
		}

		public TagsBuilder InstallationAction(string value)
		{
			return Append("installation_action", value);
		}

		public TagsBuilder InstallationType(string value)
		{
			return Append("installation_type", value);
		}

		public TagsBuilder OSVersion(string value)
		{
			return Append("os_version", value);
		}

		private TagsBuilder Append(string prop, object value)
		{
			var val = JToken.FromObject(value ?? "None");
			// Each tag becomes a two-item array, e.g. ["code_exit", 1602].
			var tag = JToken.FromObject(new JToken[] { prop, val });
			Tags.Add(tag);

			return this;
		}
	}
}
