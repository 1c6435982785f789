/*
 * Supplies the values for one Sentry event: an event id, timestamp, version, DSN strings, user and
 * agent text, identity and locale, install action and type, OS version as text, administrator
 * status and free disk space.
 */
namespace Go.Installer.Supervisor.Core.Sentry
{
    public interface ISentryProvider
    {
        string GetEventId();
        long GetTimestamp();
        string Version { get; }
        string[] Dsn { get; }
        string UserId { get; }
        string UserAgent { get; }
        string UUID { get; }
        string Country { get; }
        string TimeZone { get; }
        string InstallationAction { get; }
        string InstallationType { get; }
        string OSVersion { get; }
        bool IsAdministrator { get; }
        ulong GetFreeSpaceDisk();
    }
}
