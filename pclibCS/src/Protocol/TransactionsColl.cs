using System;
using System.Collections.Generic;
using System.Linq;
using pclibCS.External;
using pclibCS.Protocol.Transactions;

namespace pclibCS.Protocol
{
    /// <summary>
    /// A group the protocol polls: it holds the completion state, runs the tunnel to TargetId and
    /// reports progress. The group is complete once all its transactions are, or once a subclass
    /// marks it removable (a Sequence stopped on error).
    /// </summary>
    public abstract class TransactionsColl : TransactionCollBase, IDisposable
    {
        private bool _isCompleted;
        private bool _canBeRemoved;
        private bool _disposed;
        private TunelOpen _tunnelOpen;

        /// <summary>
        /// A tunnel opened beforehand, whose id the transactions use.
        /// </summary>
        public Tunnel Tunnel { get; set; }

        internal ushort TunnelId { get; set; }

        public bool IsCompleted
        {
            get { return _isCompleted; }
        }

        public int Progress { get; private set; }

        internal bool CanBeRemoved
        {
            get { return _canBeRemoved; }
            set
            {
                if (value && !_canBeRemoved)
                {
                    _canBeRemoved = _isCompleted = true;
                    SetProgress(100);
                    AllCompleted();
                }
            }
        }

        internal int RunningCount
        {
            get { return IsCompleted ? 0 : ProcessTransactions().Count(t => !t.IsCompleted); }
        }

        protected TransactionsColl(AllTransCompletedEventHandler all_completed,
                      TranCompletedEventHandler tran_completed,
                      TranProgressChangedEventHandler tran_progress_changed,
                      ProgressChangedEventHandler progress_changed)
            : base(all_completed, tran_completed, tran_progress_changed, progress_changed)
        {
        }

        public void Add(Transaction tran)
        {
            tran.ParentCollection = this;
            _transactions.Add(tran);
        }

        /// <summary>
        /// The transactions the protocol updates in this pass.
        /// </summary>
        internal virtual List<Transaction> ProcessTransactions()
        {
            return _transactions;
        }

        /// <summary>
        /// Hands the group's tunnel to its transactions and joins the protocol's polling.
        /// </summary>
        protected void StartInternal()
        {
            foreach (var tran in _transactions)
            {
                tran.TunnelId = TunnelId;
            }
            _processor.AddTransactionsColl(this);
        }

        protected void OpenTunnel()
        {
            _tunnelOpen = new TunelOpen(ELnTunnelPeerType.LN_DP_TUNNEL_PEER_TYPE_CU, TargetId.Value) { ParentCollection = this };
            if (!StartLocked(_tunnelOpen))
            {
                TunnelNotOpened();
            }
        }

        /// <summary>
        /// The tunnel request leaves the id registry, so a late callback for it is not taken for a
        /// second opening.
        /// </summary>
        internal virtual void TunnelOpened()
        {
            TunnelId = _tunnelOpen.NewTunnelId;
            _tunnelOpen.CancelRequest();
        }

        /// <summary>
        /// Every transaction fails with the tunnel's error; the first one is reported.
        /// </summary>
        internal void TunnelNotOpened()
        {
            if (IsCompleted)
            {
                return;
            }
            bool started = _tunnelOpen.Id != 0;
            int errorCode = started ? Externals.GetTransactionErrorCode(_tunnelOpen.Id) : _tunnelOpen.ErrorCode;
            string errorString = started ? Externals.GetTransactionErrorString(_tunnelOpen.Id) : null;
            if (started)
            {
                _tunnelOpen.CancelRequest();
            }
            for (int i = 0; i < _transactions.Count; i++)
            {
                Transaction tran = _transactions[i];
                tran.IsCompleted = tran.Error = true;
                tran.ErrorSource = TransactionErrorSourceType.TransactionError;
                tran.ErrorCode = errorCode;
                tran.ErrorString = errorString;
                if (i == 0 && TranCompleted != null)
                {
                    TranCompleted(tran, true, TransactionErrorSourceType.TransactionError);
                }
            }
            CanBeRemoved = true;
        }

        internal void SetProgress(int progress)
        {
            if (Progress != progress)
            {
                Progress = progress;
                if (ProgressChanged != null)
                {
                    ProgressChanged(this, progress);
                }
            }
        }

        internal void SetTranProgress(Transaction tran, int progress)
        {
            if (tran.Progress != progress)
            {
                tran.Progress = progress;
                if (TranProgressChanged != null)
                {
                    TranProgressChanged(tran, progress);
                }
            }
        }

        /// <summary>
        /// Does nothing unless completed is set and the transaction was still running.
        /// </summary>
        internal void SetCompleted(Transaction tran, bool completed, bool error, TransactionErrorSourceType errorSource)
        {
            if (!completed || tran.IsCompleted)
            {
                return;
            }
            tran.IsCompleted = true;
            tran.Error = error;
            tran.ErrorSource = errorSource;
            OnTranCompleted(tran, error, errorSource);
            if (_transactions.TrueForAll(t => t.IsCompleted))
            {
                CanBeRemoved = true;
            }
        }

        internal virtual void OnTranCompleted(Transaction tran, bool error, TransactionErrorSourceType errorType)
        {
            if (TranCompleted != null)
            {
                TranCompleted(tran, error, errorType);
            }
        }

        /// <summary>
        /// Stops the group without raising its completion: it leaves the protocol's polling and
        /// closes its own tunnel.
        /// </summary>
        public virtual void Cancel()
        {
            if (_tunnelOpen != null && TunnelId == Transaction.INVALID_TUNNEL_ID)
            {
                _tunnelOpen.CancelRequest();
            }
            _canBeRemoved = _isCompleted = true;
            _processor.RemoveTransactionsColl(this);
            Dispose();
        }

        /// <summary>
        /// Closes the tunnel the group opened to TargetId; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_tunnelOpen != null && TunnelId != Transaction.INVALID_TUNNEL_ID)
            {
                StartLocked(new TunelClose(TunnelId) { ParentCollection = this });
            }
        }

        private bool StartLocked(Transaction tran)
        {
            _processor._mutex.WaitOne();
            bool ret = tran.Start();
            _processor._mutex.ReleaseMutex();
            return ret;
        }
    }
}
