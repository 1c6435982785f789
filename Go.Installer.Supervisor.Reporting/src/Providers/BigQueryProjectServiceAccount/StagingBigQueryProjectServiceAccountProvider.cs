/*
 * Staging counterpart of the production provider: fixed project id and email strings, with the key
 * file bytes and password taken from the staging entries of the generated Resources class.
 */
using System;
using Go.Installer.Supervisor.Reporting.Properties;

namespace Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount
{
    internal class StagingBigQueryProjectServiceAccountProvider : BigQueryProjectServiceAccountProvider
    {
        internal override string ProjectId => "STAGING_PROJECT_ID";
        internal override string EMail => "STAGING_SERVICE_ACCOUNT_EMAIL";
        internal override Byte[] KeyFile => Resources.StagingBigQueryServiceAccountKeyFile;
        internal override string KeyFilePassword => Resources.StagingBigQueryServiceAccountKeyFilePassword;
    }
}
