/*
 * Downloads an installer through the provider unless a file with that name already exists, runs
 * it, then gathers log files from the provider's temp directory whose parsed timestamps are no
 * earlier than the run's start. Each log's lines are returned keyed by file name. All file, clock
 * and process access goes through IInstallerProvider. ExecuteLightInstaller sets the cutoff; if
 * GetLogFiles runs first, the cutoff becomes the provider's current time on first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Go.Installer.Supervisor.Core.Parsers;

namespace Go.Installer.Supervisor.Core.Installation
{
    public class GoInstaller : IInstaller
    {
        /// <summary>
        /// Null until assigned or first read; holds the cutoff used to filter logs.
        /// </summary>
        private DateTime? lastExecution;

        public GoInstaller(IInstallerProvider provider)
        {
            Provider = provider;
        }

        protected DateTime LastExecutionTime
        {
            get
            {
                return lastExecution ?? (lastExecution = TrimDateTimeMilliseconds(Provider.LocalNow)).Value;
            }
            set
            {
                // Whole-second precision: a run at 10:00:05.400 is stored as 10:00:05, so a log
                // parsed as 10:00:05 still passes the >= filter.
                lastExecution = TrimDateTimeMilliseconds(value);
            }
        }

        protected IInstallerProvider Provider { get; set; }

        public virtual void DownloadLightInstaller()
        {
            var name = Provider.InstallerName;

            // An existing file is reused as is, with no new download.
            if (Provider.FileExists(name))
            {
                return;
            }

            var url = Provider.DownloadUrl;
            Provider.Download(url, name);
        }

        public virtual int ExecuteLightInstaller()
        {
            LastExecutionTime = Provider.LocalNow;

            return Provider.Execute(Provider.InstallerName);
        }

        public virtual string[] GetLogFiles()
        {
            var directory = Provider.GetTemp;
            var pattern = Provider.LogSearchPattern;
            var files = Provider.GetFiles(directory, pattern);

            if (files.Length == 0)
            {
                return files;
            }

            return FilterCurrentExecutionLogFiles(files);
        }

        public virtual IDictionary<string, IList<string>> GetLogContent(string[] logFiles)
        {
            var fileDic = new Dictionary<string, IList<string>>();

            foreach (var file in logFiles)
            {
                // Add throws if two paths share the same file name.
                fileDic.Add(Path.GetFileName(file), new List<string>(Provider.ReadAllLines(file)));
            }

            return fileDic;
        }

        private string[] FilterCurrentExecutionLogFiles(string[] files)
        {
            return files.Select(f => new LogFileName(f))
                .Where(f => f.GetDateTime() >= LastExecutionTime)
                .Select(f => f.FileName)
                .ToArray();
        }

        private static DateTime TrimDateTimeMilliseconds(DateTime dt)
        {
            // The result drops sub-second parts, and this constructor gives
            // DateTimeKind.Unspecified.
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
    }
}
