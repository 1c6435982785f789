namespace Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount
{
    internal class BigQueryProjectServiceAccountProviderFactory
    {
        /// <summary>
        /// Returns a new production provider on every call, so SendToBigQuery always gets
        /// production credentials.
        /// </summary>
        internal static BigQueryProjectServiceAccountProvider GetInstance()
        {
            return new ProductionBigQueryProjectServiceAccountProvider();
        }
    }
}
