/*
 * Pairs an installation stage with its measured duration and an optional package name, and looks
 * up a nesting depth in a fixed table: Total is 1, Installation is 2, Detecting, Planning and
 * Applying are 3, and per-package download and install are 4.
 */
using Go.Installer.Supervisor.Reporting.Enums;
using System;
using System.Collections.Generic;

namespace Go.Installer.Supervisor.Reporting.Models
{
    internal class InstallationStage
    {
        private static Dictionary<InstallationStageEnum, int> DepthByInstallationStage { get; }
        static InstallationStage()
        {
            DepthByInstallationStage = new Dictionary<InstallationStageEnum, int>
            {
                { InstallationStageEnum.Unknown, -1 },
                { InstallationStageEnum.Total, 1 },
                { InstallationStageEnum.Installation, 2 },
                { InstallationStageEnum.Detecting, 3 },
                { InstallationStageEnum.Planning, 3 },
                { InstallationStageEnum.Applying, 3 }, 
                { InstallationStageEnum.DownloadingPackage, 4 },
                { InstallationStageEnum.InstallingPackage, 4 },
            };
        }

        internal InstallationStageEnum Stage { get; }
        internal int Depth 
        {
            get 
            {
                // A stage with no entry in the table gets 0 here, not the -1 that the table gives
                // Unknown.
                return DepthByInstallationStage.TryGetValue(Stage, out var value) ? value : default(int);
            }
        }
        internal TimeSpan Duration { get; }
        internal string PackageName { get; }

        /// <summary>
        /// packageName defaults to "", so stages that belong to no package carry an empty string
        /// rather than null.
        /// </summary>
        internal InstallationStage(InstallationStageEnum stage, TimeSpan duration, string packageName = "")
        {
            Stage = stage;
            Duration = duration;
            PackageName = packageName;
        }
    }
}
