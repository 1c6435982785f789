/*
 * Starts the supervisor after hooking assembly resolution, so dependencies the runtime cannot find
 * load from resources embedded in this executable.
 */
using System;
using System.Reflection;
using System.Linq;

namespace Go.Installer.Supervisor.Net40
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Must precede the Start call, or embedded dependencies could not be resolved.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
            InstallerSupervisor.Start();
        }

        private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            var requiredDllName = new AssemblyName(args.Name).Name + ".dll";
            // Suffix match: a request for log4net picks the first resource ending in log4net.dll.
            var resourceName = thisAssembly.GetManifestResourceNames().FirstOrDefault(s => s.EndsWith(requiredDllName));
            // Null tells the runtime the assembly was not found.
            if (string.IsNullOrEmpty(resourceName)) return null;

            using (var stream = thisAssembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null) return null;
                var assemblyData = new byte[stream.Length];
                stream.Read(assemblyData, 0, assemblyData.Length);
                return Assembly.Load(assemblyData);
            }
        }
    }
}
