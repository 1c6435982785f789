using System.Collections.Generic;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// Validates each requirement once, when it is built.
    /// </summary>
    public class RequirementsValidator
    {
        private readonly List<string> errors = new List<string>();

        public RequirementsValidator(IEnumerable<IRequirement> requirements)
        {
            foreach (var requirement in requirements)
            {
                if (!requirement.Validate(out var error))
                {
                    errors.Add(error);
                }
            }
        }

        public bool IsValid => errors.Count == 0;

        public IEnumerable<string> Result()
        {
            return errors;
        }
    }
}
