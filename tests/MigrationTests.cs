using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Go.Installer.Supervisor.Core.Migrations;
using Go.Storage.Repositories;
using Go.Storage.Services;
using Microsoft.Win32;
using Xunit;

namespace Go.Tests
{
    public class MigrationTests
    {
        private readonly TempFileSystem fileSystem = new TempFileSystem();
        private readonly List<Exception> errors = new List<Exception>();
        private readonly RalvavioMigration migration;

        public MigrationTests()
        {
            GoStorageService.Repository = new MemoryRepository();
            fileSystem.UserFolder = Directory.CreateDirectory(Path.Combine(fileSystem.Root, "Users", "me")).FullName;
            migration = new RalvavioMigration(fileSystem);
            migration.Error += (sender, args) => errors.Add(args.GetException());
        }

        private string Cache => Path.Combine(fileSystem.Root, @"Ralvavio\Go", "Cache");

        private void GoWinCache(string user, string file, DateTime cookiesWritten)
        {
            var cache = Directory.CreateDirectory(Path.Combine(fileSystem.Root, "Users", user, "AppData", "Local", "GoWin", "Cache")).FullName;
            File.WriteAllText(Path.Combine(cache, file), user);
            File.WriteAllText(Path.Combine(cache, "Cookies"), user);
            File.SetLastWriteTime(Path.Combine(cache, "Cookies"), cookiesWritten);
        }

        [Fact]
        public void MigratesTheNewestGoWinCacheAndRollsItBack()
        {
            GoWinCache("alice", "alice.dat", new DateTime(2020, 1, 2));
            GoWinCache("bob", "bob.dat", new DateTime(2020, 1, 3));
            File.WriteAllText(Path.Combine(fileSystem.Root, "Users", "bob", "AppData", "Local", "GoWin", "Cache", "lock.tmp"), "");

            migration.Migrate();

            Assert.True(migration.GoWinVersion2Found && migration.CacheMigrated && migration.StorageMigrated);
            Assert.Equal(new[] { "Cookies", "bob.dat" }, Directory.GetFiles(Cache).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            migration.Rollback();
            Assert.False(Directory.Exists(Cache));
            Assert.Empty(errors);
        }

        [Fact]
        public void WithoutGoWinNothingIsDone()
        {
            Directory.CreateDirectory(Path.Combine(fileSystem.Root, "Users", "alice", "AppData", "Local", "GoWin", "Cache"));

            migration.Migrate();
            migration.AfterMigrationCleanUp();
            migration.Rollback();

            Assert.False(migration.GoWinVersion2Found || migration.CacheMigrated || migration.StorageMigrated || migration.GoWinUninstalled);
            Assert.False(Directory.Exists(Cache));
            Assert.Empty(errors);
        }

        [Fact]
        public void AFailingStepRaisesErrorAndTheNextStepStillRuns()
        {
            GoWinCache("alice", "alice.dat", new DateTime(2020, 1, 2));
            Directory.CreateDirectory(Path.GetDirectoryName(Cache));
            File.WriteAllText(Cache, "a file where the cache folder should be");
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\SyleLix", false);
            var goWin = new UserRepository();
            goWin.Save("StartUrl", "https://gowin.example/");
            goWin.Save("XPoint", "120");
            goWin.Save("BadgeEnabled", "False");
            try
            {
                migration.Migrate();
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\SyleLix");
            }

            Assert.IsType<RalvavioMigrationException>(Assert.Single(errors));
            Assert.False(migration.CacheMigrated);
            Assert.True(migration.StorageMigrated);
            Assert.Equal("https://gowin.example/", GoStorageService.StartUrl);
            Assert.Equal(120, GoStorageService.XPoint);
            Assert.Equal(0, GoStorageService.YPoint);
            Assert.False(GoStorageService.BadgeEnabled);
        }

        [Fact]
        public void CleanUpUninstallsGoWinAndDeletesItsCaches()
        {
            GoWinCache("alice", "alice.dat", new DateTime(2020, 1, 2));
            var uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\GoWinTest";
            using (var entry = Registry.LocalMachine.CreateSubKey(uninstall))
            {
                entry.SetValue("DisplayName", "GoWin");
                entry.SetValue("UninstallString", "\"/bin/true\" --uninstall");
            }
            try
            {
                migration.AfterMigrationCleanUp();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(uninstall);
            }

            Assert.True(migration.GoWinUninstalled);
            Assert.False(Directory.Exists(Path.Combine(fileSystem.Root, "Users", "alice", "AppData", "Local", "GoWin", "Cache")));
            Assert.Empty(errors);

            GoWinCache("alice", "alice.dat", new DateTime(2020, 1, 2));
            var withoutEntry = new RalvavioMigration(fileSystem);
            withoutEntry.Error += (sender, args) => errors.Add(args.GetException());
            withoutEntry.AfterMigrationCleanUp();
            Assert.IsType<RalvavioMigrationUninstallGoWinException>(Assert.Single(errors));
            Assert.False(withoutEntry.GoWinUninstalled);
        }
    }
}
