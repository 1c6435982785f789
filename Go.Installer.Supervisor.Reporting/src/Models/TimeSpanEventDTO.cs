/*
 * Row shape for one time-span event, written by Json.NET under snake_case column names.
 * TimePerformanceMonitor gets these rows from TimeSpanEventsBuilder and sends them to the
 * installer.time_span_event table.
 */
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Models
{
    public class TimeSpanEventDTO
    {
        [JsonProperty("device_uuid")]
        public string DeviceUUID { get; set; }

        /// <summary>
        /// This is a string, so the builder that fills it decides how the time is formatted.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty("app_version")]
        public string AppVersion { get; set; }

        [JsonProperty("os_name")]
        public string OSName { get; set; }

        [JsonProperty("os_version")]
        public string OSVersion { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("installation_type")]
        public string InstallationType { get; set; }

        [JsonProperty("installation_action")]
        public string InstallationAction { get; set; }

        [JsonProperty("installation_result")]
        public string InstallationResult { get; set; }

        [JsonProperty("installation_result_description")]
        public string InstallationResultDescription { get; set; }

        /// <summary>
        /// Stage and depth travel together, so nested stages, such as one package inside Applying,
        /// can be told apart.
        /// </summary>
        [JsonProperty("installation_process_stage")]
        public string InstallationProcessStage { get; set; }

        [JsonProperty("installation_process_stage_depth")]
        public int InstallationProcessStageDepth { get; set; }

        [JsonProperty("package_file_name")]
        public string PackageFileName { get; set; }

        /// <summary>
        /// A whole number whose unit is set by the builder that fills it; Send() without a log
        /// supplies a zero duration.
        /// </summary>
        [JsonProperty("time_span")]
        public int TimeSpan { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }
    }
}
