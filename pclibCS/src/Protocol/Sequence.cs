/*
 * Collection that runs its transactions one at a time in list order. OnTranCompleted advances the
 * current index and starts the next transaction. After the last one, or after the first error when
 * stopOnError is set, it marks the sequence removable instead. ProcessTransactions hands
 * DpProtocol.Process a one-element list holding only the current transaction, so only that one is
 * polled.
 */
using pclibCS.External;
using System;
using System.Collections.Generic;

namespace pclibCS.Protocol
{
    public class Sequence : TransactionsColl
    {
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();

        private bool _stopOnError;
        private List<Transaction> _runningTransactions; // collection for return value (need return only one element)
        /// <summary>
        /// Index into _transactions of the transaction now running; it starts at 0 and only grows.
        /// </summary>
        private int _runningTransaction;


        public Sequence(bool stopOnError,
                      AllTransCompletedEventHandler all_completed,
                      TranCompletedEventHandler tran_completed,
                      TranProgressChangedEventHandler tran_progress_changed,
                      ProgressChangedEventHandler progress_changed)
            : base(all_completed, tran_completed, tran_progress_changed, progress_changed)
        {
            _stopOnError = stopOnError;
            _runningTransaction = 0;
            _runningTransactions = new List<Transaction>();
            // Slot 0 is pre-filled so later calls can overwrite it instead of adding.
            _runningTransactions.Add(null);
        }

        /// <summary>
        /// Convenience overload with no group progress handler; stopOnError defaults to true.
        /// </summary>
        public Sequence(bool stopOnError = true,
                      AllTransCompletedEventHandler allTransDone = null,
                      TranCompletedEventHandler tranDone = null,
                      TranProgressChangedEventHandler tranProgress = null)
            : this(stopOnError, allTransDone, tranDone, tranProgress, null)
        {
        }

        // jeden transakce v seq. skoncila
        internal override void OnTranCompleted(Transaction tran, bool error, TransactionErrorSourceType errorType)
        {
            _logger.Debug("transaction complete {0}, error {1}", tran.ToString(), error);

            // The base notification goes out before anything else happens, so handlers see this
            // transaction's result before the next one is started.
            base.OnTranCompleted(tran, error, errorType); //send tran completed

            if (error && _stopOnError)
            {
                CanBeRemoved = true;
                return;
            }
            
            // Example: with 3 transactions, completing index 1 moves to 2 and starts it;
            // completing index 2 moves to 3, which equals the count, so the sequence becomes
            // removable.
            _runningTransaction++;
            if (_runningTransaction < _transactions.Count)
            {
                bool ret = StartTran();
                if (!ret)
                {
                    // tran wasn't started
                    SetCompleted(_transactions[_runningTransaction], true, true, TransactionErrorSourceType.TransactionError);
                }
            }          
            else
            {
                CanBeRemoved = true;
            } 
        }

        public void Start()
        {
            // With a TargetId, the first transaction starts only after TunnelOpened; with a
            // Tunnel, its id is copied first.
            if (TargetId != null && TunnelId != Transaction.INVALID_TUNNEL_ID) //only one can be setted
            {
                throw new Exception("TargetId and TunnelId cannot be set at once");
            }

            if (TargetId != null)
            {
                OpenTunnel(); 
            }
            else if (Tunnel != null)
            {
                TunnelId = Tunnel.TunnelId;
                StartAll();
            }
            else
            {
                StartAll();               
            }
        }

        private void StartAll()
        {           
            StartInternal();
            // Starting after TunnelOpened uses the current index, which is still 0 on a first run.
            _runningTransactions[0] = _transactions[_runningTransaction];            
            if (!StartTran())
            {
                // Reported as DisconnectedByHost while the protocol is offline, so callers can tell a
                // link loss from a device error.
                SetCompleted(_transactions[_runningTransaction], true, true, DpProtocol._instance.IsConnected ? TransactionErrorSourceType.TransactionError : TransactionErrorSourceType.DisconnectedByHost);
            }
        }

        internal override void TunnelOpened()
        {
            base.TunnelOpened();
            StartAll();
        }

        public override void Cancel()
        {
            if (IsCompleted)
            {
                _logger.Warn("completed transaction should not be canceled.");
                return;
            }

            _logger.Debug("transaction count is : {0}", _transactions.Count);
            _logger.Debug("running transaction is : {0}", _runningTransaction);
            _transactions[_runningTransaction].CancelRequest(); //zrusi pouze bezici... jiz ukoncene v base.cancel()
            base.Cancel();
        }

        /// <summary>
        /// Starts the current transaction under the protocol mutex so it cannot interleave with a
        /// Process pass, and returns the transaction's own start result.
        /// </summary>
        private bool StartTran()
        {
            _logger.Debug("Starting transaction of type {1} and idx : {0}", _runningTransaction, _transactions[_runningTransaction].ToString());
            DpProtocol._instance._mutex.WaitOne();
            bool ret = _transactions[_runningTransaction].Start();
            DpProtocol._instance._mutex.ReleaseMutex();

            return ret;
        }

        internal override List<Transaction> ProcessTransactions()
        {
            // Refreshed on every call so the list follows index advances.
            _runningTransactions[0] = _transactions[_runningTransaction];      
            return _runningTransactions;
        }
    }
}
