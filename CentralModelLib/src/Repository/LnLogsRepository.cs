using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppLib;
using CentralModelLib.Model;
using pclibCS.External;

namespace CentralModelLib.Repository
{
    public class LnLogsAddedEventArgs : EventArgs
    {
        /// <summary>
        /// All the records the repository holds, the new ones last.
        /// </summary>
        public IList<LnLogRecord> NewLnLogs { get; set; }
    }

    /// <summary>
    /// The unit's log, downloaded through pclib and decoded with the log format strings, or
    /// opened from a saved log file. Loading runs on a worker thread, which raises the events.
    /// </summary>
    public class LnLogsRepository : RepositoryBase
    {
        /// <summary>
        /// Format strings that decode the unit's log (group names and messages), named after
        /// pclib's fmtstr calls and their ini file argument. The tree does not place the file: it
        /// is looked for beside the program.
        /// </summary>
        public static readonly string FmtStrFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fmtstr.ini");

        private readonly LnMain _lnMain;
        private List<LnLogRecord> _logs = new List<LnLogRecord>();
        private string _logFileName;

        /// <summary>
        /// Reloads from the device while running, if connected; the interval is in milliseconds.
        /// </summary>
        public readonly System.Timers.Timer timer = new System.Timers.Timer(60000);

        public event EventHandler<LnLogsAddedEventArgs> LnLogRecordsAdded;
        public event EventHandler LnLogRecordsCleared;

        public LnLogsRepository(LnMain lnMain)
        {
            _lnMain = lnMain;
            timer.Elapsed += (sender, e) =>
            {
                if (_lnMain.IsConnected && !IsProcessing())
                    LoadFromDevice((Action<bool>)null);
            };
        }

        public IList<LnLogRecord> Logs
        {
            get { return _logs; }
        }

        /// <summary>
        /// True when the records come from a file rather than from the device.
        /// </summary>
        public bool Opened { get; private set; }

        /// <summary>
        /// Downloads and decodes the unit's log; done gets whether that succeeded.
        /// </summary>
        public void LoadFromDevice(Action<bool> done)
        {
            SetDoneAction((sender, e) =>
            {
                if (done != null)
                    done(e.Success);
            });
            Task.Factory.StartNew(() =>
            {
                string fileName = null;
                bool success = Externals.DownloadLogs(ref fileName) && Decode(fileName, false);
                Done(new RepositoryResultEventArgs { Success = success });
            });
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            LoadFromDevice(success =>
            {
                if (doneAction != null)
                    doneAction(this, new RepositoryResultEventArgs { Success = success });
            });
        }

        /// <summary>
        /// Opens a log saved by SaveToFile.
        /// </summary>
        public override bool LoadFromFile(string fileName)
        {
            return Decode(fileName, true);
        }

        /// <summary>
        /// Saves the log last downloaded or opened, as the unit wrote it.
        /// </summary>
        public override bool SaveToFile(string fileName)
        {
            try
            {
                File.Copy(_logFileName, fileName, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override void Reset()
        {
            Opened = false;
            SetLogs(new List<LnLogRecord>(), true);
            base.Reset();
        }

        public override void Dispose()
        {
            timer.Dispose();
        }

        private bool Decode(string fileName, bool opened)
        {
            LnLogMsg[] msgs = Externals.DecodeLogFromFile(fileName, FmtStrFileName);
            if (msgs == null)
                return false;

            // Reloads from the device only grow the list; a file, or a shorter log, starts it anew.
            bool clear = opened || Opened || msgs.Length < _logs.Count;
            _logFileName = fileName;
            Opened = opened;
            SetLogs(msgs.Select(m => new LnLogRecord(m)).ToList(), clear);
            return true;
        }

        private void SetLogs(List<LnLogRecord> logs, bool clear)
        {
            bool cleared = clear && _logs.Count > 0;
            _logs = logs;
            if (cleared && LnLogRecordsCleared != null)
                LnLogRecordsCleared(this, EventArgs.Empty);
            if (LnLogRecordsAdded != null)
                LnLogRecordsAdded(this, new LnLogsAddedEventArgs { NewLnLogs = _logs });
        }
    }
}
