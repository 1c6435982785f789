// Stand-in for the light installer, a WiX Burn bundle that runs on Windows only: it writes a log in
// Burn's format into the temporary folder, with the times of its own run, and exits with the code
// that GO_LIGHT_INSTALLER_EXIT_CODE sets (0 when unset).
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace GoLightInstaller
{
    public static class Program
    {
        private const string Package = "GoRalvavio";
        private static StreamWriter log;

        public static int Main()
        {
            var exitCode = int.Parse(Environment.GetEnvironmentVariable("GO_LIGHT_INSTALLER_EXIT_CODE") ?? "0");
            var result = exitCode == 0 || exitCode == 3010 ? "0x0" : "0x80070643";
            var path = Path.Combine(Path.GetTempPath(), "Go_Light_Installer_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log");

            using (log = new StreamWriter(path))
            {
                Write("i001", "Burn v3.11.2.4516, Windows v10.0 (Build 19045: Service Pack 0), path: " + Assembly.GetEntryAssembly().Location);
                Write("i100", "Detect begin, 1 packages");
                Write("i199", "Detect complete, result: 0x0");
                Write("i200", "Plan begin, 1 packages, action: Install");
                Write("i299", "Plan complete, result: 0x0");
                Write("i300", "Apply begin");
                Write("i338", "Acquiring package: " + Package + ", payload: " + Package + ", download from: http://localhost/" + Package + ".msi");
                Write("i305", "Verified acquired payload: " + Package + " at path: " + Path.GetTempPath() + Package + ".msi, moving to: " + Package + ".msi.");
                Write("i301", "Applying execute package: " + Package + ", action: Install, path: " + Package + ".msi");
                if (result != "0x0")
                {
                    Write("e000", "Error " + result + ": Failed to install MSI package.");
                }
                Write("i319", "Applied execute package: " + Package + ", result: " + result + ", restart: None");
                Write("i399", "Apply complete, result: " + result + ", restart: None, ba requested restart:  No");
                Write("i007", "Exit code: 0x" + exitCode.ToString("x") + ", restarted: No");
            }

            return exitCode;
        }

        /// <summary>
        /// Burn's prefix: [process:thread][local time] and the message id; each step takes a second.
        /// </summary>
        private static void Write(string id, string message)
        {
            var process = Process.GetCurrentProcess().Id % 0x10000;
            var thread = Thread.CurrentThread.ManagedThreadId % 0x10000;
            log.WriteLine(string.Format("[{0:X4}:{1:X4}][{2:yyyy-MM-ddTHH:mm:ss}]{3}: {4}", process, thread, DateTime.Now, id, message));
            Thread.Sleep(1000);
        }
    }
}
