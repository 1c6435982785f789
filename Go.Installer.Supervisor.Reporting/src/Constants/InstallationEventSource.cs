/*
 * Names of the two event sources, the supervisor and the installer.
 */
namespace Go.Installer.Supervisor.Reporting.Constants
{
    public static class InstallationEventSource
    {
        public const string Supervisor = "Supervisor";
        public const string Installer = "Installer";
    }
}
