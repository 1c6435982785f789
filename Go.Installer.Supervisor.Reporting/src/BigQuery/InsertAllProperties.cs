/*
 * JSON property names for the insertAll options that InsertAllBodyBuilder writes.
 */
namespace Go.Installer.Supervisor.Reporting.BigQuery
{
    static class InsertAllProperties
    {
        internal static class Body
        {
            internal const string IgnoreUnknownValues = "ignoreUnknownValues";
            internal const string SkipInvalidRows = "skipInvalidRows";
        }
    }
}
