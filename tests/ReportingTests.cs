using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Go.Installer.Supervisor.Reporting.BigQuery;
using Go.Installer.Supervisor.Reporting.Builders;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Go.Tests
{
    public class ReportingTests
    {
        internal static readonly string[] BurnLog = File.ReadAllLines(Path.Combine("Data", "Go_Light_Installer_20200131134510.log"));

        [Fact]
        public void TimeSpanEventsBuilderReadsTheStagesOfABurnLog()
        {
            var rows = new TimeSpanEventsBuilder().InstallationResult("Failure").LogLines(BurnLog).Build().ToList();

            Assert.Equal(
                new[] { "TOTAL 1 25 ", "DETECTING 3 2 ", "PLANNING 3 1 ", "APPLYING 3 16 ", "DOWNLOADING_PACKAGE 4 3 GORALVAVIO",
                        "INSTALLING_PACKAGE 4 10 GORALVAVIO", "INSTALLATION 2 19 " },
                rows.Select(r => $"{r.InstallationProcessStage} {r.InstallationProcessStageDepth} {r.TimeSpan} {r.PackageFileName}"));
            Assert.All(rows, r => Assert.Equal("FAILURE", r.InstallationResult));
            Assert.Empty(new TimeSpanEventsBuilder().LogLines(new string[0]).Build());
        }

        [Fact]
        public void CreatedAtIsAnIso8601UtcTimeWhateverTheCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                var createdAt = new TimeSpanEventsBuilder().LogLines(BurnLog).Build().First().CreatedAt;

                var time = DateTime.ParseExact(createdAt, "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
                Assert.InRange(time, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InsertAllBodyHoldsTheOptionsAndOneJsonRowPerEvent()
        {
            var events = new TimeSpanEventsBuilder().DeviceUUID("uuid-1").LogLines(BurnLog.Take(3)).Build();

            var body = JObject.Parse(new InsertAllBodyBuilder().SkipInvalidRows(true).IgnoreUnknownValues(false).AddRows(events).Build());

            Assert.True((bool)body["skipInvalidRows"]);
            Assert.False((bool)body["ignoreUnknownValues"]);
            Assert.Equal(new[] { "TOTAL", "DETECTING", "INSTALLATION" }, body["rows"].Select(r => (string)r["json"]["installation_process_stage"]));
            Assert.Equal("uuid-1", (string)body["rows"][0]["json"]["device_uuid"]);
            Assert.Null(JObject.Parse(new InsertAllBodyBuilder().Build())["rows"]);
        }
    }
}
