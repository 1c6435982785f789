using System;
using System.Collections.Generic;
using Go.Installer.Localization;

namespace Go.Installer.Supervisor.Core.Requirements
{
    /// <summary>
    /// Thrown when the machine fails a requirement; ValidationResult holds the text of each failure.
    /// </summary>
    public class SystemRequirementsException : Exception
    {
        public SystemRequirementsException(IEnumerable<string> validationResult)
            : base(LocalizedMessage.SystemRequirementWarning)
        {
            ValidationResult = validationResult;
        }

        public IEnumerable<string> ValidationResult { get; }
    }
}
