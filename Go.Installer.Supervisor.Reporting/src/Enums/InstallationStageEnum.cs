/*
 * Stages a tracking record can report. Each StringValue is the stage name text, and
 * TimeSpanEventsBuilder computes Total and Installation itself.
 */
using Go.Utils.Attributes;

namespace Go.Installer.Supervisor.Reporting.Enums
{
    internal enum InstallationStageEnum
    {
        [StringValue("UNKNOWN")] Unknown,
        [StringValue("TOTAL")] Total,
        [StringValue("INSTALLATION")] Installation,
        [StringValue("DETECTING")] Detecting,
        [StringValue("PLANNING")] Planning,
        [StringValue("APPLYING")] Applying,
        [StringValue("DOWNLOADING_PACKAGE")] DownloadingPackage,
        [StringValue("INSTALLING_PACKAGE")] InstallingPackage
    }
}
