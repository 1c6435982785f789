/*
 * Exposes installer messages as static members. Each resolves its key from the current culture's
 * dictionary, or from the ko-KR dictionary when that one lacks the key. Both dictionaries are
 * built when the class is initialized and can be replaced through their setters.
 */
using System;
using System.Linq;
using Go.Installer.Localization.Dictionary;

namespace Go.Installer.Localization
{
    public static class LocalizedMessage
    {
        public static ILanguageDictionary Default { get; set; } = new LanguageDictionary("ko-KR");
        public static ILanguageDictionary Local { get; set; } = new LanguageDictionary(Resources.CurrentLocale);

        public static string ErrorCode => Resolve("ErrorCode");
        public static string ErrorLabel => Resolve("ErrorMessageLabel");

        public static string ErrorGenericMessage => Resolve("ErrorMessageGeneric");
        public static string WindowsVersionRequired => Resolve("WindowsVersionRequired");
        public static string DotNetFrameworkRequired => Resolve("DotNetFrameworkRequired");
        public static string SystemRequirementWarning => Resolve("SystemRequirementWarning");
        public static string AppVersionRequired => Resolve("AppVersionRequired");

        /// <summary>
        /// The resolved text is used as a format string, with {0} getting minWidth and {1} getting
        /// minHeight.
        /// </summary>
        public static string ScreenResolutionRequired(int minWidth, int minHeight) =>
            string.Format(Resolve("ScreenResolutionRequired"), minWidth, minHeight);

        public static string FreeDiskSpaceRequired(string amount) =>
            string.Format(Resolve("FreeDiskSpaceRequired"), amount);

        /// <summary>
        /// If neither dictionary holds the key, the ko-KR dictionary's invalid-key message is
        /// returned.
        /// </summary>
        private static string Resolve(string key) => Local.Contains(key) ? Local.Get(key) : Default.Get(key);
    }
}
