using Go.Installer.Localization;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// .NET Framework 4.8 (release 528040) or later.
    /// </summary>
    public class DotNetSystemRequirement : IRequirement
    {
        private const int MinimumRelease = 528040;
        private readonly ISystemRequirementsProvider provider;

        public DotNetSystemRequirement(ISystemRequirementsProvider provider)
        {
            this.provider = provider;
        }

        public bool Validate(out string error)
        {
            var valid = provider.GetDotNet45orLaterRegistryRelease() >= MinimumRelease;
            error = valid ? null : LocalizedMessage.DotNetFrameworkRequired;
            return valid;
        }
    }
}
