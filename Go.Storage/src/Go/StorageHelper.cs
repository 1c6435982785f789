/*
 * Works out a storage folder under the program data path and creates it on first use. StoragePath
 * is computed once and cached, and Prepare creates the folder and opens it to all users only when
 * it is missing.
 */
using System.IO;
using Go.Utils.System;

namespace Go
{
    public class StorageHelper
    {
        private const string ApplicationDataFolder = @"Ralvavio\Go";
        private readonly string storageFolder;
        private readonly IFileSystem fileSystem;
        private string storagePath;

        public StorageHelper(string storageFolder, IFileSystem fileSystem)
        {
            this.storageFolder = storageFolder;
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// Computed on first access and cached, so a later change in what the program data path
        /// returns does not move the folder.
        /// </summary>
        public string StoragePath => storagePath ?? (storagePath = Path.Combine(DataPath, storageFolder));

        public bool Exists()
        {
            return fileSystem.PathExists(StoragePath);
        }

        public void Prepare()
        {
            if (Exists())
            {
                return;
            }

            // Read/write access is granted only when the folder is newly created here; a folder
            // that already exists keeps the permissions it has.
            fileSystem.CreateDirectory(StoragePath);
            fileSystem.GrantReadWriteToAllUsers(StoragePath);
        }

        private string DataPath => Path.Combine(fileSystem.GetProgramDataPath(), ApplicationDataFolder);
    }
}
