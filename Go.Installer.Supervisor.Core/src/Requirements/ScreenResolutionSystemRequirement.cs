using System.Linq;
using Go.Installer.Localization;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// At least one screen of 1024x768 or more.
    /// </summary>
    public class ScreenResolutionSystemRequirement : IRequirement
    {
        private const int MinimumWidth = 1024;
        private const int MinimumHeight = 768;
        private readonly ISystemRequirementsProvider provider;

        public ScreenResolutionSystemRequirement(ISystemRequirementsProvider provider)
        {
            this.provider = provider;
        }

        public bool Validate(out string error)
        {
            var valid = provider.GetScreenResolutions().Any(s => s.Width >= MinimumWidth && s.Height >= MinimumHeight);
            error = valid ? null : LocalizedMessage.ScreenResolutionRequired(MinimumWidth, MinimumHeight);
            return valid;
        }
    }
}
