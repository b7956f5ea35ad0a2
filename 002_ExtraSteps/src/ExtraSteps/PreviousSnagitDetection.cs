/*
 * Removes earlier installs of the product before a new one. Each product code in a fixed list is
 * checked under the machine-wide uninstall registry key for an UninstallString value. Only if that
 * value is found does msiexec run to remove the product silently. Codes are tried in list order,
 * and the first failed uninstall stops the run and yields false. A code with no registry entry
 * counts as success.
 */
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using SnagitBA;

namespace ExtraSteps
{
    internal static class PreviousSnagitDetection 
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; the trailing backslash lets a product code be appended
        /// directly to form the product's subkey path.
        /// </summary>
        private const string HKLMUninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// Tried in this order by DetectAndUninstallPreviousVersions, so a failure on an earlier
        /// code leaves later codes untouched.
        /// </summary>
        private static string[] PreviousSnagitVersions =
            {
                Constants.ProductCode12_1_1,
                Constants.ProductCode12_2_2,
                Constants.ProductCode12_3
            };

        /// <summary>
        /// Starts true so the result is true when nothing fails; e.g. if the second code's msiexec
        /// exits nonzero, the loop breaks, the third code is never tried, and false is returned.
        /// </summary>
        public static bool DetectAndUninstallPreviousVersions()
        {
            bool result = true;
            foreach (var version in PreviousSnagitVersions)
            {
                result = RunMsiExecUninstall(version);

                if (result == false)
                {
                    break;
                }
            }

            return result;
        }

        private static bool CheckForUninstallString(string productCode)
        {
            // The 32-bit registry view is where uninstall entries for 32-bit installs appear on
            // 64-bit Windows.
            RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) ??
                                   RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            using (localKey)
            {
                using (RegistryKey productRegKey =
                    localKey.OpenSubKey(HKLMUninstallRegKey + productCode))
                {
                    // A missing subkey means the product is not registered, so false falls
                    // through.
                    if (productRegKey != null)
                    {
                        var productValues = productRegKey.GetValueNames().ToList();
                        // Only the presence of the value name is checked; its content is never
                        // read.
                        if (productValues.Contains("UninstallString"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool RunMsiExecUninstall(string productCode)
        {
            try
            {
                // With no uninstall entry the method skips to return true, treating an absent
                // product as already removed.
                if (CheckForUninstallString(productCode))
                {
                    using Process msiexecProcess = new Process();

                    msiexecProcess.StartInfo.FileName = "msiexec.exe";
                    // /X uninstalls the product with this code and /qn runs it with no user
                    // interface, so nothing prompts the user.
                    msiexecProcess.StartInfo.Arguments = "/X " + productCode + " /qn";

                    msiexecProcess.StartInfo.UseShellExecute = false;

                    // Assume only admin installs, since that's what we need to uninstall anyway.
                    msiexecProcess.StartInfo.Verb = "runas";

                    // Start this as a child process to ensure handles for the current (child) process are valid.
                    // If Windows Installer tries to spawn an "Update Blocker" EXE, then it needs valid handles.
                    msiexecProcess.Start();
                    // Waiting makes ExitCode readable and keeps the uninstalls strictly one after
                    // another.
                    msiexecProcess.WaitForExit();

                    // Any nonzero exit code counts as failure.
                    if (msiexecProcess.ExitCode != 0)
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                // Failures from registry access or process start become false instead of
                // propagating to Main.
                return false;
            }

            return true;
        }
    }
}
