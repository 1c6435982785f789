namespace Go.Installer.Supervisor.Core.Installation
{
    /// <summary>
    /// The outcome of the light installer's exit code.
    /// </summary>
    public class InstallationResult
    {
        private const int Success = 0;
        private const int SuccessRebootRequired = 3010;
        private const int InstallUserExit = 1602;
        private const int Cancelled = 1223;

        private readonly int exitCode;

        public InstallationResult(int exitCode)
        {
            this.exitCode = exitCode;
        }

        public bool IsCancelled => exitCode == InstallUserExit || exitCode == Cancelled;

        public bool IsError => !IsCancelled && exitCode != Success && exitCode != SuccessRebootRequired;

        public string Description
        {
            get
            {
                var outcome = IsCancelled ? "Installation cancelled"
                    : IsError ? "Installation failed"
                    : exitCode == SuccessRebootRequired ? "Installation succeeded, reboot required"
                    : "Installation succeeded";
                return outcome + " (exit code " + exitCode + ")";
            }
        }
    }
}
