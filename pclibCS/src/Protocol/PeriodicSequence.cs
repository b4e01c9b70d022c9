/*
 * Repeats a fixed list of transactions in rounds. Each Start builds a fresh Sequence from the
 * stored transactions and settings; when that Sequence reports all completed, the interval timer
 * restarts, and its tick stops the timer and calls Start again. The interval therefore runs from
 * the end of one round to the start of the next. A loss of connection stops the timer, and Cancel
 * ends the cycle for good.
 */
using pclibCS.External;
using pclibCS.Protocol.Transactions;
using System;

namespace pclibCS.Protocol
{
    public class PeriodicSequence : TransactionCollBase
    {
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();

        private ILnTimer _timer;
        private Sequence _sequence;
        private bool _stopOnError;
        private bool _cancelTimerReq;
        
        public Tunnel Tunnel { get; set; }

        public PeriodicSequence(bool stopOnError,
                      int msInterval,
                      AllTransCompletedEventHandler all_completed,
                      TranCompletedEventHandler tran_completed,                     
                      TranProgressChangedEventHandler tran_progress_changed,
                      ProgressChangedEventHandler progress_changed) : base(all_completed, tran_completed, tran_progress_changed, progress_changed)
        {
            AllTransCompleted = new AllTransCompletedEventHandler(all_completed);
            _stopOnError = stopOnError;
            // The timer comes from the protocol's factory and is not started here; the first round
            // begins only with an explicit Start.
            _timer = _processor._timerFactory.Create();
            _timer.MsInterval = msInterval;
            _timer.Run += new LnTimerRun(_timer_Tick);

            _processor.IsConnectedChanged += _processor_IsConnectedChanged;
        }

        void _processor_IsConnectedChanged(bool value)
        {
            if (value == false)
            {
                _timer.Stop();
            }
        }

        void _timer_Tick()
        {
            // Stopped before Start so that only one round runs at a time.
            _timer.Stop();
            Start();
        }

        public void Add(Transaction tran)
        {
            _logger.Debug("adding new transaction {0} to periodic sequence", tran.ToString());
            _transactions.Add(tran);
        }

        /// <summary>
        /// Each round copies the list, so transactions added after a round started take effect from
        /// the next Start.
        /// </summary>
        public void Start()
        {
            _logger.Debug("starting periodic sequence, count of transaction is {0}, interval is {1} ms", _transactions.Count, _timer.MsInterval);
            _sequence = new Sequence(_stopOnError,
                                     allTransCompleted, // _sequence on all completed starts timer
                                     TranCompleted,
                                     TranProgressChanged,
                                     null);

            _sequence.TargetId = TargetId;
            _sequence.BusyString = BusyString;
            _sequence.Tunnel = Tunnel;
            _sequence.RunBusyIndicator = RunBusyIndicator;           
            foreach (var item in _transactions)
            {
                _sequence.Add(item);
            }

            _sequence.Start();
        }

        public void Cancel()
        {            
            _logger.Debug("cancelling periodic sequence, count of transaction is {0}", _transactions.Count);
            if (!_sequence.IsCompleted) //if tunnel wasn't opened, sequence is already completed
            {
                _sequence.Cancel(); //if sequence wasn't completed
            }

            _timer.Stop();
            // The flag keeps a completion that arrives after cancellation from restarting the
            // timer.
            _cancelTimerReq = true;
            _processor.IsConnectedChanged -= _processor_IsConnectedChanged;
        }

        private void allTransCompleted(TransactionCollBase coll)
        {
            _logger.Debug("all transactions in periodic sequence are completed");
            AllCompleted();
            if (!_cancelTimerReq)
            {
                _timer.Start();
            }            
        }
    }
}
