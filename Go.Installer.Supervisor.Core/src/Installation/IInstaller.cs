/*
 * Declares the install steps: download a light installer, run it for an int result, then find log
 * files and collect their lines under string keys.
 */
using System.Collections.Generic;

namespace Go.Installer.Supervisor.Core.Installation
{
    public interface IInstaller
    {
        void DownloadLightInstaller();
        int ExecuteLightInstaller();
        string[] GetLogFiles();
        IDictionary<string, IList<string>> GetLogContent(string[] logFiles);
    }
}
