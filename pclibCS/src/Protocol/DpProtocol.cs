/*
 * Singleton coordinator between the native communication layer (Externals) and the managed
 * transaction collections. Start opens the native link with a callback, and each update from it
 * queues Process on the supplied dispatcher. A non-dispatched 2 s timer polls the native state
 * and, on loss of link, runs a final Process pass, then Stop, then the DisconnectedByHost event.
 * Process, serialized by the shared mutex, polls the status and progress of the running
 * transactions in each registered collection. It then publishes connection state, counts, busy
 * flag, busy text and progress, and prunes removable collections. Once DbVersionMatched has been
 * called, it also handles host-initiated server transactions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using pclibCS.External;
using pclibCS.Generated;
using pclibCS.Protocol.ServerTransactions;
using pclibCS.Protocol.Transactions;
using SharedStrings;

namespace pclibCS.Protocol
{
    public class DpProtocol : System.ComponentModel.INotifyPropertyChanged
    {
        public delegate void IsConnectedChangedHandler(bool value);
        public delegate void DisconnectedByHostHandler();
        public delegate void BusyChangedHandler(bool value, string busyString);
        public delegate void BusyProgressChangedHandler(int busyProgress);
        
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lock object for ProcessServerTransactions, separate from the mutex, which Process
        /// already holds when it calls in.
        /// </summary>
        private object _key = new object();
        /// <summary>
        /// Registered transaction collections. Process walks them in list order,
        /// RemoveFinishedTransactions prunes those flagged CanBeRemoved, and Stop cancels and
        /// clears them. Adding and removing take the mutex only in sync mode (see LockMutex).
        /// </summary>
        private List<TransactionsColl> _transactionsGroups;
        /// <summary>
        /// Host-initiated transactions keyed by native id, each wrapped in a one-transaction
        /// Paralell so the collection machinery reports its progress and completion; entries leave
        /// the map once completed.
        /// </summary>
        private Dictionary<uint, Paralell> _serverTransactions;

        /// <summary>
        /// Read by collections; PeriodicSequence builds its interval timer from
        /// _processor._timerFactory.
        /// </summary>
        internal ILnTimerFactory _timerFactory;

        private ELnDpConnectionSettings _connection;
        /// <summary>
        /// Last values passed to OnBusyChanged; Start resets only the flag.
        /// </summary>
        private bool _lastBusyValue = false;
        private string _busyString;

        private bool _useDatabase;
        private GeneratedTables _tables;
        private ILnDispatcher _dispatcher;
        /// <summary>
        /// Polls the native state every 2000 ms on a non-dispatched timer; started only after a
        /// successful Start and stopped by Stop and Disconnect.
        /// </summary>
        private ILnTimer _disconnectTimer;

        public event IsConnectedChangedHandler IsConnectedChanged;
        public event DisconnectedByHostHandler DisconnectedByHost;
        public event BusyChangedHandler IsBusyChanged;
        public event BusyProgressChangedHandler BusyProgressChanged;
        public event TransactionCollBase.TranProgressChangedEventHandler ServerTranProgressChanged;
        public event TransactionCollBase.TranCompletedEventHandler ServerTranCompleted;

        // Declare the event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool _IsConnected;
        public bool IsConnected
        {
            get { return _IsConnected; }
            // IsConnectedChanged fires only when the value actually changes, but PropertyChanged
            // is raised on every assignment, so bindings also see repeated sets of the same value.
            set
            {
                bool changed = IsConnected != value;
                _IsConnected = value;
                if (changed) 
                {
                    if (IsConnectedChanged != null)
                    {
                        IsConnectedChanged(value);
                    }
                }
                NotifyPropertyChanged("IsConnected");
            }
        }

        private int _RunningTransactionCollsCount;
        public int RunningTransactionCollsCount
        {
            get { return _RunningTransactionCollsCount; }
            set
            {
                _RunningTransactionCollsCount = value;
                NotifyPropertyChanged("RunningTransactionCollsCount");
            }
        }

        private int _RunningTransactionsCount;
        public int RunningTransactionsCount
        {
            get { return _RunningTransactionsCount; }
            set
            {
                _RunningTransactionsCount = value;
                NotifyPropertyChanged("RunningTransactionsCount");
            }
        }

        private string _ConnectionString;
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set
            {
                _ConnectionString = value;
                NotifyPropertyChanged("ConnectionString");
            }
        }

        public bool UseDatabase
        {
            set { _useDatabase = value; }
            get { return _useDatabase; }
        }

        /// <summary>
        /// Process-wide singleton; Paralell and Sequence reach the mutex through it, so
        /// CreateInstance must run before any collection is started.
        /// </summary>
        internal static DpProtocol _instance;
        /// <summary>
        /// Serializes Process against transaction starts in the collections. A .NET Mutex is
        /// re-entrant for its owning thread, so Process can call RemoveFinishedTransactions, which
        /// may lock again, while holding it; each WaitOne needs a ReleaseMutex on the same thread.
        /// </summary>
        internal Mutex _mutex;
        
        /// <summary>
        /// Replaces any previous instance without stopping it; GetInstance returns null until this
        /// has been called.
        /// </summary>
        public static DpProtocol CreateInstance(ILnTimerFactory timer)
        {               
            _instance = new DpProtocol(timer);
            return _instance;
        }

        public static DpProtocol GetInstance()
        {           
            return _instance;            
        }

        /// <summary>
        /// Starts disconnected with sync mode off; the disconnect timer is wired here but is only
        /// started by a successful Start.
        /// </summary>
        private DpProtocol(ILnTimerFactory timer)            
        {
            _timerFactory = timer;
            _logger.Debug("");
            _disconnectTimer = timer.CreateNotDispatched();
            _disconnectTimer.MsInterval = 2000;
            _disconnectTimer.Run += new LnTimerRun(_disconnectTimer_Run);
            _transactionsGroups = new List<TransactionsColl>();
            _serverTransactions = new Dictionary<uint, Paralell>();
            _useDatabase = false;           
            IsConnected = false;
            _SyncVersion = false;
            _mutex = new Mutex();
        }

        /// <summary>
        /// Opens the native link and returns its result. Native updates arrive through
        /// TransactionUpdated and are marshalled onto the given dispatcher; the keep-alive values
        /// go straight to the native call.
        /// </summary>
        public bool Start(ELnDpConnectionSettings connection, uint keepAliveSendingPeriod, uint keepAliveTimeout, ILnDispatcher dispatcher)
        {
            if (connection == null)
            {
                pclibCSException.Throw("connection instance cannot be null.");
            }

            _connection = connection;
            _logger.Debug("pars : {0}", _connection.ToString());
            _dispatcher = dispatcher;
                       
            _lastBusyValue = false;
            // Server transactions stay ignored until DbVersionMatched is called again after this
            // Start.
            _dbVersionMatched = false;

            bool result = Externals.StartCommunication(_connection, keepAliveSendingPeriod, keepAliveTimeout, new ELnTransactionUpdated(TransactionUpdated));            
            
            if (result)
            {
                // Disconnect polling runs only when the link came up; a failed start leaves the
                // timer stopped.
                _disconnectTimer.Start();
            }

            // The table cache is fetched only in database mode; Stop clears it under the same
            // flag.
            if (_useDatabase)
            {
                _tables = GeneratedTables.GetInstance();
            }
            
            return result;
        }

        public void InterruptStart()
        {
            Externals.InterruptConnection();
        }

        /// <summary>
        /// Turns on locking in AddTransactionsColl, RemoveTransactionsColl, Stop and
        /// RemoveFinishedTransactions; nothing shown turns it off again.
        /// </summary>
        public void SetSyncVersion()
        {
            _SyncVersion = true;
        }

        /// <summary>
        /// Tears down in a fixed order: stop polling, cancel each incomplete group, clear the list,
        /// stop native communication, publish the disconnected state and zero counts, drop the
        /// static transaction registry and, in database mode, clear the tables.
        /// </summary>
        public void Stop()
        {
            _disconnectTimer.Stop();
            _logger.Info("Active transaction groups count : {0}", _transactionsGroups.Count);
            // Walks backwards and re-checks the bound in case cancelling a group shrinks the list
            // while the loop runs.
            for (int i = _transactionsGroups.Count - 1; i >= 0; i--)
            {
                if (i >= _transactionsGroups.Count) continue; //doesn't matter
                TransactionsColl grp = _transactionsGroups[i];
                if (!grp.IsCompleted)
                {
                    grp.Cancel();
                }
            }
            LockMutex();
            _transactionsGroups.Clear();
            UnlockMutex();
            Externals.StopCommunication();
            this.IsConnected = false;
            SolveState(ELnPclibState.DISCONNECTED);
            // Runs after the list was cleared, so both counts become 0.
            SolveInfo();
            SolveConnectionString(ELnPclibState.DISCONNECTED);
            // Empties the id-to-transaction registry so stale ids no longer resolve through
            // GetTransaction.
            Transaction.FlushTransactions();
            if (_useDatabase)
            {
                _tables.Clear(); 
            }
        }		

        internal void AddTransactionsColl(TransactionsColl group)
        {
            LockMutex();
            _logger.Debug("pars : {0}", group);
            _transactionsGroups.Add(group);
            UnlockMutex();
        }

        internal void RemoveTransactionsColl(TransactionsColl group)
        {
            LockMutex();
            _logger.Debug("pars : {0}", group);
            _transactionsGroups.Remove(group);
            UnlockMutex();
        }

        /// <summary>
        /// Gate for server-transaction processing; set by DbVersionMatched and reset by Start.
        /// </summary>
        private bool _dbVersionMatched;

        public void DbVersionMatched()
        {
            _dbVersionMatched = true;
        }

        private void OnBusyProgressChanged(int busyProgress)
        {
            if (BusyProgressChanged != null)
            {
                BusyProgressChanged(busyProgress);
            }
        }

        private void OnBusyChanged(bool isBusy, string busyString)
        {
            if (IsBusyChanged != null)
            {
                IsBusyChanged(isBusy, busyString);
            }
            _lastBusyValue = isBusy;
            _busyString = busyString;
        }

        /// <summary>
        /// Any native state other than DISCONNECTED counts as connected.
        /// </summary>
        private void SolveState(ELnPclibState state)
        {
            IsConnected = state != ELnPclibState.DISCONNECTED;   
       }

        /// <summary>
        /// RunningTransactionsCount is the sum of each group's RunningCount.
        /// </summary>
        private void SolveInfo()
        {
            RunningTransactionCollsCount = _transactionsGroups.Count;
            int count = 0;
            foreach (var item in _transactionsGroups)
            {
                count += item.RunningCount;
            }
            RunningTransactionsCount = count;           
        }

        /// <summary>
        /// For a CONNECTED state, builds the display string: empty for a COM link, otherwise
        /// address and port (address hostA and port 4000 give hostA:4000). Every other state sets
        /// it to null.
        /// </summary>
        private void SolveConnectionString(ELnPclibState state)
        {
            if (state == ELnPclibState.CONNECTED)
            {
                switch (_connection.type)
                {                        
                    case ELnDpConnectionType.COM:
                        ConnectionString = "";                        
                        break;
                    default:
                        ConnectionString = _connection.address + ":" + _connection.port;
                        break;
                }
            }
            else
            {
                ConnectionString = null;
            }            
        }

        /// <summary>
        /// The loop runs backwards so that RemoveAt does not skip the element after a removed one.
        /// </summary>
        private void RemoveFinishedTransactions()
        {
            LockMutex();
            for (int i = _transactionsGroups.Count - 1; i > -1; i--)
            {
                if (_transactionsGroups[i].CanBeRemoved)
                {
                    _transactionsGroups.RemoveAt(i);
                }
            }
            UnlockMutex();
        }

        /// <summary>
        /// Native callback. The data pointer is ignored and only the id is queued, so Process runs
        /// on the dispatcher thread with disconnectedByHost false.
        /// </summary>
        private void TransactionUpdated(uint transactionId, IntPtr ptr)
        {
            _dispatcher.BeginInvoke(this, new Action<uint?, bool>(Process), transactionId, false);
        }

        /// <summary>
        /// Runs on the timer's own thread, not the dispatcher, and only checks the native state.
        /// </summary>
        private void _disconnectTimer_Run()
        {
            if (Externals.GetState() == ELnPclibState.DISCONNECTED)
            {
                Disconnect();
            }
        }

        private void Disconnect()
        {
            _disconnectTimer.Stop();
            // One final pass with disconnectedByHost set, so transactions reported as CANCELED
            // complete with DisconnectedByHost as their error source before Stop cancels and clears the
            // groups.
            Process(null, true);
            _logger.Info("processor was disconnected");
            Stop();

            if (DisconnectedByHost != null)
            {
                // Raised through the dispatcher after Stop has already cleared the groups and set
                // IsConnected to false.
                _dispatcher.BeginInvoke(this, DisconnectedByHost, null);
            }
        }

        /// <summary>
        /// Main polling pass. With an id, it first checks tunnel open and close transactions whose
        /// parent has a TargetId, and for those returns at once. Otherwise it updates each running
        /// transaction of each incomplete group, derives group and overall progress, publishes
        /// state and busy values, prunes removable groups, then handles server transactions.
        /// </summary>
        internal void Process(uint? transactionId, bool disconnectedByHost)
        {
            // Holds the singleton mutex for the whole pass; every return path releases it.
            _instance._mutex.WaitOne();

            bool busyValue = false;
            string busyString = null;
            int runningGroupsCount = 0;
            float overallProgress = 0;
            int transactionsCount = 0;
            ELnPclibState pclibState = Externals.GetState();
            // Groups are processed while connected, and also while disconnected as long as groups
            // remain, which lets the final Disconnect pass complete them; other states skip group
            // processing.
            if (pclibState == ELnPclibState.CONNECTED || (pclibState == ELnPclibState.DISCONNECTED && _transactionsGroups.Count > 0))
            {
                // process only spec. tran
                if (transactionId != null)
                {
                    // Unknown ids yield null, which fails both type checks below and falls through
                    // to the full pass.
                    Transaction act_tran = Transaction.GetTransaction((uint)transactionId);
                    // Tunnel-open result: FINISHED stores the reply and lets the parent start its
                    // transactions via TunnelOpened, and ERROR calls TunnelNotOpened. Any other
                    // status waits for a later update.
                    if (act_tran is TunelOpen && act_tran.ParentCollection.TargetId != null)
                    {
                        ELnDpTransactionStatus status = Externals.GeTransactionStatus(act_tran.Id);
                        if (status == ELnDpTransactionStatus.FINISHED || status == ELnDpTransactionStatus.ERROR)
                        {
                            if (status == ELnDpTransactionStatus.FINISHED)
                            {
                                act_tran.Update(Externals.GetTransactionData(act_tran.Id), status);
                                act_tran.ParentCollection.TunnelOpened();
                            }
                            else
                            {
                                act_tran.ParentCollection.TunnelNotOpened();
                            }
                        }
                        _instance._mutex.ReleaseMutex();
                        return; //disable process of other transactions, continue in next step
                    }
                    
                    // Tunnel-close result: once FINISHED or ERROR, the close transaction is
                    // cancelled, which removes it from the registry and cancels it natively; a
                    // FINISHED reply is stored first.
                    if (act_tran is TunelClose && act_tran.ParentCollection.TargetId != null)
                    {
                        ELnDpTransactionStatus status = Externals.GeTransactionStatus(act_tran.Id);
                        if (status == ELnDpTransactionStatus.FINISHED || status == ELnDpTransactionStatus.ERROR)
                        {
                            if (status == ELnDpTransactionStatus.FINISHED)
                            {
                                act_tran.Update(Externals.GetTransactionData(act_tran.Id), status);
                            }
                            act_tran.Cancel();
                        }
                        _instance._mutex.ReleaseMutex();
                        return; //disable process of other transactions, continue in next step
                    }
                }

                if (_transactionsGroups.Count > 0)
                {                   
                    // Groups are disposed here but leave the list only later, in
                    // RemoveFinishedTransactions.
                    for (int j = 0; j < _transactionsGroups.Count; j++)
                    {
                        TransactionsColl grp = _transactionsGroups[j];
                        if (!grp.IsCompleted)
                        {
                            // Returns the transactions to poll; for a Sequence this is a
                            // one-element list holding its current transaction.
                            List<Transaction> runningTrans = grp.ProcessTransactions();

                            float act_all_progress = 0;
                            float act_tran_progress_sum = 0;
                            for (int i = 0; i < runningTrans.Count; i++)
                            {
                                Transaction tran = runningTrans[i];
                                int act_tran_progress = 0;
                                // Incomplete transactions are polled natively. Completed ones
                                // count as 100 only in a Paralell, so the single listed
                                // transaction of a Sequence contributes 0 once completed.
                                if (!tran.IsCompleted)
                                {
                                    act_tran_progress = UpdateTransaction(grp, tran, act_tran_progress, disconnectedByHost);
                                }
                                else if (grp is Paralell)
                                {
                                    act_tran_progress = 100;
                                }

                                act_tran_progress_sum += act_tran_progress;
                                // Counted for each listed transaction, including those of groups
                                // that complete during this pass.
                                transactionsCount++;
                            }

                            // Re-checked because polling may have completed the group.
                            if (!grp.IsCompleted)
                            {                                
                                if (grp.RunBusyIndicator) busyValue = true;
                                runningGroupsCount++;
                                busyString = grp.BusyString;
                                act_all_progress = act_tran_progress_sum;
                                overallProgress += act_all_progress;

                                // Group progress divides the sum by all transactions in the group.
                                // Example: a Paralell of 2 with one finished (100) and one RUNNING
                                // at 40 sums 140 and reports 70; a Sequence of 4 whose current
                                // step is at 80 reports 20.
                                grp.SetProgress((int)(act_all_progress / grp.Transactions.Count));
                            }
                        }

                        // Completed groups are disposed here; they leave the list only when
                        // RemoveFinishedTransactions finds CanBeRemoved set.
                        if (grp.IsCompleted)
                        {
                            grp.Dispose();
                        }
                    }
                }                                
            }

            // State and counts are published even when no group was processed.
            SolveState(pclibState);
            SolveInfo();
            SolveConnectionString(pclibState);
            // Overall progress averages the summed progress of incomplete groups over all polled
            // transactions; continuing the example above, (140 + 80) / 3 = 73.
            if (transactionsCount > 0)
            {
                overallProgress = overallProgress / transactionsCount;
            }

            // Exactly one running group shows its own BusyString. With several running groups, or
            // with none while groups still remain, the shared resource text is used; with an empty
            // list the text stays null.
            if (runningGroupsCount != 1)
            {
                if (_transactionsGroups.Count > 0)
                {
                    busyString = SharedStrings.Resources.TransactionCollsBusyString;
                }
            }

            // Busy events fire on each full pass, not only on change.
            OnBusyChanged(busyValue, busyString);
            OnBusyProgressChanged((int)overallProgress);

            // Pruning runs after SolveInfo, so a group removed here is still counted in this
            // pass's RunningTransactionCollsCount.
            RemoveFinishedTransactions();

            uint[] serverTransactions = Externals.GetServerTransactions();
            // Server transactions are handled only after DbVersionMatched and only when the native
            // list is non-empty.
            if (_dbVersionMatched && serverTransactions != null)
            {
                if (serverTransactions.Length > 0)
                {
                    ProcessServerTransactions(serverTransactions, disconnectedByHost);
                }
            }

            _instance._mutex.ReleaseMutex();
        }

        /// <summary>
        /// Polls one transaction: reads its status and data from the native layer, lets the
        /// transaction parse them, then maps the status to progress and completion on the group.
        /// Returns the progress for the caller's sum; every branch overwrites the incoming
        /// act_tran_progress.
        /// </summary>
        private static int UpdateTransaction(TransactionsColl grp, Transaction tran, int act_tran_progress,
            bool disconnectedByHost)
        {
            ELnDpTransactionStatus status = Externals.GeTransactionStatus(tran.Id);
            tran.Update(Externals.GetTransactionData(tran.Id), status);
            switch (status)
            {
                // Error details are stored before the DoSomethingOnError hook runs and before
                // completion is reported, so handlers can read them.
                case ELnDpTransactionStatus.ERROR:
                    tran.ErrorCode = Externals.GetTransactionErrorCode(tran.Id);
                    tran.ErrorString = Externals.GetTransactionErrorString(tran.Id);
                    tran.Error = true;
                    _logger.Error("transaction error, transaction {0}, Id:{1}, ErrorCode:{2}, ErrorString:{3}", tran.ToString(), tran.Id, tran.ErrorCode, tran.ErrorString);
                    tran.DoSomethingOnError();                    
                    grp.SetTranProgress(tran, act_tran_progress = 100);
                    grp.SetCompleted(tran, true, true, TransactionErrorSourceType.TransactionError);
                    break;
                case ELnDpTransactionStatus.CANCELED:
                    _logger.Warn("transaction canceled, transaction {0}, Id:{1}", tran.ToString(), tran.Id);
                    grp.SetTranProgress(tran, act_tran_progress = 100);
                    // A cancellation during a host disconnect is reported as DisconnectedByHost rather
                    // than as a transaction error.
                    grp.SetCompleted(tran, true, true, disconnectedByHost ? TransactionErrorSourceType.DisconnectedByHost : TransactionErrorSourceType.TransactionError);
                    break;
                case ELnDpTransactionStatus.NOT_A_TRANSACTION:
                    _logger.Error(string.Format("transaction not found (NOT_A_TRANSACTION), transaction {0}, Id:{1}", tran.ToString(), tran.Id));
                    grp.SetTranProgress(tran, act_tran_progress = 100);
                    grp.SetCompleted(tran, true, true, TransactionErrorSourceType.TransactionError);
                    break;
                // A running transaction only reports native progress; completion is not signalled
                // here.
                case ELnDpTransactionStatus.RUNNING:
                    grp.SetTranProgress(tran, (int)(act_tran_progress = (int)Externals.GetTransactionProgress(tran.Id)));
                    break;
                // Any other status reports native progress and completes without error only when
                // the native layer says the transaction is completed.
                default:
                    grp.SetTranProgress(tran, (int)(act_tran_progress = (int)Externals.GetTransactionProgress(tran.Id)));
                    grp.SetCompleted(tran, Externals.IsCompleted(tran.Id), false, TransactionErrorSourceType.TransactionError);
                    break;
            }
            return act_tran_progress;
        }

        /// <summary>
        /// Creates a wrapper for each server id not seen before, polls it with the same
        /// UpdateTransaction used for client transactions, and drops it from the map once the
        /// wrapper completes.
        /// </summary>
        private void ProcessServerTransactions(uint[] serverTransactions, bool disconnectedByHost)
        {
            lock (_key)
            {
                // update old
                foreach (var item in serverTransactions)
                {
                    Paralell pl = null;
                    _serverTransactions.TryGetValue(item, out pl);

                    if (pl == null)
                    {
                        Type serverTran = null;
                        // The native type number is narrowed to ushort and looked up in
                        // TransactionsDefs.Defs; an unknown type logs and returns from the whole
                        // method, leaving later ids in the array for the next pass.
                        ushort id = (ushort)Externals.GetTransactionType(item);
                        TransactionsDefs.Defs.TryGetValue(id, out serverTran);
                        if (serverTran == null)
                        {
                            _logger.Error(string.Format("Not supported server transaction, transaction type : '{0}'", id));
                            return;
                        }
                        
                        // new
                        pl = new Paralell(null, OnServerTransactionCompleted, OnServerTranProgressChanged, null);
                        // The wrapper has no all-completed or group-progress handler; its
                        // per-transaction completion and progress go to ServerTranCompleted and
                        // ServerTranProgressChanged. Setting Id also registers the instance in
                        // Transaction's static id map.
                        var tran = Activator.CreateInstance(serverTran) as Transaction;
                        tran.Id = item;
                        pl.Add(tran);
                        _serverTransactions.Add(item, pl);
                    }

                    // Server transactions are polled with a base progress of 0 and the caller's
                    // disconnect flag.
                    UpdateTransaction(pl, pl.Transactions[0], 0, disconnectedByHost);
                    if (pl.IsCompleted)
                    {
                        _serverTransactions.Remove(item);
                    }
                }
            }
        }

        private void OnServerTransactionCompleted(Transaction transaction, bool error, TransactionErrorSourceType errorSourceType)
        {
            if (ServerTranCompleted != null)
            {
                ServerTranCompleted(transaction, error, errorSourceType);
            }
        }

        private void OnServerTranProgressChanged(Transaction transaction, int progress)
        {
            if (ServerTranProgressChanged != null)
            {
                ServerTranProgressChanged(transaction, progress);
            }
        }

        /// <summary>
        /// Off by default. While off, LockMutex and UnlockMutex do nothing, but Process and the
        /// collections still take the mutex directly.
        /// </summary>
        private bool _SyncVersion;

        private void LockMutex()
        {
            if (_SyncVersion)
            {
                _mutex.WaitOne();
            }
        }

        private void UnlockMutex()
        {
            if (_SyncVersion)
            {
                _mutex.ReleaseMutex();
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
