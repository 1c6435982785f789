/*
 * Field names for Sentry event payloads: top-level keys, plus nested groups for breadcrumbs,
 * exception, tags and user. Each group has a Prop constant with the object's own key and further
 * constants for the fields inside that object.
 */
namespace Go.Installer.Supervisor.Core.Sentry
{
    static class SentryConstants
    {
        /// <summary>
        /// Despite its name, this holds the text None, not an empty string.
        /// </summary>
        internal const string Empty = "None";
        internal const string EventId = "event_id";
        internal const string Timestamp = "timestamp";
        internal const string Level = "level";
        internal const string UUID = "uuid";
        internal const string Logger = "logger";
        internal const string Release = "release";
        internal const string Message = "message";
        internal const string Extra = "extra";
        internal const string Culprit = "culprit";

        /// <summary>
        /// Keys for the breadcrumbs object: its values array holds entries, each with a timestamp,
        /// category and message.
        /// </summary>
        internal static class Breadcrumbs
        {
            internal const string Prop = "breadcrumbs";
            internal const string Values = "values";
            internal const string Timestamp = "timestamp";
            internal const string Category = "category";
            internal const string Message = "message";
        }

        /// <summary>
        /// Keys for the exception object: each entry gives an exception type and its value text.
        /// </summary>
        internal static class ExceptionInterface
        {
            internal const string Prop = "exception";
            internal const string Type = "type";
            internal const string Value = "value";
        }

        /// <summary>
        /// Tag names for events; UUID has the same text as the top-level UUID key.
        /// </summary>
        internal static class Tags
        {
            internal const string Prop = "tags";
            internal const string CodeExit = "code_exit";            
            internal const string UUID = "uuid"; 
            internal const string Country = "country";
            internal const string TimeZone = "time_zone";
            internal const string InstallationAction = "installation_action";
            internal const string InstallationType = "installation_type";
            internal const string OSVersion = "os_version";
        }

        /// <summary>
        /// Key for the user object and its id field.
        /// </summary>
        internal static class User
        {
            internal const string Prop = "user";
            internal const string Id = "id";
        }
    }
}
