using System;
using Go.Installer.Localization;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// Windows 7 (version 6.1) or later.
    /// </summary>
    public class OperatingSystemRequirement : IRequirement
    {
        private static readonly Version MinimumVersion = new Version(6, 1);
        private readonly ISystemRequirementsProvider provider;

        public OperatingSystemRequirement(ISystemRequirementsProvider provider)
        {
            this.provider = provider;
        }

        public bool Validate(out string error)
        {
            var valid = provider.OSVersion >= MinimumVersion;
            error = valid ? null : LocalizedMessage.WindowsVersionRequired;
            return valid;
        }
    }
}
