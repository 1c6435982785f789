using System;
using System.Collections.Generic;
using System.IO;
using Go.Storage.Repositories;
using Go.Utils.System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Go.Tests
{
    internal class MemoryRepository : IRepository
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string GetStringValue(string name) => Values.TryGetValue(name, out var value) ? value : null;

        public void Save(string name, string value) => Values[name] = value;
    }

    /// <summary>
    /// The real file system under a temporary program data folder, without the Windows-only ACL call.
    /// </summary>
    internal class TempFileSystem : IFileSystem
    {
        private readonly FileSystem fileSystem = new FileSystem();

        public string Root { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"))).FullName;
        public string UserFolder { get; set; }
        public List<string> Granted { get; } = new List<string>();

        public string GetProgramDataPath() => Root;
        public bool PathExists(string path) => fileSystem.PathExists(path);
        public void CreateDirectory(string path) => fileSystem.CreateDirectory(path);
        public void GrantReadWriteToAllUsers(string folder) => Granted.Add(folder);
        public string GetUserFolderPath() => UserFolder;
        public string GetParentFolderPath(string folder) => fileSystem.GetParentFolderPath(folder);
        public string[] GetDirectoriesIn(string folder) => fileSystem.GetDirectoriesIn(folder);
        public bool FileExists(string file) => fileSystem.FileExists(file);
        public DateTime GetLastModifiedDate(string file) => fileSystem.GetLastModifiedDate(file);
        public void CopyFolderContent(string source, string target) => fileSystem.CopyFolderContent(source, target);
        public void DeleteFolder(string path) => fileSystem.DeleteFolder(path);
    }
}
