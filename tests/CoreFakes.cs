using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Go.Installer.Supervisor.Core.Installation;
using Go.Installer.Supervisor.Core.Requirements;
using Go.Installer.Supervisor.Core.Sentry;
using Go.Installer.Supervisor.Reporting;

namespace Go.Tests
{
    /// <summary>
    /// Machine facts that a test sets, and the files it pretends to hold.
    /// </summary>
    internal class FakeMachine : IExternalDependencies, ISentryExternalDependencies, ISystemRequirementsProvider, IPerformanceProvider
    {
        public Dictionary<string, string[]> Files = new Dictionary<string, string[]>();
        public List<string> Downloads = new List<string>();
        public string MacAddress = "0A1B2C3D4E5F";
        public string InstalledApp;
        public string InstalledVersion;
        public int? DotNetRelease = 528040;
        public ulong FreeBytes = 10UL << 30;
        public ScreenResolution[] Screens = { new ScreenResolution(1920, 1080) };

        public Version OSVersion { get; set; } = new Version(10, 0);
        public DateTime Now { get; set; } = new DateTime(2020, 1, 31, 13, 45, 10, 700);
        public string GetTemp => "temp";
        public string UUID => "device-uuid";
        public string Country => "KR";
        public string TimeZone => "Korea Standard Time";
        public bool IsAdministrator => true;

        public long GetTimestamp() => 1580446000;
        public string GetVersion() => "2.1.0.0";
        public string GetExecutingAppVersion() => GetVersion();
        public string GetInstalledAppVersion() => InstalledVersion;
        public bool IsAppInstalled(string appName) => appName == InstalledApp;
        public bool IsOfflineInstallation() => false;
        public string GetMacAddress() => MacAddress;
        public string GetOSName() => "Microsoft Windows 10 Pro";
        public ScreenResolution[] GetScreenResolutions() => Screens;
        public int? GetDotNet45orLaterRegistryRelease() => DotNetRelease;
        public ulong GetProgramFilesDriveFreeSpaceBytes() => FreeBytes;
        public bool FileExists(string file) => Files.ContainsKey(file);
        public void Download(string url, string installerFile) => Downloads.Add(installerFile);
        public int Execute(string installerName) => 0;
        public string[] GetFiles(string temp, string searchPattern) => Files.Keys.Where(f => f.StartsWith(temp)).ToArray();
        public string[] ReadAllLines(string file) => Files[file];
    }

    internal class TestSentryProvider : SentryProvider
    {
        private readonly string[] dsn;

        public TestSentryProvider(ISentryExternalDependencies dependencies, params string[] dsn) : base(dependencies)
        {
            this.dsn = dsn;
        }

        public override string[] Dsn => dsn;
        public override string[] ApplicationNames => new[] { "Go Ralvavio" };
    }

    /// <summary>
    /// Keeps what would go to Sentry.
    /// </summary>
    internal class CapturingDispatcher : SentryDispatcher
    {
        public readonly BlockingCollection<string[]> Sent = new BlockingCollection<string[]>();

        public CapturingDispatcher(ISentryProvider provider) : base(provider, null)
        {
        }

        protected override string Send(string address, string userAgent, string auth, string message)
        {
            Sent.Add(new[] { address, auth, message });
            return "";
        }
    }
}
