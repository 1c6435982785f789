/*
 * Declares what installation needs: the installer name, download URL, local time, temp path and
 * log search pattern, plus file checks, download, execution for an int result, file listing and
 * line reading.
 */
using System;

namespace Go.Installer.Supervisor.Core.Installation
{
    public interface IInstallerProvider
    {
        string InstallerName { get; }
        DateTime LocalNow { get; }
        string DownloadUrl { get; }
        string GetTemp { get; }
        string LogSearchPattern { get; }
        bool FileExists(string file);
        void Download(string url, string fileName);
        int Execute(string fileName);
        string[] GetFiles(string path, string searchPattern);
        string[] ReadAllLines(string file);
    }
}
