using Go.Installer.Localization;
using Go.Utils;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// Room on the Program Files drive for the app, and for .NET's own install when the wrapped .NET
    /// requirement fails, since the light installer then installs it too.
    /// </summary>
    public class DiskSpaceSystemRequirement : IRequirement
    {
        private const ulong AppMegabytes = 500;
        private const ulong DotNetMegabytes = 2048;
        private readonly ISystemRequirementsProvider provider;
        private readonly IRequirement dotNet;

        public DiskSpaceSystemRequirement(ISystemRequirementsProvider provider, IRequirement dotNet)
        {
            this.provider = provider;
            this.dotNet = dotNet;
        }

        public bool Validate(out string error)
        {
            var requiredBytes = ConvertUtils.MegabytesToBytes(dotNet.Validate(out _) ? AppMegabytes : AppMegabytes + DotNetMegabytes);
            var valid = provider.GetProgramFilesDriveFreeSpaceBytes() >= requiredBytes;
            error = valid ? null : LocalizedMessage.FreeDiskSpaceRequired(ConvertUtils.BytesToMegabytes(requiredBytes).ToString());
            return valid;
        }
    }
}
