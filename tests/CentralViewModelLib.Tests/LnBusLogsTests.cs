/*
 * Loads the unit's bus statistics from /proc/lnbus through LnBusLogsRepository and maps each row
 * to its named columns with LnBusLogsRowViewModel. The rows are then saved to a file and loaded
 * back. It also checks that a failed load keeps the rows already shown, and that opening a missing
 * file fails.
 */
using System.IO;
using System.Linq;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using CentralViewModelLib.LnBusLogs;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class LnBusLogsTests
    {
        /// <summary>
        /// Twenty column names. The header line becomes the repository's first row, which is why
        /// the rows are read from index 1.
        /// </summary>
        private const string Header = "unit,line,addr,txpkt,txbytes,rxpkt,rxbytes,E_crc,E_bufovf,E_break,E_frame,E_noise,E_overrun,txreq,rxreq,E_txreq,E_txretry,E_drop_req,E_drop_resp,E_drop_ack";

        private readonly UnitFixture _unit;

        public LnBusLogsTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void Statistics_ComeFromTheUnitIntoTheirColumns()
        {
            // The first data line holds 0..19, so each column shows its own index: txpkt is 3 and
            // E_drop_ack 19. The blank line is dropped, and the spaces after the second line's
            // commas are not kept in its values.
            _unit.Write("/proc/lnbus", Header + "\n" +
                string.Join(",", Enumerable.Range(0, 20)) + "\n\n" +
                "cu, 2, 7" + string.Concat(Enumerable.Repeat(",1", 17)) + "\n");
            var repo = new LnBusLogsRepository();

            var result = _unit.Wait(repo.LoadFromDevice);

            Assert.True(result.Success);
            var rows = repo.Rows.Skip(1).Select(r => new LnBusLogsRowViewModel(r)).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal("0", rows[0].unit);
            Assert.Equal("3", rows[0].txpkt);
            Assert.Equal("12", rows[0].E_overrun);
            Assert.Equal("19", rows[0].E_drop_ack);
            Assert.Equal("cu", rows[1].unit);
            Assert.Equal("2", rows[1].line);
            Assert.Equal("7", rows[1].addr);

            // Saved and opened again, the file gives the same rows.
            string file = Path.GetTempFileName();
            Assert.True(repo.SaveToFile(file));
            var opened = new LnBusLogsRepository();
            bool changed = false;
            // RepoChanged reports the outcome of a file load through e.Success.
            opened.RepoChanged += (s, e) => changed = e.Success;
            Assert.True(opened.LoadFromFile(file));
            Assert.True(changed);
            Assert.Equal(repo.Rows.Select(r => r.Values), opened.Rows.Select(r => r.Values));
            File.Delete(file);

            // A unit without statistics fails the load and keeps the rows shown.
            File.Delete(_unit.Local("/proc/lnbus"));
            Assert.False(_unit.Wait(repo.LoadFromDevice).Success);
            // The three rows are the header and the two data lines from the earlier load.
            Assert.Equal(3, repo.Rows.Count);
            // The saved file was deleted above, so opening it fails.
            Assert.False(opened.LoadFromFile(file));
        }
    }
}
