// Stand-in for the maker's SystemInformation library: the operating system and MAC address that
// WinDependencies reads.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using SystemInformation.WMI;

namespace SystemInformation
{
    public class SystemInformationProvider
    {
        private readonly IWMIQuerier<IWMIClass> querier;

        public SystemInformationProvider(IWMIQuerier<IWMIClass> querier)
        {
            this.querier = querier;
        }

        public Version GetOSVersion()
        {
            var operatingSystem = GetOperatingSystem();
            return operatingSystem == null ? Environment.OSVersion.Version : new Version(operatingSystem.Version);
        }

        public string GetOSName()
        {
            var operatingSystem = GetOperatingSystem();
            return operatingSystem == null ? Environment.OSVersion.Platform.ToString() : operatingSystem.Caption;
        }

        /// <summary>
        /// The address of the first network interface that is up and not a loopback.
        /// </summary>
        public string GetMacAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault();
        }

        /// <summary>
        /// Null where WMI does not answer, as under Mono.
        /// </summary>
        private WMI.Models.OperatingSystem GetOperatingSystem()
        {
            try
            {
                return querier.Get<WMI.Models.OperatingSystem>().FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
