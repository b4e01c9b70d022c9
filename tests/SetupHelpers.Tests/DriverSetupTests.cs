/*
 * Runs DriverSetup.exe through the installer host under Mono in a fresh folder. It checks that at
 * UI level 5 the driver archive is unpacked and its chooser started, that without a UI level or at
 * level 2 nothing is unpacked, and that a missing archive makes the install exit with 1.
 */
using System.IO;
using Xunit;

namespace SetupHelpers.Tests
{
    public class DriverSetupTests
    {
        /// <summary>
        /// DriverSetup in a folder of its own, with the driver archive beside it when asked; the
        /// archive's chooser is UsbDriverSetup, which shows its usage when started alone.
        /// </summary>
        static string Setup(bool withArchive)
        {
            var dir = Run.Folder("DriverSetup.exe", "Telerik.Windows.Zip.dll");
            if (withArchive)
            {
                // The archive holds the folder entry inf/, inf/usb.inf containing "driver", and
                // dp-chooser.exe, which is a copy of UsbDriverSetup.exe.
                Run.Zip(Path.Combine(dir, "usb_driver", "usb_driver.zip"), "inf/", "", "inf/usb.inf", "driver",
                    "dp-chooser.exe", File.ReadAllBytes(Path.Combine(Run.BinDir, "UsbDriverSetup.exe")));
            }
            return dir;
        }

        [Fact]
        public void InstallUnpacksTheDriverAndStartsTheChooser()
        {
            var dir = Setup(true);
            var (code, output) = Run.Installer(dir, "DriverSetup.exe", "/UI_LEVEL=5");
            Assert.True(code == 0, output);
            Assert.Equal("driver", File.ReadAllText(Path.Combine(dir, "usb_driver", "inf", "usb.inf")));
            // The text is the chooser's usage output, which shows that the chooser was started.
            Assert.Contains("Invalid arguments", output);
        }

        [Fact]
        public void WithoutUiLevelOrAtLevelTwoNothingIsUnpacked()
        {
            // The first run passes no options and the second passes only /UI_LEVEL=2; both must
            // exit 0 and leave no inf folder.
            foreach (var options in new[] { new string[0], new[] { "/UI_LEVEL=2" } })
            {
                var dir = Setup(true);
                var (code, output) = Run.Installer(dir, "DriverSetup.exe", options);
                Assert.True(code == 0, output);
                Assert.False(Directory.Exists(Path.Combine(dir, "usb_driver", "inf")));
            }
        }

        [Fact]
        public void WithoutTheArchiveTheInstallFails()
        {
            var (code, output) = Run.Installer(Setup(false), "DriverSetup.exe", "/UI_LEVEL=5");
            // Exit code 1 and the unzipper's failure text show that the missing archive stopped
            // the install.
            Assert.Equal(1, code);
            Assert.Contains("DriverSetup.Unzipper failed", output);
        }
    }
}
