using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Go.Installer.Supervisor.Core.Installation
{
    public class LoggedGoInstaller : GoInstaller
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LoggedGoInstaller));

        public LoggedGoInstaller(IInstallerProvider provider)
            : base(provider)
        {
        }

        public override void DownloadLightInstaller()
        {
            Log.Info(string.Concat("Downloading.: ", Provider.DownloadUrl, " to ", Provider.InstallerName));
            base.DownloadLightInstaller();
            Log.Info(string.Concat("Ready.......: ", Provider.InstallerName));
        }

        public override int ExecuteLightInstaller()
        {
            Log.Info(string.Concat("Executing...: ", Provider.InstallerName));
            var exitCode = base.ExecuteLightInstaller();
            Log.Info(string.Concat("Exit code...: ", exitCode));
            return exitCode;
        }

        public override string[] GetLogFiles()
        {
            var files = base.GetLogFiles();
            Log.Info(string.Concat("Log files...: ", string.Join(", ", files)));
            return files;
        }

        public override IDictionary<string, IList<string>> GetLogContent(string[] logFiles)
        {
            var content = base.GetLogContent(logFiles);
            Log.Info(string.Concat("Log lines...: ", string.Join(", ", content.Select(c => c.Key + " " + c.Value.Count))));
            return content;
        }
    }
}
