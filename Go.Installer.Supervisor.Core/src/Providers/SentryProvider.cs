using System;
using System.Configuration;
using Go.Installer.Supervisor.Core.Installation;
using Go.Installer.Supervisor.Core.Sentry;

namespace Go.Installer.Supervisor.Core.Providers
{
    /// <summary>
    /// Sends to the DSNs of the SentryDsn setting, separated by ';', and counts a run as an update
    /// when Go Ralvavio is installed.
    /// </summary>
    public class SentryProvider : Sentry.SentryProvider
    {
        public SentryProvider(ISentryExternalDependencies dependencies)
            : base(dependencies)
        {
        }

        public override string[] Dsn => ConfigurationManager.AppSettings["SentryDsn"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        public override string[] ApplicationNames => new[] { WinDependencies.AppName };
    }
}
