using System.IO;
using Microsoft.Win32;
using Xunit;
using SnagitBA;

namespace Tests
{
    /// <summary>The installer step, run as the installer runs it, against the registry under MONO_REGISTRY_PATH.</summary>
    public class ExtraStepsTests
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private static readonly string ExtraSteps = Path.Combine(TestSupport.RepoRoot, "tests", "bin", "Debug", "net48", "ExtraSteps.exe");
        private static readonly string MsiExecDir = Path.Combine(TestSupport.RepoRoot, "stubs", "msiexec", "bin", "Debug", "net48");
        private static readonly string SystemPath = "/usr/bin:/bin";

        private static RegistryKey Hklm()
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        }

        private static void SetUpEarlierVersions()
        {
            using (var hklm = Hklm())
            {
                // Deleting first, with missing keys ignored, means keys left by an earlier test or
                // run cannot change the outcome.
                foreach (var code in new[] { Constants.ProductCode12_1_1, Constants.ProductCode12_2_2, Constants.ProductCode12_3 })
                    hklm.DeleteSubKeyTree(UninstallKey + code, false);
                using (var key = hklm.CreateSubKey(UninstallKey + Constants.ProductCode12_1_1)) key.SetValue("UninstallString", "msiexec /X");
                using (var key = hklm.CreateSubKey(UninstallKey + Constants.ProductCode12_3)) key.SetValue("UninstallString", "msiexec /X");
                // This product gets no UninstallString, so the install test expects it to survive
                // while the other two are removed.
                using (var key = hklm.CreateSubKey(UninstallKey + Constants.ProductCode12_2_2)) key.SetValue("DisplayName", "no uninstall string");
            }
        }

        private static bool IsPresent(string code)
        {
            using (var hklm = Hklm())
            using (var key = hklm.OpenSubKey(UninstallKey + code))
                return key != null;
        }

        [Fact]
        public void Install_RemovesEachEarlierVersionThatHasAnUninstallString()
        {
            SetUpEarlierVersions();

            var exitCode = TestSupport.RunProgram(ExtraSteps, "ExtraStepsState=install", MsiExecDir + ":" + SystemPath);

            Assert.Equal(0, exitCode);
            Assert.False(IsPresent(Constants.ProductCode12_1_1));
            Assert.False(IsPresent(Constants.ProductCode12_3));
            Assert.True(IsPresent(Constants.ProductCode12_2_2));
        }

        [Fact]
        public void Install_ExitsOneWhenMsiexecCannotBeStarted()
        {
            SetUpEarlierVersions();

            var exitCode = TestSupport.RunProgram(ExtraSteps, "ExtraStepsState=install", SystemPath);

            Assert.Equal(1, exitCode);
            Assert.True(IsPresent(Constants.ProductCode12_1_1));
        }

        [Theory]
        [InlineData("ExtraStepsState=repair")]
        [InlineData("ExtraStepsState=install=now")]
        public void OtherStatesAndMalformedArguments_RemoveNothing(string arguments)
        {
            SetUpEarlierVersions();

            var exitCode = TestSupport.RunProgram(ExtraSteps, arguments, MsiExecDir + ":" + SystemPath);

            Assert.Equal(0, exitCode);
            Assert.True(IsPresent(Constants.ProductCode12_1_1));
            Assert.True(IsPresent(Constants.ProductCode12_3));
        }
    }
}
