using System;
using System.Globalization;
using System.IO;

namespace Go.Installer.Supervisor.Core.Parsers
{
    /// <summary>
    /// A log file name as Burn writes it, ending in the run's local time before the extension:
    /// Go_Light_Installer_20200131134510.log.
    /// </summary>
    public class LogFileName
    {
        private const string DateTimeFormat = "yyyyMMddHHmmss";

        public LogFileName(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        /// <summary>
        /// DateTime.MinValue when the name does not end in a stamp.
        /// </summary>
        public DateTime GetDateTime()
        {
            var name = Path.GetFileNameWithoutExtension(FileName);
            if (name.Length < DateTimeFormat.Length)
            {
                return DateTime.MinValue;
            }

            var stamp = name.Substring(name.Length - DateTimeFormat.Length);
            return DateTime.TryParseExact(stamp, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime)
                ? dateTime
                : DateTime.MinValue;
        }
    }
}
