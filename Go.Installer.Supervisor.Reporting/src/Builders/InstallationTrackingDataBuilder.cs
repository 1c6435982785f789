/*
 * Base for fluent builders that turn installation tracking details into a sequence of report
 * records of type T. Each setter stores its value in a protected field and returns the builder, so
 * calls can be chained. Nothing is validated, and fields that are never set stay null. A
 * subclass's Build reads these fields. Setters return the base type, so a subclass-only member is
 * not reachable mid-chain without a cast.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Go.Installer.Supervisor.Reporting.Builders
{
    internal abstract class InstallationTrackingDataBuilder<T>
    {
        /// <summary>
        /// UTC time to the millisecond with a literal Z suffix, matching the DateTime.UtcNow value
        /// formatted below.
        /// </summary>
        private const string Iso8601DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

        protected string deviceUUID;
        protected string appVersion;
        protected string osName;
        protected string osVersion;
        protected string country;
        protected string installationAction;
        protected string installationResult;
        protected string installationType;
        protected string resultDescription;
        protected string source;
        /// <summary>
        /// Raw log lines; the subclass derives its stage timings from them.
        /// </summary>
        protected IEnumerable<string> logLines;
        /// <summary>
        /// Fixed when the builder is constructed, not when Build runs, and no setter changes it.
        /// </summary>
        protected string createdAt = DateTime.UtcNow.ToString(Iso8601DateTimeFormat, CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns records built from whatever fields have been set so far.
        /// </summary>
        public abstract IEnumerable<T> Build();

        public InstallationTrackingDataBuilder<T> DeviceUUID(string value)
        {
            deviceUUID = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> AppVersion(string value)
        {
            appVersion = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> OSName(string value)
        {
            osName = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> OSVersion(string value)
        {
            osVersion = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> Country(string value)
        {
            country = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> InstallationAction(string value)
        {
            installationAction = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> InstallationResult(string value)
        {
            installationResult = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> InstallationType(string value)
        {
            installationType = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> InstallationResultDescription(string value)
        {
            resultDescription = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> LogLines(IEnumerable<string> value)
        {
            logLines = value;
            return this;
        }

        public InstallationTrackingDataBuilder<T> Source(string value)
        {
            source = value;
            return this;
        }
    }
}
