using System;
using System.Configuration;
using System.IO;
using Go.Installer.Supervisor.Core.Installation;

namespace Go.Installer.Supervisor.Core.Providers
{
    /// <summary>
    /// The light installer lies beside the supervisor and is downloaded from the LightInstallerUrl
    /// setting; Burn writes its logs into the temporary folder.
    /// </summary>
    public class InstallerProvider : IInstallerProvider
    {
        internal static readonly string InstallerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Go_Light_Installer.exe");

        private readonly IExternalDependencies dependencies;

        public InstallerProvider(IExternalDependencies dependencies)
        {
            this.dependencies = dependencies;
        }

        public string InstallerName => InstallerPath;
        public DateTime LocalNow => dependencies.Now;
        public string DownloadUrl => ConfigurationManager.AppSettings["LightInstallerUrl"];
        public string GetTemp => dependencies.GetTemp;
        public string LogSearchPattern => "Go_Light_Installer_*.log";

        public bool FileExists(string file)
        {
            return dependencies.FileExists(file);
        }

        public void Download(string url, string fileName)
        {
            dependencies.Download(url, fileName);
        }

        public int Execute(string fileName)
        {
            return dependencies.Execute(fileName);
        }

        public string[] GetFiles(string path, string searchPattern)
        {
            return dependencies.GetFiles(path, searchPattern);
        }

        public string[] ReadAllLines(string file)
        {
            return dependencies.ReadAllLines(file);
        }
    }
}
