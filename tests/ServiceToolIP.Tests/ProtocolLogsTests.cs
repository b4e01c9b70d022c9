/*
 * Exercises the protocol-logs repository and view model against the unit's files under /call_log.
 * Loading reads the RTSP and SIP log flags. Switching VoIP logging writes both flags. Showing a
 * log copies it into a local temporary file. Each test writes the files it needs before calling
 * the repository.
 */
using System;
using System.IO;
using System.Threading;
using AppLib;
using CentralModelLib.Tests;
using ServiceToolIP.Model;
using ServiceToolIP.ViewModel;
using Xunit;

namespace ServiceToolIP.Tests
{
    /// <summary>
    /// The protocol-logs page's jobs on the unit (the pclib stand-in): its VoIP log switches and
    /// the SIP and RTSP logs it opens.
    /// </summary>
    [Collection("Unit")]
    public class ProtocolLogsTests
    {
        private readonly UnitFixture _unit;
        /// <summary>
        /// xUnit makes a new test class instance for every test, so each test starts with a fresh
        /// repository.
        /// </summary>
        private readonly ProtocolLogsRepository _repo = new ProtocolLogsRepository();

        public ProtocolLogsTests(UnitFixture unit)
        {
            _unit = unit;
        }

        private RepositoryResultEventArgs Load()
        {
            return _unit.Wait<RepositoryResultEventArgs>(done =>
            {
                // Subscribes before LoadFromDevice starts, so the first RepoChanged result is not
                // missed.
                _repo.RepoChanged += (s, e) => done(e);
                _repo.LoadFromDevice(null);
            });
        }

        [Fact]
        public void LoadFromDevice_ReadsBothFlagsAndFallsBackToOffWhenOneIsMissing()
        {
            _unit.Write("/call_log/rtsp_log_enable", "1");
            _unit.Write("/call_log/sip_log_enable", "0");
            Assert.True(Load().Success);
            Assert.True(_repo.Model.RTSPLogEnabled);
            Assert.False(_repo.Model.SIPLogEnabled);

            _unit.Write("/call_log/sip_log_enable", "1");
            // With rtsp_log_enable missing, the load fails and both flags read off, even though
            // sip_log_enable now holds 1.
            File.Delete(_unit.Local("/call_log/rtsp_log_enable"));
            Assert.False(Load().Success);
            Assert.False(_repo.Model.RTSPLogEnabled);
            Assert.False(_repo.Model.SIPLogEnabled);
        }

        [Fact]
        public void SwitchingVoIPLoggingWritesBothFlagsToTheUnit()
        {
            _unit.Write("/call_log/rtsp_log_enable", "0");
            _unit.Write("/call_log/sip_log_enable", "0");
            var viewModel = new ProtocolLogsViewModel(_repo);

            // The setter runs on the unit's dispatcher, and the files are written asynchronously.
            _unit.Dispatcher.Post(() => viewModel.VoIPLoggingIsEnabled = true);
            // Polls up to 200 times 25 ms, about 5 seconds, until the SIP flag reads 1; the RTSP
            // flag is checked after that.
            for (int i = 0; i < 200 && _unit.Read("/call_log/sip_log_enable") != "1"; i++)
                Thread.Sleep(25);

            Assert.Equal("1", _unit.Read("/call_log/rtsp_log_enable"));
            Assert.Equal("1", _unit.Read("/call_log/sip_log_enable"));
            Assert.True(viewModel.VoIPLoggingIsEnabled);
        }

        [Fact]
        public void ShowingALogFetchesItIntoATemporaryFile()
        {
            _unit.Write("/call_log/sip.log", "REGISTER sip:unit");
            var sip = _unit.Wait<Tuple<bool, string>>(done => _repo.LoadSipLogs((ok, file) => done(Tuple.Create(ok, file))));
            Assert.True(sip.Item1);
            Assert.Equal("REGISTER sip:unit", File.ReadAllText(sip.Item2));

            // Without rtsp.log on the unit, the callback reports failure.
            File.Delete(_unit.Local("/call_log/rtsp.log"));
            var rtsp = _unit.Wait<Tuple<bool, string>>(done => _repo.LoadRtspLogs((ok, file) => done(Tuple.Create(ok, file))));
            Assert.False(rtsp.Item1);
        }
    }
}
