/*
 * Whether a log line marks a stage's start, its finish, or neither.
 */
namespace Go.Installer.Supervisor.Reporting.Enums
{
    internal enum InstallationStageStateEnum
    {
        Unknown,
        Started,
        Finished
    }
}
