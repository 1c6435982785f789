using System;
using System.IO;
using System.Linq;
using System.Threading;
using Go.Installer.Supervisor.Core.Sentry;
using Go.Installer.Supervisor.Reporting;
using Go.Installer.Supervisor.Reporting.Constants;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Go.Tests
{
    /// <summary>
    /// The project's own clients against StubServer on port 80, where the settings point them.
    /// </summary>
    public class StubServerTests : IDisposable
    {
        private readonly string kept = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
        private readonly StubServer.StubServer server;

        public StubServerTests()
        {
            server = new StubServer.StubServer(Path.GetTempPath(), kept);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
        }

        private JObject[] Kept(string kind, int count)
        {
            for (var wait = 0; wait < 100 && Directory.GetFiles(kept, "*-" + kind + ".json").Length < count; wait++)
            {
                Thread.Sleep(100);
            }
            return Directory.GetFiles(kept, "*-" + kind + ".json").OrderBy(f => f).Select(f => JObject.Parse(File.ReadAllText(f))).ToArray();
        }

        [Fact]
        public void SentryEventArrivesWithItsTagsAndMessage()
        {
            var provider = new TestSentryProvider(new FakeMachine(), "http://public:secret@localhost/1");
            var dispatcher = new LoggedSentryDispatcher(provider, null);

            new SentryClient(provider, dispatcher).Send("info", "INSTALL: Supervisor started!", 3010);

            var sentEvent = Kept("sentry", 1).Single();
            Assert.Equal("INSTALL: Supervisor started!", (string)sentEvent["message"]);
            Assert.Equal(new[] { "uuid device-uuid", "installation_type online", "installation_action install", "country KR",
                                 "time_zone Korea Standard Time", "os_version 10.0", "code_exit 3010" },
                sentEvent["tags"].Select(t => t[0] + " " + t[1]));
            Assert.Equal("0a1b-2c3d-4e5f", (string)sentEvent["user"]["id"]);
        }

        [Fact]
        public void TimePerformanceMonitorSignsInAndInsertsTheRowsOfABurnLog()
        {
            new TimePerformanceMonitor(new FakeMachine())
                .InstallationType("online")
                .InstallationAction("install")
                .InstallationSuccessful(false)
                .Source(InstallationEventSource.Supervisor)
                .Send(ReportingTests.BurnLog);

            var grant = Kept("token", 1).Single();
            Assert.Equal(3, ((string)grant["assertion"]).Split('.').Length);
            var rows = Kept("insertAll", 1).Single()["rows"].Select(r => r["json"]).ToArray();
            Assert.Equal(7, rows.Length);
            Assert.All(rows, r => Assert.Equal("SUPERVISOR", (string)r["source"]));
            Assert.Equal(new[] { "TOTAL", "25", "Microsoft Windows 10 Pro" },
                new[] { (string)rows[0]["installation_process_stage"], (string)rows[0]["time_span"], (string)rows[0]["os_name"] });
        }
    }
}
