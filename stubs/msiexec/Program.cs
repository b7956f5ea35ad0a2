// Stand-in for Windows Installer (msiexec.exe), which this machine lacks. It does only what
// the installer step asks of it: "/X {code}" removes that product's Uninstall key from the
// registry (Mono keeps it under MONO_REGISTRY_PATH). Exits 0 on success, 1620 on bad arguments.
using System;
using Microsoft.Win32;

namespace MsiExecStandIn
{
    internal static class Program
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        private static int Main(string[] args)
        {
            var index = Array.FindIndex(args, a => a.Equals("/X", StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index + 1 >= args.Length)
                return 1620;

            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                localKey.DeleteSubKeyTree(UninstallKey + args[index + 1], false);
            }
            Console.WriteLine("Removed " + args[index + 1]);
            return 0;
        }
    }
}
