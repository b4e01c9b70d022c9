using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLib;
using CentralModelLib.Model;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// The unit's bus statistics: the comma-separated lines of /proc/lnbus, read from the unit or
    /// from a file and saved to a file as they are. Rows keeps every line, the column names
    /// first. Listeners learn of each load through RepoChanged.
    /// </summary>
    public class LnBusLogsRepository : RepositoryBase
    {
        private const string REMOTE_FILE = "/proc/lnbus";

        public LnBusLogsRepository()
        {
            Rows = new List<LnBusLogRow>();
        }

        public List<LnBusLogRow> Rows { get; private set; }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            SetDoneAction(doneAction);
            string local = Path.GetTempFileName();
            var seq = new Sequence(true, coll =>
            {
                var e = new RepositoryResultEventArgs
                {
                    Success = coll.Success && Read(local),
                    DisconnectedByHost = coll.Transactions[0].ErrorSource == TransactionErrorSourceType.DisconnectedByHost
                };
                File.Delete(local);
                Done(e);
                OnRepoChanged(e);
            }) { TargetId = TargetId, Tunnel = TargetTunnel };
            seq.Add(new RecvFile(REMOTE_FILE, local));
            seq.Start();
        }

        public override bool LoadFromFile(string fileName)
        {
            bool success = Read(fileName);
            OnRepoChanged(new RepositoryResultEventArgs { Success = success });
            return success;
        }

        public override bool SaveToFile(string fileName)
        {
            try
            {
                File.WriteAllLines(fileName, Rows.Select(r => string.Join(",", r.Values)));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Reset()
        {
            Rows.Clear();
        }

        /// <summary>
        /// Replaces the rows with the file's non-blank lines; false, with the rows kept, when the
        /// file cannot be read.
        /// </summary>
        private bool Read(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception)
            {
                return false;
            }
            Rows = lines.Where(l => l.Trim().Length > 0)
                .Select(l => new LnBusLogRow(l.Split(',').Select(v => v.Trim()).ToList()))
                .ToList();
            return true;
        }
    }
}
