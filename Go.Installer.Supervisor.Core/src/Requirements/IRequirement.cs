/*
 * A single check: returns whether it passes, with an error text through the out parameter.
 */
namespace Go.Installer.Supervisor.Core.Requirements
{
    public interface IRequirement
    {
        bool Validate(out string error);
    }
}
