/*
 * Starts a long sleep process, then runs the Restarter assembly under Mono with that process's id
 * and a shell script. It checks that the script runs only once the waited process is gone. The
 * script touches a mark file, so the mark's presence shows it ran.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Restarter.Tests
{
    public class RestarterTests
    {
        /// <summary>
        /// Restarter runs under Mono as the programs start it: the waited process, then a program that leaves a mark.
        /// </summary>
        [Fact]
        public void StartsTheProgramOnlyAfterTheProcessHasEnded()
        {
            var dir = Path.Combine(Path.GetTempPath(), "Restarter.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var mark = Path.Combine(dir, "started");
            var program = Path.Combine(dir, "program.sh");
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + mark + "'\n");
            // The script must be executable for the Restarter to start it.
            Process.Start("chmod", "+x '" + program + "'").WaitForExit();

            var waited = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
            var restarter = Process.Start(new ProcessStartInfo("mono",
                "\"" + typeof(Program).Assembly.Location + "\" " + waited.Id + " \"" + program + "\"") { UseShellExecute = false });

            // The Restarter is still running after a second, since the waited sleep lasts 30
            // seconds.
            Assert.False(restarter.WaitForExit(1000));
            Assert.False(File.Exists(mark));

            waited.Kill();
            Assert.True(restarter.WaitForExit(5000));
            // The script may still be running when the Restarter exits, so the mark is polled for
            // up to two seconds.
            for (int i = 0; i < 20 && !File.Exists(mark); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(mark));
            Directory.Delete(dir, true);
        }
    }
}
