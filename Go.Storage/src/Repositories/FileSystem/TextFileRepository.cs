/*
 * Stores each named value as a text file in a prepared storage folder. Read failures, including a
 * missing file, return an empty string, and write failures are logged and dropped, so callers
 * never see an exception.
 */
using System;
using System.IO;
using log4net;

namespace Go.Storage.Repositories.FileSystem
{
    public class TextFileRepository : IRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TextFileRepository));

        private readonly StorageHelper storageHelper;

        public TextFileRepository(string storageFolder, Utils.System.IFileSystem fileSystem)
        {
            storageHelper = new StorageHelper(storageFolder, fileSystem);
            // The folder is created here, before any read or write, so Save can write into it.
            storageHelper.Prepare();
        }

        public string GetStringValue(string name)
        {
            var path = PathTo(name);
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Log.Warn($"Could not read file '{path}'", e);
                return string.Empty;
            }
        }

        public void Save(string name, string value)
        {
            var path = PathTo(name);
            try
            {
                File.WriteAllText(path, value);
            }
            catch (Exception e)
            {
                Log.Warn($"Could not write to file '{path}'", e);
            }
        }

        private string PathTo(string name)
        {
            // The name is used as a relative file name, so a name with separators reaches into
            // subfolders.
            return Path.Combine(storageHelper.StoragePath, name);
        }
    }
}
