/*
 * Small helpers shared by the test classes: finding the repository root by its stubs folder,
 * making unique temporary folders, and running a built program under mono, with a given PATH, to
 * get its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    internal static class TestSupport
    {
        public static string RepoRoot
        {
            get
            {
                // Walks up from the test binaries' folder until a folder contains "stubs". If no
                // ancestor does, Parent becomes null at the root and the loop throws.
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string NewTempDir()
        {
            // The GUID's "N" form is 32 hex digits with no hyphens, so each name is unique;
            // nothing here removes the folder later.
            var dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs a built program under mono the way a caller starts it; returns its exit code.</summary>
        public static int RunProgram(string exe, string arguments, string path)
        {
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false };
            // The child's PATH is replaced, not extended, so only the programs in the given path
            // are found by name.
            info.EnvironmentVariables["PATH"] = path;
            using (var process = Process.Start(info))
            {
                // Blocks until the program exits, because ExitCode can only be read after that.
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
