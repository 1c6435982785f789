/*
 * The three event level strings: error, info and warning.
 */
namespace Go.Installer.Supervisor.Core.Sentry
{
    static class SentryLevel
    {
        public const string Error = "error";
        public const string Info = "info";
        public const string Warning = "warning";
    }
}
