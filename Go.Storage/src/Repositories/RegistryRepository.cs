using Microsoft.Win32;

namespace Go.Storage.Repositories
{
    /// <summary>
    /// Reads and writes string values under SOFTWARE\company\product in a registry root chosen by
    /// subclasses. Reading returns null when the key is missing or the value is not a string.
    /// Saving creates the product key beneath SOFTWARE when it does not yet exist.
    /// </summary>
    public abstract class RegistryRepository : IRepository
    {
        protected abstract RegistryKey RootKey { get; }
        protected abstract string CompanyName { get; }
        protected abstract string ProductName { get; }

        public string GetStringValue(string name)
        {
            using (var regSoftware = RootKey.OpenSubKey(GetFullProductKey()))
            {
                return regSoftware?.GetValue(name) as string;
            }
        }

        public void Save(string name, string value)
        {
            var regSoftware = RootKey.OpenSubKey(GetFullProductKey(), true);
            if (regSoftware == null)
            {
                using (var software = RootKey.OpenSubKey(@"SOFTWARE", true))
                {
                    // CreateSubKey also creates the company key if it is missing, and the handle
                    // is closed at once because the key is reopened writable below.
                    software.CreateSubKey(GetProductKey()).Close();
                }
                regSoftware = RootKey.OpenSubKey(GetFullProductKey(), true);
            }
            using (regSoftware)
            {
                regSoftware.SetValue(name, value);
            }
        }

        private string GetProductKey()
        {
            return $@"{CompanyName}\{ProductName}";
        }

        private string GetFullProductKey()
        {
            return $@"SOFTWARE\{GetProductKey()}";
        }
    }
}
