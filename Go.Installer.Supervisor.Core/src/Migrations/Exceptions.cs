namespace Go.Installer.Supervisor.Core.Migrations
{
    using System;

    public class RalvavioMigrationException : Exception
    {
        public RalvavioMigrationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Derives from Exception, not RalvavioMigrationException, so a handler for the overall
    /// migration failure does not catch clean-up or uninstall failures.
    /// </summary>
    public class RalvavioMigrationCleanUpException : Exception
    {
        public RalvavioMigrationCleanUpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class RalvavioMigrationUninstallGoWinException : Exception
    {
        public RalvavioMigrationUninstallGoWinException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
