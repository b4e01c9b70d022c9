/*
 * Collection that starts all its transactions together, optionally after a tunnel opens, and
 * cancels them together. Start checks the target and tunnel settings; with a TargetId it sends the
 * tunnel transaction first, and DpProtocol.Process later calls TunnelOpened, which runs StartAll.
 */
using pclibCS.External;
using System;

namespace pclibCS.Protocol
{
    public class Paralell : TransactionsColl
    {
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();

        public Paralell(AllTransCompletedEventHandler all_completed,
                      TranCompletedEventHandler tran_completed,
                      TranProgressChangedEventHandler tran_progress_changed,
                      ProgressChangedEventHandler progress_changed)
            : base(all_completed, tran_completed, tran_progress_changed, progress_changed)
        {

        }

        /// <summary>
        /// TargetId and a valid TunnelId are mutually exclusive; a Tunnel object only supplies its
        /// TunnelId before an immediate start.
        /// </summary>
        public void Start()
        {
            if (TargetId != null && TunnelId != Transaction.INVALID_TUNNEL_ID) //only one can be set
            {
                throw new Exception("TargetId and TunnelId cannot be set at once");
            }

            if (TargetId != null)
            {
                OpenTunnel(); 
                return;
            }
            else if (Tunnel != null)
            {
                TunnelId = Tunnel.TunnelId;
            }            

            StartAll();
        }

        private void StartAll()
        {           
            StartInternal();

            foreach (var tran in _transactions)
            {
                // Each start holds the protocol mutex so it cannot interleave with a Process pass.
                DpProtocol._instance._mutex.WaitOne();
                tran.Start();
                DpProtocol._instance._mutex.ReleaseMutex();
            }

            // An ErrorCode above OkErrorCode right after Start counts as a failed start. Such
            // transactions complete at once, as DisconnectedByHost while the protocol is offline.
            for (int i = _transactions.Count - 1; i >= 0; i--)
            {
                Transaction act_tran = _transactions[i];
                if (act_tran.ErrorCode > 0)
                {
                    SetCompleted(act_tran, true, true, DpProtocol._instance.IsConnected ? TransactionErrorSourceType.TransactionError : TransactionErrorSourceType.DisconnectedByHost);
                }
            }
        }

        internal override void TunnelOpened()
        {
            base.TunnelOpened();
            StartAll();
        }

        /// <summary>
        /// Every transaction, completed or not, gets a native cancel request before the base
        /// cancellation runs.
        /// </summary>
        public override void Cancel()
        {
            _logger.Debug("transaction count is : {0}", _transactions.Count);
            foreach (Transaction item in _transactions)
            {
                item.CancelRequest();
            }
            base.Cancel();
        }
    }
}
