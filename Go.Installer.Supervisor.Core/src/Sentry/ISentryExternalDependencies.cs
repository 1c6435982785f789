/*
 * Supplies the raw machine and install facts for Sentry events: timestamp, version, OS version,
 * whether an app is installed, offline mode, MAC address, identity and locale text, free disk
 * space and administrator status.
 */
using System;

namespace Go.Installer.Supervisor.Core.Sentry
{
    public interface ISentryExternalDependencies
    {
        long GetTimestamp();
        string GetVersion();
        Version OSVersion { get; }
        bool IsAppInstalled(string appName);
        bool IsOfflineInstallation();
        string GetMacAddress();
        string UUID { get; }
        string Country { get; }
        string TimeZone { get; }
        ulong GetProgramFilesDriveFreeSpaceBytes();
        bool IsAdministrator { get; }
    }
}
