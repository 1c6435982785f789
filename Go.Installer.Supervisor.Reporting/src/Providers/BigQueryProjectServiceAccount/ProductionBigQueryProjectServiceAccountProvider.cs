/*
 * Production credentials: the project id and the account email are fixed strings, and the key file
 * bytes and their password come from the production entries of the generated Resources class.
 */
using System;
using Go.Installer.Supervisor.Reporting.Properties;

namespace Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount
{
    internal class ProductionBigQueryProjectServiceAccountProvider : BigQueryProjectServiceAccountProvider
    {
        internal override string ProjectId => "PRODUCTION_PROJECT_ID";
        internal override string EMail => "PRODUCTION_SERVICE_ACCOUNT_EMAIL";
        /// <summary>
        /// Read through Resources on each access, not stored in this object.
        /// </summary>
        internal override Byte[] KeyFile => Resources.ProductionBigQueryServiceAccountKeyFile;
        internal override string KeyFilePassword => Resources.ProductionBigQueryServiceAccountKeyFilePassword;
    }
}
