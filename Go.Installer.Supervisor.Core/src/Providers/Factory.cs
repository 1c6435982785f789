using Go.Installer.Supervisor.Core.Installation;
using Go.Installer.Supervisor.Core.Sentry;

namespace Go.Installer.Supervisor.Core.Providers
{
    public static class Factory
    {
        public static ISentryProvider NewSentryProvider(ISentryExternalDependencies dependencies)
        {
            return new SentryProvider(dependencies);
        }

        public static InstallerProvider NewInstallerProvider(IExternalDependencies dependencies)
        {
            return new InstallerProvider(dependencies);
        }
    }
}
