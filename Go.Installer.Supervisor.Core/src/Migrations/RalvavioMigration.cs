using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Go.Installer.Supervisor.Core.Installation;
using Go.Storage.Repositories;
using Go.Storage.Services;
using Go.Utils.System;
using log4net;

namespace Go.Installer.Supervisor.Core.Migrations
{
    /// <summary>
    /// Moves GoWin version 2's data to Go Ralvavio: the newest of the users' GoWin caches into the Go
    /// cache folder and GoWin's settings into the Go storage. Failures raise Error and are never
    /// thrown, so each step runs on its own.
    /// </summary>
    public class RalvavioMigration
    {
        private const string GoWin = "GoWin";
        private const string CookiesFile = "Cookies";
        private const string SilentSwitch = "/S";
        private static readonly ILog Log = LogManager.GetLogger(typeof(RalvavioMigration));

        private readonly IFileSystem fileSystem;
        private readonly StorageHelper cache;
        private IList<string> goWinCaches;

        public RalvavioMigration(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            cache = new StorageHelper("Cache", fileSystem);
        }

        public event ErrorEventHandler Error;

        public bool GoWinVersion2Found => GoWinCaches.Count > 0;
        public bool CacheMigrated { get; private set; }
        public bool StorageMigrated { get; private set; }
        public bool GoWinUninstalled { get; private set; }

        /// <summary>
        /// GoWin 2 keeps its cache, with its Cookies file, in each Windows user's folder.
        /// </summary>
        private IList<string> GoWinCaches
        {
            get
            {
                if (goWinCaches == null)
                {
                    goWinCaches = new List<string>();
                    SafeRun("Could not look for GoWin caches.", () => goWinCaches = FindGoWinCaches());
                }
                return goWinCaches;
            }
        }

        public void Migrate()
        {
            if (!GoWinVersion2Found)
            {
                return;
            }

            SafeRun("Could not migrate the GoWin cache.", MigrateCache);
            SafeRun("Could not migrate the GoWin storage.", MigrateStorage);
        }

        public void AfterMigrationCleanUp()
        {
            if (!GoWinVersion2Found)
            {
                return;
            }

            try
            {
                GoWinUninstalled = UninstallGoWin() == 0;
            }
            catch (Exception e)
            {
                OnError(new RalvavioMigrationUninstallGoWinException("Could not uninstall GoWin.", e));
            }

            try
            {
                foreach (var goWinCache in GoWinCaches)
                {
                    fileSystem.DeleteFolder(goWinCache);
                }
            }
            catch (Exception e)
            {
                OnError(new RalvavioMigrationCleanUpException("Could not delete the GoWin caches.", e));
            }
        }

        /// <summary>
        /// Removes the migrated cache, so the next run starts clean; GoWin itself is left as it is.
        /// </summary>
        public void Rollback()
        {
            if (!GoWinVersion2Found)
            {
                return;
            }

            SafeRun("Could not roll back the GoWin cache.", () =>
            {
                if (cache.Exists())
                {
                    fileSystem.DeleteFolder(cache.StoragePath);
                }
            });
        }

        private IList<string> FindGoWinCaches()
        {
            var usersFolder = fileSystem.GetParentFolderPath(fileSystem.GetUserFolderPath());
            return fileSystem.GetDirectoriesIn(usersFolder)
                .Select(userFolder => Path.Combine(userFolder, "AppData", "Local", GoWin, "Cache"))
                .Where(goWinCache => fileSystem.FileExists(Path.Combine(goWinCache, CookiesFile)))
                .ToList();
        }

        private void MigrateCache()
        {
            var newest = GoWinCaches.OrderByDescending(c => fileSystem.GetLastModifiedDate(Path.Combine(c, CookiesFile))).First();
            cache.Prepare();
            fileSystem.CopyFolderContent(newest, cache.StoragePath);
            CacheMigrated = true;
        }

        /// <summary>
        /// Only the settings that GoWin holds are written.
        /// </summary>
        private void MigrateStorage()
        {
            var goWin = new UserRepository();
            MigrateSetting(goWin, "StartUrl", value => GoStorageService.StartUrl = value);
            MigrateSetting(goWin, "XPoint", value => GoStorageService.XPoint = double.Parse(value));
            MigrateSetting(goWin, "YPoint", value => GoStorageService.YPoint = double.Parse(value));
            MigrateSetting(goWin, "BadgeEnabled", value => GoStorageService.BadgeEnabled = bool.Parse(value));
            StorageMigrated = true;
        }

        private static void MigrateSetting(IRepository goWin, string name, Action<string> save)
        {
            var value = goWin.GetStringValue(name);
            if (value != null)
            {
                save(value);
            }
        }

        /// <summary>
        /// Runs GoWin's UninstallString, quoted program path or not, with the silent switch, and
        /// waits for its exit code.
        /// </summary>
        private static int UninstallGoWin()
        {
            var command = WinDependencies.GetUninstallValue(GoWin, "UninstallString")
                ?? throw new InvalidOperationException("GoWin's Uninstall entry was not found.");
            var quoted = command.StartsWith("\"");
            var programEnd = quoted ? command.IndexOf('"', 1) : command.IndexOf(' ');
            var program = programEnd < 0 ? command : command.Substring(quoted ? 1 : 0, quoted ? programEnd - 1 : programEnd);
            var arguments = programEnd < 0 ? "" : command.Substring(programEnd + 1).Trim();
            var startInfo = new ProcessStartInfo(program, (arguments + " " + SilentSwitch).Trim())
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            Log.Info(string.Concat("Uninstalling GoWin: ", startInfo.FileName, " ", startInfo.Arguments));
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private void SafeRun(string message, Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                OnError(new RalvavioMigrationException(message, e));
            }
        }

        private void OnError(Exception e)
        {
            Log.Error(e.Message, e);
            Error?.Invoke(this, new ErrorEventArgs(e));
        }
    }
}
