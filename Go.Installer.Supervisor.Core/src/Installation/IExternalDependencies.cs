/*
 * Declares the environment calls an installer needs: a version string, a temporary folder path,
 * the current time, file checks, downloads, running a program for an int result, and listing and
 * reading files.
 */
using System;

namespace Go.Installer.Supervisor.Core.Installation
{
    public interface IExternalDependencies
    {        
        string GetVersion();
        string GetTemp { get; }
        DateTime Now { get; }
        bool FileExists(string file); 
        void Download(string url, string installerFile);
        int Execute(string installerName);
        string[] GetFiles(string temp, string searchPattern);
        string[] ReadAllLines(string file);
    }
}
