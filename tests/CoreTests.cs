using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Go.Installer.Localization;
using Go.Installer.Supervisor.Core.Installation;
using Go.Installer.Supervisor.Core.Providers;
using Go.Installer.Supervisor.Core.Requirements;
using Go.Installer.Supervisor.Core.Sentry;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Go.Tests
{
    public class CoreTests
    {
        [Fact]
        public void InstallerDownloadsOnceAndReadsOnlyTheLogsOfItsOwnRun()
        {
            var machine = new FakeMachine();
            var installer = new LoggedGoInstaller(new InstallerProvider(machine));
            machine.Files["temp/Go_Light_Installer_20200131134509.log"] = new[] { "earlier run" };
            machine.Files["temp/Go_Light_Installer_20200131134510.log"] = new[] { "this run" };
            machine.Files["temp/Go_Light_Installer_20200131134600.log"] = new[] { "later" };
            machine.Files["temp/Go_Light_Installer.log"] = new[] { "no stamp" };

            installer.DownloadLightInstaller();
            machine.Files[machine.Downloads.Single()] = new string[0];
            installer.DownloadLightInstaller();
            Assert.Equal(0, installer.ExecuteLightInstaller());
            var content = installer.GetLogContent(installer.GetLogFiles());

            Assert.EndsWith("Go_Light_Installer.exe", machine.Downloads.Single());
            Assert.Equal(new[] { "Go_Light_Installer_20200131134510.log", "Go_Light_Installer_20200131134600.log" }, content.Keys.OrderBy(k => k));
            Assert.Equal("this run", content["Go_Light_Installer_20200131134510.log"].Single());
        }

        [Fact]
        public void InstallationResultTellsSuccessCancelAndError()
        {
            foreach (var code in new[] { 0, 3010 })
            {
                Assert.False(new InstallationResult(code).IsError || new InstallationResult(code).IsCancelled);
            }
            foreach (var code in new[] { 1602, 1223 })
            {
                Assert.True(new InstallationResult(code).IsCancelled);
                Assert.False(new InstallationResult(code).IsError);
            }
            Assert.True(new InstallationResult(1603).IsError);
            Assert.Equal("Installation failed (exit code 1603)", new InstallationResult(1603).Description);
        }

        [Fact]
        public void RequirementsValidatorReportsEachFailedRequirement()
        {
            var machine = new FakeMachine();
            IEnumerable<string> Failures()
            {
                var validator = new RequirementsValidator(new IRequirement[]
                {
                    new OperatingSystemRequirement(machine),
                    new ScreenResolutionSystemRequirement(machine),
                    new DiskSpaceSystemRequirement(machine, new DotNetSystemRequirement(machine)),
                    new AppVersionSystemRequirement(machine)
                });
                Assert.Equal(!validator.Result().Any(), validator.IsValid);
                return validator.Result();
            }

            machine.InstalledVersion = "2.1.0.0";
            Assert.Empty(Failures());
            machine.OSVersion = new Version(6, 0, 6002);
            Assert.Equal(new[] { LocalizedMessage.WindowsVersionRequired }, Failures());
            machine.OSVersion = new Version(6, 1);
            machine.Screens = new[] { new ScreenResolution(800, 600), new ScreenResolution(1024, 700) };
            Assert.Equal(new[] { LocalizedMessage.ScreenResolutionRequired(1024, 768) }, Failures());
            machine.Screens = new[] { new ScreenResolution(800, 600), new ScreenResolution(1024, 768) };
            machine.InstalledVersion = "2.10.0.0";
            Assert.Equal(new[] { LocalizedMessage.AppVersionRequired }, Failures());
            machine.InstalledVersion = null;

            machine.FreeBytes = 1000UL << 20;
            Assert.Empty(Failures());
            machine.DotNetRelease = 461808;
            Assert.Equal(new[] { LocalizedMessage.FreeDiskSpaceRequired("2548") }, Failures());
            machine.DotNetRelease = null;
            machine.FreeBytes = 2548UL << 20;
            Assert.Empty(Failures());
            Assert.False(new DotNetSystemRequirement(machine).Validate(out var error));
            Assert.Equal(LocalizedMessage.DotNetFrameworkRequired, error);
        }

        [Fact]
        public void SendErrorListsTheLogsErrorCodesOnceInOrder()
        {
            var provider = new TestSentryProvider(new FakeMachine(), "https://public@sentry.example.com/7");
            var dispatcher = new CapturingDispatcher(provider);
            var log = new List<string> { "Error 0x80070643: Failed to install MSI package.", "error: 0x80070005 denied", "Error 0x80070643: again", "Error 0x8007064A: upper case" };

            new SentryClient(provider, dispatcher).SendError(new Dictionary<string, IList<string>> { { "Go_Light_Installer_1.log", log } });

            var sent = dispatcher.Sent.Take();
            var message = JObject.Parse(sent[2]);
            Assert.Equal("Error: 0x80070005 (ERROR_ACCESS_DENIED), 0x80070643 (ERROR_INSTALL_FAILURE)", (string)message["message"]);
            Assert.Equal(log, message["breadcrumbs"]["values"].Select(b => (string)b["message"]));
            Assert.Equal("error", (string)message["level"]);
            Assert.Equal("https://sentry.example.com/api/7/store/", sent[0]);
            Assert.DoesNotContain("sentry_secret", sent[1]);
        }

        [Fact]
        public void SentryDsnSplitsKeysAndStoreAddress()
        {
            var dsn = new SentryDsn("https://public:secret@sentry.example.com/sub/42");
            Assert.Equal("https://sentry.example.com/sub/api/42/store/", dsn.Uri);
            Assert.Equal("public", dsn.PublicKey);
            Assert.Equal("secret", dsn.SecretKey);
            Assert.Null(new SentryDsn("http://public@localhost/1").SecretKey);
        }

        [Fact]
        public void SentryProviderTellsInstallFromUpdateAndMasksTheUserId()
        {
            var machine = new FakeMachine();
            var install = Factory.NewSentryProvider(machine);
            machine.InstalledApp = WinDependencies.AppName;
            var update = Factory.NewSentryProvider(machine);
            Assert.Equal("0a1b-2c3d-4e5f", install.UserId);
            machine.MacAddress = "0A1B2C";

            Assert.Equal("install", install.InstallationAction);
            Assert.Equal("update", update.InstallationAction);
            Assert.Matches("^[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}$", Factory.NewSentryProvider(machine).UserId);
        }

        [Fact]
        public void ProcessManagerClosesTheProcessesOfAName()
        {
            var sleeper = Path.Combine(Path.GetTempPath(), "gotestsleeper");
            File.Copy("/bin/sleep", sleeper, true);
            var process = Process.Start(sleeper, "60");
            var provider = new TestSentryProvider(new FakeMachine(), "http://public@localhost/1");
            var dispatcher = new CapturingDispatcher(provider);

            new ProcessManager(new SentryClient(provider, dispatcher)).TryKill("gotestsleeper", "no-such-process");

            Assert.True(process.WaitForExit(5000));
            Assert.Empty(dispatcher.Sent);
        }
    }
}
