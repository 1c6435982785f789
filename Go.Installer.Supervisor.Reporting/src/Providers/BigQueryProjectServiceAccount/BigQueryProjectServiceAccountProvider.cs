/*
 * Abstract source of the project id, service-account email, key file bytes and key password that a
 * BigQuery client is built with.
 */
using System;

namespace Go.Installer.Supervisor.Reporting.Providers.BigQueryProjectServiceAccount
{
    internal abstract class BigQueryProjectServiceAccountProvider
    {
        internal abstract string ProjectId { get; }
        internal abstract string EMail { get; }
        internal abstract Byte[] KeyFile { get; }
        internal abstract string KeyFilePassword { get; }
    }
}
