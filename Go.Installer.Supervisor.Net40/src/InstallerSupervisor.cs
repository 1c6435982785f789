/*
 * Sets up log4net from XML configuration, then starts the core supervisor.
 */
using Go.Installer.Supervisor.Core;

namespace Go.Installer.Supervisor.Net40
{
    class InstallerSupervisor
    {
        /// <summary>
        /// Not inlined, so its dependencies load only after Main attaches the resolve handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Start()
        {
            log4net.Config.XmlConfigurator.Configure();
            Go.Installer.Supervisor.Core.Supervisor.Start();
        }
    }
}
