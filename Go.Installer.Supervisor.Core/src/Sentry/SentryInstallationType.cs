/*
 * The two installation type strings: online and offline.
 */
namespace Go.Installer.Supervisor.Core.Sentry
{
    static class SentryInstallationType
    {
        public const string Online = "online";
        public const string Offline = "offline";
    }
}
