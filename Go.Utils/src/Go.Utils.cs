/*
 * General helpers grouped by namespace: byte/megabyte conversion, exception-swallowing invocation,
 * file-system, WMI and URL wrappers behind interfaces, Unix-time and enum-text extensions, a retry
 * dispatcher and message-box notifications. The wrappers hold no state of their own except
 * SystemInfo, which forwards every query to an injected WMI querier and turns failures into
 * message strings. PolicyDispatcher is configured fluently through Retry and WaitBeforeRetry
 * before Execute, and it takes FuncUtils' own delegate types rather than the System ones.
 * StringValueAttribute and EnumExtensions.GetStringValue work as a pair: the attribute stores text
 * on an enum field and the extension reads it back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using SystemInformation.WMI;
using SystemInformation.WMI.Models;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declaring this attribute in the compiler-services namespace lets the "this" parameters of
    /// DateTimeExtensions and EnumExtensions compile as extension methods where the referenced
    /// framework does not supply the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ExtensionAttribute : Attribute
    {
    }
}

#region COMMON UTILS
#region CONVERT
namespace Go.Utils
{
    public static class ConvertUtils
    {
        public static ulong BytesToMegabytes(ulong bytes)
        {
            // The division happens in double and the cast truncates: 5,242,880 bytes gives 5, and
            // 1,572,864 bytes (1.5 MB) gives 1.
            return (ulong)(bytes / Math.Pow(1024, 2));
        }

        public static ulong MegabytesToBytes(ulong megabytes)
        {
            return (ulong)(megabytes * Math.Pow(1024, 2));
        }
    }
}
#endregion

#region FUNC
namespace Go.Utils
{
    public static class FuncUtils
    {
        /// <summary>
        /// These delegates, declared inside FuncUtils, are the ones TryInvoke and IPolicyDispatcher
        /// accept, so callers pass lambdas or methods that convert to them.
        /// </summary>
        public delegate T Func<out T>();
        public delegate void Action();

        /// <summary>
        /// Returns false both for a null func and for a func that throws; in either case result
        /// stays default, so TryInvoke(() =&gt; int.Parse("x"), out r) gives false with r = 0.
        /// </summary>
        public static bool TryInvoke<TResult>(Func<TResult> func, out TResult result)
        {
            result = default(TResult);

            if (func == null)
            {
                return false;
            }

            try
            {
                result = func.Invoke();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
#endregion
#endregion

#region SYSTEM RELATED UTILS
#region FILE SYSTEM
namespace Go.Utils.System
{
    public interface IFileSystem
    {
        string GetProgramDataPath();
        bool PathExists(string path);
        void CreateDirectory(string path);
        void GrantReadWriteToAllUsers(string folder);
        string GetUserFolderPath();
        string GetParentFolderPath(string folder);
        string[] GetDirectoriesIn(string folder);
        bool FileExists(string file);
        DateTime GetLastModifiedDate(string file);
        void CopyFolderContent(string source, string target);
        void DeleteFolder(string path);
    }
}
#endregion

#region SYSTEM INFO
namespace Go.Utils.System
{
    public interface ISystemInfo
    {
        object GetDiskDrives();
        object GetPhysicalMemories();
        object GetPrinters();
        object GetProcessors();
        object GetSoundDevices();
        object GetStartupCommands();
        object GetVideoControllers();
        object GetOperatingSystem();
        object GetAntiVirusProducts();
    }
}
#endregion

#region SYSTEM PROCESS
namespace Go.Utils.System
{
    public interface ISystemProcessProxy
    {
        void OpenUrl(string url);
    }
}
#endregion

namespace Go.Utils.System
{
    public class FileSystem : IFileSystem
    {
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string file)
        {
            return File.Exists(file);
        }

        public string[] GetDirectoriesIn(string path)
        {
            return Directory.GetDirectories(path);
        }

        public DateTime GetLastModifiedDate(string file)
        {
            return File.GetLastWriteTime(file);
        }

        public string GetParentFolderPath(string userFolder)
        {
            // For a root path such as "C:\" GetParent returns null, so this line throws
            // NullReferenceException instead of returning.
            return Directory.GetParent(userFolder).FullName;
        }

        public string GetProgramDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public string GetUserFolderPath()
        {
            // Returns null when the USERPROFILE variable is not set for the process.
            return Environment.GetEnvironmentVariable("USERPROFILE");
        }

        public void GrantReadWriteToAllUsers(string folder)
        {
            // The rule targets the Everyone (world) SID with full control; ObjectInherit plus
            // ContainerInherit with InheritOnly makes it apply to files and subfolders beneath the
            // folder, not to the folder's own entry.
            FileSystemAccessRule directoryRule = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
            DirectoryInfo directory = new DirectoryInfo(folder);
            // The existing ACL is read, extended and written back, so rules already on the folder
            // are kept.
            DirectorySecurity directorySecurity = directory.GetAccessControl();
            directorySecurity.AddAccessRule(directoryRule);
            directory.SetAccessControl(directorySecurity);
        }

        public bool PathExists(string path)
        {
            // True for either a directory or a file at the path.
            return Directory.Exists(path) || File.Exists(path);
        }

        public void CopyFolderContent(string source, string target)
        {
            DirectoryInfo sourceDirectory = new DirectoryInfo(source);
            DirectoryInfo targetDirectory = new DirectoryInfo(target);
            CopyFolderContent(sourceDirectory, targetDirectory);
        }

        /// <summary>
        /// Copies recursively: a missing source is a silent no-op, the target is created if absent,
        /// subfolders are handled before the files of the current level, and existing target files
        /// are overwritten.
        /// </summary>
        private void CopyFolderContent(DirectoryInfo source, DirectoryInfo target)
        {
            if (!source.Exists)
            {
                return;
            }

            if (!target.Exists)
            {
                target.Create();
            }

            foreach (DirectoryInfo directory in source.GetDirectories())
            {
                // CreateSubdirectory also returns the folder when it already exists, so copying
                // onto a populated target merges into it.
                CopyFolderContent(directory, target.CreateSubdirectory(directory.Name));
            }

            foreach (FileInfo file in source.GetFiles())
            {
                string tempFileExtension = ".tmp";
                // Files ending in .tmp are skipped case-insensitively, so "cache.TMP" is not
                // copied.
                if (!file.Extension.Equals(tempFileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    file.CopyTo(Path.Combine(target.FullName, file.Name), true);
                }
            }
        }

        public void DeleteFolder(string path)
        {
            // Deletes the folder and all contents; a missing path throws
            // DirectoryNotFoundException.
            Directory.Delete(path, true);
        }
    }

    /// <summary>
    /// Each getter returns whatever the querier yields for its WMI class, or, on failure, the
    /// exception's message string, so callers must accept either kind of object.
    /// </summary>
    public class SystemInfo : ISystemInfo
    {
        private IWMIQuerier<IWMIClass> Querier { get; }

        public SystemInfo(IWMIQuerier<IWMIClass> querier)
        {
            this.Querier = querier;
        }

        public object GetDiskDrives()
        {
            return SafeGet<DiskDrive>();
        }

        public object GetPhysicalMemories()
        {
            return SafeGet<PhysicalMemory>();
        }

        public object GetPrinters()
        {
            return SafeGet<Printer>();
        }

        public object GetProcessors()
        {
            return SafeGet<Processor>();
        }

        public object GetSoundDevices()
        {
            return SafeGet<SoundDevice>();
        }

        public object GetStartupCommands()
        {
            return SafeGet<StartupCommand>();
        }

        public object GetVideoControllers()
        {
            return SafeGet<VideoController>();
        }

        public object GetOperatingSystem()
        {
            return SafeGet<SystemInformation.WMI.Models.OperatingSystem>();
        }

        public object GetAntiVirusProducts()
        {
            return SafeGet<AntiVirusProduct>();
        }

        /// <summary>
        /// Any exception from the query is caught here and its Message returned as the result
        /// instead of being rethrown.
        /// </summary>
        private object SafeGet<T>() where T : IWMIClass, new()
        {
            try
            {
                return Querier.Get<T>();
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }

    public class SystemProcessProxy : ISystemProcessProxy
    {
        public void OpenUrl(string url)
        {
            // Invalid input throws ArgumentException before any process is started.
            if (!IsValidToBeOpenWithDefaultBrowser(url))
            {
                throw new ArgumentException("The URL is not valid: " + url);
            }

            Process.Start(url);
        }

        private static bool IsValidToBeOpenWithDefaultBrowser(string url)
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) && !new Uri(url).IsFile;
        }
    }
}
#endregion

#region EXTENSIONS
#region DATETIME
namespace Go.Utils.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The epoch has DateTimeKind.Unspecified and Subtract ignores Kind, so a local time is
        /// measured as if it were UTC.
        /// </summary>
        private static readonly DateTime UnixTimeStart = new DateTime(1970, 1, 1);

        public static long ToUnixTime(this DateTime value)
        {
            // Fractional seconds are truncated toward zero: 2 Jan 1970 00:00:00.9 gives 86400, and
            // dates before 1970 give negative values.
            return (long)value.Subtract(UnixTimeStart).TotalSeconds;
        }
    }
}
#endregion

#region ENUM
namespace Go.Utils.Attributes
{
    /// <summary>
    /// Text of an enum value, read back through EnumExtensions.GetStringValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }
}

namespace Go.Utils.Extensions
{
    public static class EnumExtensions
    {
        public static string GetStringValue(this Enum value)
        {
            // GetField looks up the member named by ToString; for a value with no matching field
            // (an undefined number or a flags combination) it returns null and this line throws. A
            // field without the attribute yields an empty array and so null.
            Attributes.StringValueAttribute[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(Attributes.StringValueAttribute), false) as Attributes.StringValueAttribute[];

            // Return the first if there was a match.
            return attributes.Length > 0 ? attributes[0].StringValue : null;
        }
    }
}
#endregion
#endregion

#region POLICES
#region DISPATCHER
namespace Go.Utils.Dispatchers
{
    public interface IPolicyDispatcher
    {
        IPolicyDispatcher Retry(int times);
        IPolicyDispatcher WaitBeforeRetry(TimeSpan timeout);
        void Execute(FuncUtils.Action action);
        TResult Execute<TResult>(FuncUtils.Func<TResult> func);
    }

    /// <summary>
    /// Settings live in the instance and persist between Execute calls; with neither configuration
    /// method called, maxRetry and timeout are 0, meaning one attempt and no wait.
    /// </summary>
    public class PolicyDispatcher : IPolicyDispatcher
    {
        private int maxRetry;
        private int timeout;

        public void Execute(FuncUtils.Action action)
        {
            // maxRetry + 1 attempts in all: with Retry(2), failures on attempts 0 and 1 each sleep
            // and continue, and a third failure rethrows.
            for (int currentTry = 0; currentTry <= maxRetry; currentTry++)
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception)
                {
                    if (currentTry >= maxRetry)
                    {
                        // The bare throw rethrows the last attempt's exception with its original
                        // stack trace.
                        throw;
                    }

                    if (timeout > 0)
                    {
                        Thread.Sleep(timeout);
                    }

                    continue;
                }

                // Reached only when the action completed, ending the loop after the first success.
                break;
            }
        }

        public TResult Execute<TResult>(FuncUtils.Func<TResult> func)
        {
            TResult result = default(TResult);

            // The lambda assigns the captured result on each attempt, so the value returned is
            // from the successful call; if every attempt throws, the exception propagates and no
            // result is returned.
            Execute(() =>
            {
                result = func.Invoke();
            });

            return result;
        }

        public IPolicyDispatcher Retry(int times)
        {
            // Negative counts are clamped to 0, meaning a single attempt with no retry.
            if (times < 0)
            {
                times = 0;
            }

            this.maxRetry = times;
            return this;
        }

        public IPolicyDispatcher WaitBeforeRetry(TimeSpan timeout)
        {
            // The sign is dropped and fractions of a millisecond truncated, so -500.7 ms becomes
            // 500; values beyond int.MaxValue (about 24.8 days) are capped to fit Thread.Sleep's
            // int argument.
            double totalMilliSeconds = Math.Abs(timeout.TotalMilliseconds);

            if (totalMilliSeconds > int.MaxValue)
            {
                this.timeout = int.MaxValue;
            }
            else
            {
                this.timeout = (int)totalMilliSeconds;
            }

            return this;
        }
    }
}
#endregion
#endregion

#region NOTIFICATION
namespace Go.Utils.Notifications
{
    using global::System.Windows.Forms;

    public interface INotifier
    {
        void ShowError(string message, string title = "Error");
        void ShowWarning(string message, string title = "Warning");
        void ShowInfo(string message, string title = "Information");
        bool ShowPrompt(string message, string title = "Attention");
    }

    public class DialogNotifier : INotifier
    {
        /// <summary>
        /// A shared instance is offered, but the public default constructor still allows separate
        /// instances.
        /// </summary>
        public static DialogNotifier Instance { get; } = new DialogNotifier();

        public void ShowError(string message, string title = "Error")
        {
            Show(message, title, MessageBoxIcon.Error);
        }

        public void ShowWarning(string message, string title = "Warning")
        {
            Show(message, title, MessageBoxIcon.Warning);
        }

        public void ShowInfo(string message, string title = "Information")
        {
            Show(message, title, MessageBoxIcon.Information);
        }

        public bool ShowPrompt(string message, string title = "Attention")
        {
            // Only the Yes button returns true; any other result returns false.
            return MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private static void Show(string message, string title, MessageBoxIcon icon)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, icon);
        }
    }
}
#endregion
