/*
 * Turns installer log lines into per-stage duration records for BigQuery. Build parses the lines
 * into LogLine entries and derives three kinds of stage: Total, spanning the first to the last
 * line; one per stage and package pair that has exactly one start and one finish; and
 * Installation, the sum of Detecting, Planning and Applying when any of them is present. Each
 * stage becomes one TimeSpanEventDTO that repeats the builder's shared fields, with most text
 * upper-cased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Go.Installer.Supervisor.Reporting.Enums;
using Go.Installer.Supervisor.Reporting.Models;
using Go.Utils;
using Go.Utils.Extensions;

namespace Go.Installer.Supervisor.Reporting.Builders
{
    /// <summary>
    /// Builds a TimeSpanEventDTO that will be inserted into BigQuery.
    /// This is pretty specific to the installer and it's log format, as well as the supervisor
    /// </summary>
    internal class TimeSpanEventsBuilder : InstallationTrackingDataBuilder<TimeSpanEventDTO>
    {
        public override IEnumerable<TimeSpanEventDTO> Build()
        {
            // No lines yields no records, not a zero-length Total stage.
            if (logLines == null || logLines.Count() == 0)
                return new List<TimeSpanEventDTO>();

            var stages = new List<InstallationStage>();

            stages.Add(GetTotalStage(logLines));

            var completeInstallationStages = GetCompleteInstallationStages(logLines);
            stages.AddRange(completeInstallationStages);

            InstallationStage installationStage;
            if (TryCreateInstallationStage(completeInstallationStages, out installationStage))
                stages.Add(installationStage);

            return Build(stages);
        }

        /// <summary>
        /// Can also be called directly with stages built elsewhere. OSName and DeviceUUID are
        /// copied as they are, other text is upper-cased, and durations are cut to whole seconds,
        /// so 90.9 s becomes 90. The result is a deferred Select, so each enumeration creates new
        /// DTOs.
        /// </summary>
        public IEnumerable<TimeSpanEventDTO> Build(IEnumerable<InstallationStage> stages)
        {
            if (stages == null || stages.Count() == 0)
                return new List<TimeSpanEventDTO>();

            return stages.Select(s => new TimeSpanEventDTO
            {
                DeviceUUID = deviceUUID,
                CreatedAt = ToUpperOrNull(createdAt),
                AppVersion = ToUpperOrNull(appVersion),
                OSName = osName,
                OSVersion = ToUpperOrNull(osVersion),
                Country = ToUpperOrNull(country),
                InstallationType = ToUpperOrNull(installationType),
                InstallationAction = ToUpperOrNull(installationAction),
                InstallationResult = ToUpperOrNull(installationResult),
                InstallationResultDescription = ToUpperOrNull(resultDescription),
                InstallationProcessStage = ToUpperOrNull(s.Stage.GetStringValue()),
                InstallationProcessStageDepth = s.Depth,
                PackageFileName = ToUpperOrNull(s.PackageName),
                TimeSpan = (int)s.Duration.TotalSeconds,
                Source = ToUpperOrNull(source)
            });
        }

        internal IEnumerable<InstallationStage> GetCompleteInstallationStages(IEnumerable<string> logLines)
        {
            // Lines with an Unknown stage are dropped. A pair with two starts, or a start but no
            // finish, is skipped entirely, because both counts must be exactly one. A start at
            // 10:00:00 and a finish at 10:00:30 give 30 s.
            return logLines
                .Select(l => new LogLine(l))
                .Where(l => l.InstallationStage != InstallationStageEnum.Unknown)
                .GroupBy(l => new { l.InstallationStage, l.PackageName })
                .Where(g => g.Count(l => l.InstallationStageState == InstallationStageStateEnum.Started) == 1 &&
                            g.Count(l => l.InstallationStageState == InstallationStageStateEnum.Finished) == 1)
                .Select(g => new InstallationStage(g.Key.InstallationStage,
                             g.Single(e => e.InstallationStageState == InstallationStageStateEnum.Finished).Timestamp -
                             g.Single(e => e.InstallationStageState == InstallationStageStateEnum.Started).Timestamp,
                             g.Key.PackageName)).ToList();
        }

        private static InstallationStage GetTotalStage(IEnumerable<string> logLines)
        {
            // Takes the first and last lines in log order, so an out-of-order log gives a negative
            // Total.
            var firstLogLine = logLines.Select(l => new LogLine(l)).First();
            var lastLogLine = logLines.Select(l => new LogLine(l)).Last();

            return new InstallationStage(InstallationStageEnum.Total, lastLogLine.Timestamp - firstLogLine.Timestamp, "");
        }

        private static bool TryCreateInstallationStage(IEnumerable<InstallationStage> completeInstallationStages, out InstallationStage installationStage)
        {
            var installationStages = new[]
            {
                InstallationStageEnum.Detecting, InstallationStageEnum.Planning, InstallationStageEnum.Applying
            };

            // When none of the three stages is complete, no Installation record is produced
            // instead of a zero-length one.
            if (!completeInstallationStages.Any(s => installationStages.Contains(s.Stage)))
            {
                installationStage = null;
                return false;
            }

            // Detecting 5 s, Planning 2 s and Applying 40 s give 47 s; durations of the same stage
            // for several packages are all added.
            var sum = completeInstallationStages
                .Where(s => installationStages.Contains(s.Stage))
                .Select(s => s.Duration)
                .Aggregate(TimeSpan.Zero, (prev, curr) => prev + curr);

            installationStage = new InstallationStage(InstallationStageEnum.Installation, sum, "");
            return true;
        }

        internal static string ToUpperOrNull(string value)
        {
            // ToUpper uses the current culture's casing rules.
            return value == null ? null : value.ToUpper();
        }
    }
}
