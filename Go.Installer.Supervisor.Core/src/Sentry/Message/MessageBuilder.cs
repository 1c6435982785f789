/*
 * Assembles a complete Sentry event as a JSON string. Scalar fields go into the root object as
 * soon as they are set. Tags, breadcrumbs, exceptions and extras are collected first and written
 * only when Build runs, so the builder is filled and then built once.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Go.Installer.Supervisor.Core.Sentry.Message
{
	public class MessageBuilder
	{
		private readonly JObject json = new JObject();
		private readonly JArray tags = new JArray();
		private readonly JArray breadcrumbs = new JArray();
		private readonly JArray exceptions = new JArray();
		private readonly IDictionary<string, object> extras = new Dictionary<string, object>();

		/// <summary>
		/// Build can run only once per builder, because a second call adds the same property names
		/// again and JObject.Add throws.
		/// </summary>
		public string Build()
		{
			if (tags.Count > 0)
			{
				Append(SentryConstants.Tags.Prop, tags);
			}
			if (breadcrumbs.Count > 0)
			{
				// Breadcrumbs are wrapped in an object under a values array, whereas tags are
				// written as the bare array.
				JObject breadcrumbsSection = new JObject(new JProperty(SentryConstants.Breadcrumbs.Values, breadcrumbs));
				Append(SentryConstants.Breadcrumbs.Prop, breadcrumbsSection);
			}

			// The exception list and the extras are always written, even when empty.
			Append(SentryConstants.ExceptionInterface.Prop, exceptions);
			Append(SentryConstants.Extra, extras);

			return json.ToString();
		}

		public MessageBuilder EventId(string value)
		{
			return Append(SentryConstants.EventId, value);
		}

		public MessageBuilder Timestamp(long value)
		{
			return Append(SentryConstants.Timestamp, value);
		}

		public MessageBuilder Level(string value)
		{
			return Append(SentryConstants.Level, value);
		}

		public MessageBuilder AddUser(UserBuilder value)
		{
			return Append(SentryConstants.User.Prop, value.Json());
		}

		public MessageBuilder Logger(string value)
		{
			return Append(SentryConstants.Logger, value);
		}

		public MessageBuilder Release(string value)
		{
			return Append(SentryConstants.Release, value);
		}

		public MessageBuilder Culprit(string value)
		{
			return Append(SentryConstants.Culprit, value);
		}

		public MessageBuilder Message(string value)
		{
			return Append(SentryConstants.Message, value);
		}

		public MessageBuilder AddException(ExceptionBuilder value)
		{
			exceptions.Add(value.Json());
			return this;
		}

		public MessageBuilder AddTags(TagsBuilder value)
		{
			// Merge concatenates arrays by default, so tags from several AddTags calls accumulate.
			tags.Merge(value.Tags);
			return this;
		}

		public MessageBuilder AddBreadcrumb(BreadcrumbBuilder value)
		{
			breadcrumbs.Add(value.Json());
			return this;
		}

		internal MessageBuilder AddExtra(string key, object content)
		{
			// A repeated key overwrites the earlier extra.
			this.extras[key] = content;
			return this;
		}

		private MessageBuilder Append(string prop, object value)
		{
			// Null becomes "n/a", and each scalar setter may be called only once.
			json.Add(prop, JToken.FromObject(value ?? "n/a"));
			return this;
		}
	}
}
