/*
 * Registry repository rooted at HKEY_LOCAL_MACHINE, under the company and product key names given
 * here.
 */
using Microsoft.Win32;

namespace Go.Storage.Repositories
{
    public class MachineRepository : RegistryRepository
    {
        protected override RegistryKey RootKey
        {
            get { return Registry.LocalMachine; }
        }

        protected override string CompanyName
        {
            get { return "SyleLix SE"; }
        }

        protected override string ProductName
        {
            get { return "GoWin"; }
        }
    }
}
