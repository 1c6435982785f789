/*
 * Supplies the machine facts that requirement checks read: OS version, screen resolutions, a
 * nullable .NET release number, free space on the Program Files drive, and the executing and
 * installed app versions.
 */
using System;

namespace Go.Installer.Supervisor.Core.Requirements
{
    public interface ISystemRequirementsProvider
    {
        Version OSVersion { get; }
        ScreenResolution[] GetScreenResolutions();
        int? GetDotNet45orLaterRegistryRelease();
        ulong GetProgramFilesDriveFreeSpaceBytes();
        string GetExecutingAppVersion();
        string GetInstalledAppVersion();
    }
}
