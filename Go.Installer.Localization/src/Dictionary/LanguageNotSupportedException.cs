/*
 * Exception type for an unsupported language, carrying a message and an underlying cause.
 */
using System;

namespace Go.Installer.Localization.Dictionary
{
    public class LanguageNotSupportedException : NotSupportedException
    {
        public LanguageNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
