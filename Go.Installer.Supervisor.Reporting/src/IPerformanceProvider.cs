/*
 * Supplies device id, country, app version and operating system details for reports.
 */
using System;

namespace Go.Installer.Supervisor.Reporting
{
    public interface IPerformanceProvider
    {
        string UUID { get; }
        string Country { get; }
        string GetVersion();
        Version OSVersion { get; }
        string GetOSName();
    }
}
