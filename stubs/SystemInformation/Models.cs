// Stand-in for the maker's SystemInformation library: the WMI models that Go.Utils.SystemInfo
// reads, each with a few properties of its WMI class.
namespace SystemInformation.WMI.Models
{
    [WMIClass("Win32_DiskDrive")]
    public class DiskDrive : IWMIClass
    {
        public string Model { get; set; }
        public string InterfaceType { get; set; }
        public ulong Size { get; set; }
    }

    [WMIClass("Win32_PhysicalMemory")]
    public class PhysicalMemory : IWMIClass
    {
        public string Manufacturer { get; set; }
        public ulong Capacity { get; set; }
        public uint Speed { get; set; }
    }

    [WMIClass("Win32_Printer")]
    public class Printer : IWMIClass
    {
        public string Name { get; set; }
        public bool Default { get; set; }
    }

    [WMIClass("Win32_Processor")]
    public class Processor : IWMIClass
    {
        public string Name { get; set; }
        public uint NumberOfCores { get; set; }
        public uint MaxClockSpeed { get; set; }
    }

    [WMIClass("Win32_SoundDevice")]
    public class SoundDevice : IWMIClass
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
    }

    [WMIClass("Win32_StartupCommand")]
    public class StartupCommand : IWMIClass
    {
        public string Name { get; set; }
        public string Command { get; set; }
        public string Location { get; set; }
    }

    [WMIClass("Win32_VideoController")]
    public class VideoController : IWMIClass
    {
        public string Name { get; set; }
        public uint CurrentHorizontalResolution { get; set; }
        public uint CurrentVerticalResolution { get; set; }
    }

    [WMIClass("Win32_OperatingSystem")]
    public class OperatingSystem : IWMIClass
    {
        public string Caption { get; set; }
        public string Version { get; set; }
        public string OSArchitecture { get; set; }
    }

    [WMIClass("AntiVirusProduct", @"root\SecurityCenter2")]
    public class AntiVirusProduct : IWMIClass
    {
        public string DisplayName { get; set; }
        public uint ProductState { get; set; }
    }
}
