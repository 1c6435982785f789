using System;
using System.Diagnostics;
using Go.Installer.Supervisor.Core.Sentry;
using log4net;

namespace Go.Installer.Supervisor.Core.Installation
{
    /// <summary>
    /// Closes running processes; failures are logged and reported, never thrown.
    /// </summary>
    public class ProcessManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProcessManager));

        private readonly SentryClient sentryClient;

        public ProcessManager(SentryClient sentryClient)
        {
            this.sentryClient = sentryClient;
        }

        public void TryKill(params string[] names)
        {
            foreach (var name in names)
            {
                try
                {
                    foreach (var process in Process.GetProcessesByName(name))
                    {
                        Log.Info(string.Concat("Closing ", name, " (", process.Id, ")"));
                        process.Kill();
                        process.WaitForExit();
                    }
                }
                catch (Exception e)
                {
                    var error = new ProcessManagerException("Could not close the process '" + name + "'.", e);
                    Log.Error(error.Message, error);
                    sentryClient.Send(SentryLevel.Error, error.Message, error);
                }
            }
        }
    }
}
