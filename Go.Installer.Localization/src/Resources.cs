/*
 * Locates locale files in a Localization folder beside the executing assembly and maps a file name
 * to a Windows culture ID.
 */
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Go.Installer.Localization
{
    public class Resources
    {
        public const string DefaultLocale = "ko-KR";
        public const string DefaultLocaleFile = "ko-KR.wxl";

        public static string CurrentLocale => CultureInfo.CurrentCulture?.Name;

        public static string GetFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Localization";
        }

        public static string GetDefaultFilePath()
        {
            return Path.Combine(GetFolder(), DefaultLocaleFile);
        }

        public static string[] GetFiles()
        {
            return Directory.GetFiles(GetFolder());
        }

        public static int GetCultureID(string file)
        {
            // The file name without extension must be a culture name, so ko-KR.wxl gives the LCID
            // of ko-KR; other names make CultureInfo throw.
            return new CultureInfo(Path.GetFileNameWithoutExtension(file)).LCID;
        }
    }
}
