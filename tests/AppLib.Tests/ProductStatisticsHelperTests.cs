/*
 * Checks that StatsHelper, given a new temporary folder and TurnOn set, installs an enabled opt-in
 * config that ProductStatistics reads back, together with a URL file, and that Uninstall later
 * leaves that folder with no files.
 */
using System;
using System.IO;
using ProductStatisticsHelper;
using Xunit;

namespace AppLib.Tests
{
    public class ProductStatisticsHelperTests
    {
        [Fact]
        public void Install_WritesTheOptInAndUrl_UninstallRemovesAll()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Product", "App");
            var helper = new StatsHelper { AppDataPath = folder, TurnOn = true };

            helper.Install();

            bool enabled;
            Assert.True(ProductStatistics.DeserializeConfig(folder, out enabled));
            Assert.True(enabled);
            Assert.True(File.Exists(ProductStatistics.GetConfigUrlFilePath(folder)));

            // An empty stats config is written first, so Uninstall has that file to delete as
            // well; the empty folder listing that follows shows it went with the rest.
            File.WriteAllText(ProductStatistics.GetStatsConfig(folder), "");
            helper.Uninstall();

            Assert.Empty(Directory.GetFiles(folder));
            Assert.False(ProductStatistics.DeserializeConfig(folder, out enabled));
            Assert.False(enabled);
        }
    }
}
