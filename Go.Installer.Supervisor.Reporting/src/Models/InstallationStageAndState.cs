using Go.Installer.Supervisor.Reporting.Enums;
using System.Text.RegularExpressions;

namespace Go.Installer.Supervisor.Reporting.Models
{
    /// <summary>
    /// Class to map the indicator that identifies the metadata of when a stage begins and ends as described in the MSIExec's log file.
    /// </summary>
    internal class InstallationStageAndState
    {
        /// <summary>
        /// Group 1 of this pattern, when present, is read as the package name.
        /// </summary>
        internal Regex IndicatorRegex { get; }
        internal InstallationStageEnum Stage { get; }
        internal InstallationStageStateEnum State { get; }

        internal InstallationStageAndState(string indicatorPattern, InstallationStageEnum stage, InstallationStageStateEnum state)
        {
            // Matching ignores case, so "detect begin, " also matches.
            IndicatorRegex = new Regex(indicatorPattern, RegexOptions.IgnoreCase);
            Stage = stage;
            State = state;
        }
    }
}
