using System;
using Go.Installer.Localization;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// No newer version of the app than the one this supervisor installs; none installed passes.
    /// </summary>
    public class AppVersionSystemRequirement : IRequirement
    {
        private readonly ISystemRequirementsProvider provider;

        public AppVersionSystemRequirement(ISystemRequirementsProvider provider)
        {
            this.provider = provider;
        }

        public bool Validate(out string error)
        {
            var installed = provider.GetInstalledAppVersion();
            var valid = installed == null || new Version(installed) <= new Version(provider.GetExecutingAppVersion());
            error = valid ? null : LocalizedMessage.AppVersionRequired;
            return valid;
        }
    }
}
