using System.Collections.Generic;

namespace pclibCS.Protocol
{
    /// <summary>
    /// Base of every group of transactions: the caller's handlers, the transactions and the
    /// target the group works on. The protocol instance must exist before a group is created.
    /// </summary>
    public abstract class TransactionCollBase
    {
        public delegate void AllTransCompletedEventHandler(TransactionCollBase coll);
        public delegate void TranCompletedEventHandler(Transaction tran, bool error, TransactionErrorSourceType errorSourceType);
        public delegate void TranProgressChangedEventHandler(Transaction tran, int progress);
        public delegate void ProgressChangedEventHandler(TransactionCollBase coll, int progress);

        protected AllTransCompletedEventHandler AllTransCompleted;
        protected TranCompletedEventHandler TranCompleted;
        protected TranProgressChangedEventHandler TranProgressChanged;
        protected ProgressChangedEventHandler ProgressChanged;

        protected List<Transaction> _transactions = new List<Transaction>();
        internal DpProtocol _processor;

        /// <summary>
        /// Id of the central unit to reach: the group opens a tunnel to it before its
        /// transactions start and closes it when they are done.
        /// </summary>
        public uint? TargetId { get; set; }
        public string BusyString { get; set; }
        public bool RunBusyIndicator { get; set; }

        public List<Transaction> Transactions
        {
            get { return _transactions; }
        }

        /// <summary>
        /// True when every transaction completed without error.
        /// </summary>
        public bool Success
        {
            get { return _transactions.TrueForAll(t => t.IsCompleted && !t.Error); }
        }

        protected TransactionCollBase(AllTransCompletedEventHandler all_completed,
                      TranCompletedEventHandler tran_completed,
                      TranProgressChangedEventHandler tran_progress_changed,
                      ProgressChangedEventHandler progress_changed)
        {
            AllTransCompleted = all_completed;
            TranCompleted = tran_completed;
            TranProgressChanged = tran_progress_changed;
            ProgressChanged = progress_changed;
            RunBusyIndicator = true;
            _processor = DpProtocol._instance;
        }

        protected void AllCompleted()
        {
            if (AllTransCompleted != null)
            {
                AllTransCompleted(this);
            }
        }
    }
}
