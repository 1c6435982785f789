/*
 * Reads one installer log line lazily. A fixed 38-character prefix holds the timestamp, and the
 * text after it is tested against an ordered list of anchored regexes that mark where a stage
 * starts and finishes; some of these regexes also capture a package name. The timestamp, the stage
 * and state, and the package name are each worked out on first access and then cached in a
 * nullable field. The package name depends on the stage match, because it reuses the first capture
 * group of the regex that matched.
 */
using Go.Installer.Supervisor.Reporting.Enums;
using System;
using System.Globalization;

namespace Go.Installer.Supervisor.Reporting.Models
{
    internal class LogLine
    {
        internal static class Defaults
        {
            internal const string PackageName = "";
            internal static readonly DateTime Timestamp = DateTime.MinValue;
            /// <summary>
            /// "^$" has no capture group, so a line that falls back to this entry always gets the
            /// empty package name.
            /// </summary>
            internal static readonly InstallationStageAndState StageAndState = new InstallationStageAndState("^$", InstallationStageEnum.Unknown, InstallationStageStateEnum.Unknown);
        }

        /// <summary>
        /// Length of the fixed prefix; every indicator regex is anchored with ^ to the first
        /// character after it.
        /// </summary>
        private const int METADATA_LENGTH = 38;
        private string Content { get; }
        private string ContentWithoutMetadata { get { return Content.Substring(METADATA_LENGTH); } }

        // Lazy initialization pattern
        private DateTime? timestamp;
        /// <summary>
        /// The null-coalescing assignment runs GetTimestamp at most once; SetDefaults fills the
        /// field beforehand for short lines, so for them GetTimestamp never runs.
        /// </summary>
        internal DateTime Timestamp => timestamp ?? (timestamp = GetTimestamp()).Value;
        internal InstallationStageEnum InstallationStage => StageAndState.Stage;
        internal InstallationStageStateEnum InstallationStageState => StageAndState.State;
        private string packageName;
        /// <summary>
        /// The cached value is never null after the first read, because GetPackageName returns
        /// either a group value or "".
        /// </summary>
        internal string PackageName => packageName ?? (packageName = GetPackageName());
        private InstallationStageAndState stageAndState;
        private InstallationStageAndState StageAndState => stageAndState ?? (stageAndState = GetStageAndState());

        internal LogLine(string content)
        {
            if (content == null) { 
                throw new ArgumentNullException(nameof(content));
            }

            // A line of 38 characters or fewer has no message text, so every cached field is
            // filled in advance; this keeps Substring(38) and Substring(12, 19) from ever running
            // on it and throwing.
            if (content.Length <= METADATA_LENGTH)
            {
                SetDefaults();
            }

            Content = content;
        }

        private void SetDefaults()
        {
            timestamp = Defaults.Timestamp;
            stageAndState = Defaults.StageAndState;
            packageName = Defaults.PackageName;
        }

        private DateTime GetTimestamp()
        {
            // Characters 12 to 30 of the prefix hold the date and time, for example "2020-01-31
            // 13:45:10", read in the invariant culture.
            var formattedTimestamp = Content.Substring(12, 19);
            // A date that cannot be parsed becomes DateTime.MinValue instead of throwing.
            return DateTime.TryParse(formattedTimestamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime timestamp) ? timestamp : Defaults.Timestamp;
        }

        private string GetPackageName()
        {
            var matches = StageAndState.IndicatorRegex.Match(ContentWithoutMetadata);
            // Only the package patterns have a group 1. For example, "Applying execute package:
            // Foo, ..." gives "Foo", while "Detect begin, ..." has Groups.Count 1 and gives "".
            return matches.Success && matches.Groups.Count > 1 ? matches.Groups[1].Value : Defaults.PackageName;
        }

        private InstallationStageAndState GetStageAndState()
        {
            // Candidates are tried in array order and the first match wins; if none matches, the
            // Unknown default is returned.
            foreach (var stageAndStateCandidate in StagesAndStates)
            {
                if (stageAndStateCandidate.IndicatorRegex.IsMatch(ContentWithoutMetadata))
                {
                    return stageAndStateCandidate;
                }
            }
            return Defaults.StageAndState;
        }

        /// <summary>
        /// Each stage has one Started pattern and one Finished pattern. The package patterns
        /// capture the name up to the first comma, except the verified-payload pattern, whose
        /// greedy group runs up to the last " at ".
        /// </summary>
        private static readonly InstallationStageAndState[] StagesAndStates = new InstallationStageAndState[]
        {
            new InstallationStageAndState("^Detect begin, ", InstallationStageEnum.Detecting, InstallationStageStateEnum.Started),
            new InstallationStageAndState("^Detect complete, ", InstallationStageEnum.Detecting, InstallationStageStateEnum.Finished),

            new InstallationStageAndState("^Plan begin, ", InstallationStageEnum.Planning, InstallationStageStateEnum.Started),
            new InstallationStageAndState("^Plan complete, ", InstallationStageEnum.Planning, InstallationStageStateEnum.Finished),

            new InstallationStageAndState("^Apply begin", InstallationStageEnum.Applying, InstallationStageStateEnum.Started),
            new InstallationStageAndState("^Apply complete, ", InstallationStageEnum.Applying, InstallationStageStateEnum.Finished),

            new InstallationStageAndState(@"^Acquiring package: ([^,]+), ", InstallationStageEnum.DownloadingPackage, InstallationStageStateEnum.Started),
            new InstallationStageAndState(@"^Verified acquired payload: (.+) at ", InstallationStageEnum.DownloadingPackage, InstallationStageStateEnum.Finished),

            new InstallationStageAndState(@"^Applying execute package: ([^,]+), ", InstallationStageEnum.InstallingPackage, InstallationStageStateEnum.Started),
            new InstallationStageAndState(@"^Applied execute package: ([^,]+), ", InstallationStageEnum.InstallingPackage, InstallationStageStateEnum.Finished),
        };
    }
}
