/*
 * Downloads the unit's log with LnLogsRepository and checks that each line is decoded into time,
 * level, group and message and announced through LnLogRecordsAdded. It then saves the records to a
 * file and reopens them in a second repository, which marks itself Opened. Finally a file that is
 * not a log and a unit with no log both load nothing.
 */
using System;
using System.IO;
using CentralModelLib.Repository;
using pclibCS.External;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class LnLogsRepositoryTests
    {
        /// <summary>
        /// The unit's log as the pclib stand-in holds it: time, level, group and message a line.
        /// </summary>
        public const string Log = "86400 1 0 system started\n86460 3 2 audio self test failed\n";

        private readonly UnitFixture _unit;

        public LnLogsRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void TheUnitsLogIsDownloadedDecodedSavedAndOpenedAgain()
        {
            _unit.Write("/log/ln_log.log", Log);
            var repo = new LnLogsRepository(_unit.LnMain);
            int added = 0;
            repo.LnLogRecordsAdded += (sender, e) => added = e.NewLnLogs.Count;

            Assert.True(_unit.Wait<bool>(repo.LoadFromDevice));

            Assert.Equal(2, added);
            var record = repo.Logs[1];
            // The second line's 86460 seconds is 1970-01-02 00:01 UTC, shown in local time.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 1, 0, DateTimeKind.Utc).ToLocalTime(), record.TimeProp);
            // Level 3 on that line reads as LN_LOG_LEVEL_ERR, and its group is 2.
            Assert.Equal(ELnLogLevel.LN_LOG_LEVEL_ERR, record.LevelProp);
            Assert.Equal(2, record.GroupIdProp);
            Assert.Equal("audio self test failed", record.MessageProp);
            // Only a repository filled from a file counts as opened, not one filled from the unit.
            Assert.False(repo.Opened);

            string file = Path.GetTempFileName();
            Assert.True(repo.SaveToFile(file));
            var opened = new LnLogsRepository(_unit.LnMain);
            Assert.True(opened.LoadFromFile(file));
            Assert.True(opened.Opened);
            Assert.Equal(2, opened.Logs.Count);

            // A file that is no log, and a unit that holds none, load nothing.
            File.WriteAllText(file, "not a log\n");
            Assert.False(opened.LoadFromFile(file));
            File.Delete(file);
            File.Delete(_unit.Local("/log/ln_log.log"));
            // A failed download returns false and keeps the two records already loaded.
            Assert.False(_unit.Wait<bool>(repo.LoadFromDevice));
            Assert.Equal(2, repo.Logs.Count);
        }
    }
}
