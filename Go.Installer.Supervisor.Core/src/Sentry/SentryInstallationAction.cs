/*
 * The two installation action strings: install and update.
 */
namespace Go.Installer.Supervisor.Core.Sentry
{
    static class SentryInstallationAction
    {
        public const string Install = "install";
        public const string Update = "update";
    }
}
