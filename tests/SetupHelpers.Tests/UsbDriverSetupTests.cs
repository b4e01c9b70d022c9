/*
 * Runs the USB driver setup program under Mono, with a small shell script as the driver chooser.
 * The script leaves a "started" file when it runs, so each test can tell whether the chooser was
 * launched. No arguments must fail with usage text, a second argument of 1 must skip the chooser,
 * and 0 must start it.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SetupHelpers.Tests
{
    public class UsbDriverSetupTests
    {
        static readonly string Program = Path.Combine(Run.BinDir, "UsbDriverSetup.exe");

        /// <summary>
        /// A driver chooser that leaves a "started" file beside itself.
        /// </summary>
        static string Chooser(string dir)
        {
            var chooser = Path.Combine(dir, "dp-chooser.sh");
            File.WriteAllText(chooser, "#!/bin/sh\necho started > \"" + Path.Combine(dir, "started") + "\"\n");
            // The script must be executable before the program can start it, and WaitForExit keeps
            // the chmod from racing the test.
            Process.Start("chmod", "+x \"" + chooser + "\"").WaitForExit();
            return chooser;
        }

        [Fact]
        public void WithoutArgumentsItShowsUsageAndFails()
        {
            var (code, output) = Run.Mono(Run.BinDir, Program);
            Assert.Equal(1, code);
            Assert.Contains("Invalid arguments", output);
        }

        [Fact]
        public void SecondArgumentOneSkipsTheInstallation()
        {
            var dir = Run.Folder();
            var (code, output) = Run.Mono(dir, Program, Chooser(dir), "1");
            Assert.Equal(0, code);
            Assert.Contains("skipped", output);
            Assert.False(File.Exists(Path.Combine(dir, "started")));
        }

        [Fact]
        public void StartsTheGivenInstaller()
        {
            var dir = Run.Folder();
            var (code, output) = Run.Mono(dir, Program, Chooser(dir), "0");
            Assert.Equal(0, code);
            Assert.True(File.Exists(Path.Combine(dir, "started")), output);
        }
    }
}
