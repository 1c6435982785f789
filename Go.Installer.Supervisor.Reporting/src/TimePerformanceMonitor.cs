/*
 * Turns an installer log into time-span events and inserts them into BigQuery; when no log is
 * given, it sends a single Total event with zero duration instead. Callers set installation
 * metadata through chained setters and then call Send or SendAsync. The setters must come first,
 * because each send reads the fields at the moment it builds events. Events pass from
 * TimeSpanEventsBuilder to InsertAllBodyBuilder, which makes the JSON, and then to a
 * BigQueryClient created anew for each send.
 */
using Go.Installer.Supervisor.Reporting.BigQuery;
using Go.Installer.Supervisor.Reporting.Builders;
using Go.Installer.Supervisor.Reporting.Enums;
using Go.Installer.Supervisor.Reporting.Models;
using Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Go.Installer.Supervisor.Reporting
{
    /// <summary>
    /// Sends time span performance samples in background based on the installation log.
    /// If Send fails, no exceptions will be thrown because is intended to be used as a fire-and-forget.
    /// </summary>
    public class TimePerformanceMonitor
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TimePerformanceMonitor).Name);

        /// <summary>
        /// Supplies the device UUID, app version, OS name and version, and country for every event.
        /// </summary>
        private readonly IPerformanceProvider provider;

        public TimePerformanceMonitor(IPerformanceProvider provider)
        {
            this.provider = provider;
        }

        private string installationType;
        private string installationAction;
        /// <summary>
        /// Defaults to false, so if InstallationSuccessful is never called, every event reports
        /// "Failure".
        /// </summary>
        private bool installationSuccessful;
        private string source;

        private string resultDescription;

        public TimePerformanceMonitor InstallationAction(string value)
        {
            installationAction = value;
            return this;
        }

        public TimePerformanceMonitor InstallationResultDescription(string value)
        {
            resultDescription = value;
            return this;
        }

        public TimePerformanceMonitor InstallationSuccessful(bool value)
        {
            installationSuccessful = value;
            return this;
        }

        public TimePerformanceMonitor Source(string value)
        {
            source = value;
            return this;
        }

        public TimePerformanceMonitor InstallationType(string value)
        {
            installationType = value;
            return this;
        }

        public void SendAsync(IList<string> logLines)
        {
            // Starts a new foreground thread for each call (IsBackground is not set), and that
            // thread can keep the process alive until the send ends; the list is captured by
            // reference, so the caller should not change it before then.
            new Thread(() => Send(logLines)).Start();
        }

        public void SendAsync()
        {
            new Thread(() => Send()).Start();
        }

        /// <summary>
        /// Parses the log lines and sends the events to BigQuery. 
        /// Any error is logged and not rethrown.
        /// </summary>

        public void Send(IList<string> logLines)
        {
            // A null or empty log sends nothing at all, not even the Total event that Send()
            // produces.
            if (logLines == null || logLines.Count <= 0) return;
            try
            {
                var events = BuildEvents(logLines);
                var payload = BuildBody(events);
                SendToBigQuery(payload);
            }
            catch (Exception ex)
            {
                // Every exception, whether from parsing, building or inserting, is logged here and
                // goes no further.
                Log.Error(ex.Message, ex);
            }
        }

        public void Send()
        {
            try
            {
                // Without a log, one Total stage with zero duration is the only input given to the
                // builder.
                var installationStage = new InstallationStage(InstallationStageEnum.Total, TimeSpan.Zero);
                var builder = GetTimeSpanEventsBuilder();

                var events = builder.Build(new[] { installationStage });
                var payload = BuildBody(events);
                SendToBigQuery(payload);

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        private static void SendToBigQuery(string payloadJson)
        {
            // Builds a new client for each send, with credentials from the factory.
            var client = new BigQueryClient(BigQueryProjectServiceAccountProviderFactory.GetInstance());
            const string dataset = "installer";
            const string table = "time_span_event";
            client.InsertAll(dataset, table, payloadJson);
        }

        private string BuildBody(IEnumerable<TimeSpanEventDTO> events)
        {
            var bodyBuilder = new InsertAllBodyBuilder();
            // Asks BigQuery to skip invalid rows and ignore unknown fields, so a single bad row
            // does not make it reject the whole insert.
            return bodyBuilder.SkipInvalidRows(true).IgnoreUnknownValues(true).AddRows(events).Build();
        }

        private IEnumerable<TimeSpanEventDTO> BuildEvents(IList<string> logLines)
        {
            return GetTimeSpanEventsBuilder().LogLines(logLines).Build();
        }

        private TimeSpanEventsBuilder GetTimeSpanEventsBuilder()
        {
            // The cast is needed because the chained setters return a less specific type. Setters
            // that were never called pass null, and OSVersion?. also gives null when the provider
            // has no version.
            return (TimeSpanEventsBuilder)new TimeSpanEventsBuilder()
                .DeviceUUID(provider.UUID)
                .AppVersion(provider.GetVersion())
                .OSName(provider.GetOSName())
                .OSVersion(provider.OSVersion?.ToString())
                .Country(provider.Country)
                .InstallationType(installationType)
                .InstallationAction(installationAction)
                .InstallationResultDescription(resultDescription)
                .InstallationResult(installationSuccessful ? "Success" : "Failure")
                .Source(source);
        }

    }
}
