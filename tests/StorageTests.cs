using System.IO;
using Go.Storage.Repositories;
using Go.Storage.Repositories.FileSystem;
using Go.Storage.Services;
using Xunit;

namespace Go.Tests
{
    public class StorageTests
    {
        private static IRepository FileStore(TempFileSystem fileSystem) =>
            new FailSafeRepository(new JsonRepository("go", new TextFileRepository("Storage", fileSystem)));

        [Fact]
        public void GoStorageServiceSettingsRoundTripThroughTheJsonFile()
        {
            var fileSystem = new TempFileSystem();
            GoStorageService.Repository = FileStore(fileSystem);
            Assert.True(GoStorageService.BadgeEnabled);

            GoStorageService.StartUrl = "https://go.example/start";
            GoStorageService.XPoint = 12.5;
            GoStorageService.YPoint = -3;
            GoStorageService.BadgeEnabled = false;

            GoStorageService.Repository = FileStore(fileSystem);
            Assert.Equal("https://go.example/start", GoStorageService.StartUrl);
            Assert.Equal(12.5, GoStorageService.XPoint);
            Assert.Equal(-3, GoStorageService.YPoint);
            Assert.False(GoStorageService.BadgeEnabled);
            var storage = Path.Combine(fileSystem.Root, @"Ralvavio\Go", "Storage");
            Assert.Contains("StartUrl", File.ReadAllText(Path.Combine(storage, "go")));
            Assert.Equal(new[] { storage }, fileSystem.Granted);
        }

        [Fact]
        public void UserServiceKeepsTheLegacyUuidAndWritesItBack()
        {
            var storage = new MemoryRepository();
            GoStorageService.Repository = storage;
            var legacy = new MemoryRepository();
            legacy.Save("Uuid", "legacy-uuid");

            Assert.Equal("legacy-uuid", new UserService(legacy).GetDeviceUuid());
            Assert.Equal("legacy-uuid", storage.Values["DeviceUuid"]);

            storage.Values.Clear();
            var fresh = new UserService(new MemoryRepository()).GetDeviceUuid();
            Assert.Equal(36, fresh.Length);
            Assert.Equal(fresh, storage.Values["DeviceUuid"]);
            Assert.Equal(fresh, new UserService(legacy).GetDeviceUuid());
        }

        [Fact]
        public void EncryptedRepositoryRoundTripsAndYieldsNullOnBadText()
        {
            var inner = new MemoryRepository();
            var repository = new EncryptedRepository(inner);

            repository.Save("Uuid", "0f8fad5b-d9cb-469f-a165-70867728950e");

            Assert.NotEqual("0f8fad5b-d9cb-469f-a165-70867728950e", inner.Values["Uuid"]);
            Assert.Equal("0f8fad5b-d9cb-469f-a165-70867728950e", repository.GetStringValue("Uuid"));
            inner.Save("Uuid", "not encrypted");
            Assert.Null(repository.GetStringValue("Uuid"));
            Assert.Null(repository.GetStringValue("Missing"));
        }
    }
}
