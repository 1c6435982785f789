/*
 * Internal exception type that carries a message and the exception that caused it.
 */
namespace Go.Installer.Supervisor.Core.Installation
{
    using System;

    internal class ProcessManagerException : Exception
    {
        /// <summary>
        /// As the only constructor, it requires callers to always supply an inner exception.
        /// </summary>
        public ProcessManagerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
