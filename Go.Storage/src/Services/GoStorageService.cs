/*
 * Exposes application settings as static properties over one shared repository. By default that
 * repository is built on first use as a JSON map kept in the text file "go" inside the "Storage"
 * folder, wrapped in a FailSafeRepository. Numeric and boolean settings are stored as text and
 * parsed on read, falling back to a default when parsing fails.
 */
using Go.Storage.Repositories;
using Go.Storage.Repositories.FileSystem;
using Go.Utils.System;

namespace Go.Storage.Services
{
    public static class GoStorageService
    {
        private const string StorageFolder = "Storage";
        private const string RepositoryName = "go";

        private static IRepository repoInstance;

        internal static IRepository Repository
        {
            get { return repoInstance ?? (repoInstance = CreateRepository()); }
            // Setting this replaces the repository that every property uses from then on.
            set { repoInstance = value; }
        }

        public static string StartUrl
        {
            get { return Repository.GetStringValue("StartUrl"); }
            set { Repository.Save("StartUrl", value); }
        }

        public static string DeviceUuid
        {
            get { return Repository.GetStringValue("DeviceUuid"); }
            set { Repository.Save("DeviceUuid", value); }
        }

        public static double XPoint
        {
            get
            {
                var x = Repository.GetStringValue("XPoint");
                // A failed parse leaves xPoint at 0, so a missing or malformed value reads as 0.
                // Both ToString and TryParse use the current culture, so a value written under one
                // culture may not parse under another.
                double.TryParse(x, out var xPoint);
                return xPoint;
            }
            set { Repository.Save("XPoint", value.ToString()); }
        }

        public static double YPoint
        {
            get
            {
                var y = Repository.GetStringValue("YPoint");
                double.TryParse(y, out var yPoint);
                return yPoint;
            }
            set { Repository.Save("YPoint", value.ToString()); }
        }

        public static bool BadgeEnabled
        {
            get
            {
                var b = Repository.GetStringValue("BadgeEnabled");
                // A missing value means enabled; an unparseable one such as "yes" leaves
                // badgeEnabled false.
                if (string.IsNullOrEmpty(b))
                {
                    return true;
                }

                bool.TryParse(b, out var badgeEnabled);
                return badgeEnabled;
            }
            set { Repository.Save("BadgeEnabled", value.ToString()); }
        }

        private static IRepository CreateRepository()
        {
            var textFileRepository = new TextFileRepository(StorageFolder, new FileSystem());
            return new FailSafeRepository(
                new JsonRepository(RepositoryName, textFileRepository));
        }
    }
}
