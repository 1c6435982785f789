/*
 * Registry repository rooted at HKEY_CURRENT_USER, under the company and product key names given
 * here.
 */
using Microsoft.Win32;

namespace Go.Storage.Repositories
{
    public class UserRepository : RegistryRepository
    {
        protected override RegistryKey RootKey
        {
            get { return Registry.CurrentUser; }
        }

        protected override string CompanyName
        {
            get { return "SyleLix"; }
        }

        protected override string ProductName
        {
            get { return "GoWin"; }
        }
    }
}
