/*
 * Exposes one LIFT entity to the WPF user interface as a view model. Edits are written straight
 * through to the entity, and the entity's own change events are re-raised under view-model
 * property names. The class follows the lift's live link by watching the shared CONNECTION and
 * TUNNEL repository collections, and a command opens or closes a tunnel and loads real-time data
 * through it. For one lift type it keeps a TASK and SCHEDULER pair for periodic checking calls,
 * matched by telephone number, and computes a cached checking-call result that a timer invalidates
 * when the period runs out. It also serves as a tree leaf under a lift group and validates input
 * through IDataErrorInfo, including a duplicate serial-number check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Specialized;
using System.Text;
using CentralModelLib.Repository;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using pclibCS.Protocol;
using System.Windows.Threading;
using serverModelLib.Model;
using Model = serverModelLib.Model;
using System.Windows;
using System.Windows.Input;
using AppLib;

namespace ServerViewModelLib
{
    public class Lift : EntityViewModelBase, IHierarchicalItem, IBaseItem, INotifyPropertyChanged, IDataErrorInfo
    {
        #region Private Members

        /// <summary>
        /// Maps view-model property names, as the IDataErrorInfo indexer receives them, to the
        /// entity's own property names. It is filled once in InitializeMembers.
        /// </summary>
        private Dictionary<string, string> _propertiesMapping;
        private IEntityRepository<CHECKING_CALL_LAST> _checkingCallRepo;
        private ObservableCollection<CHECKING_CALL_PROCESSOR> _checkingCallResponseType;
        /// <summary>
        /// While false, the next read of IsCheckingCallOk discards the cached Lazy and builds a new
        /// one. Every invalidation sets this flag to false and then raises IsCheckingCallOk.
        /// </summary>
        private bool _wasInitializedIsCheckingCallOk;
        /// <summary>
        /// One-shot updater that invalidates the checking-call result once the current period has
        /// elapsed. SetLastCheckingCallUpdater disposes and replaces it each time it runs.
        /// </summary>
        private RunAt _lastCheckingCallUpdater;
        ObservableCollection<SCHEDULER> _scheduler;
        /// <summary>
        /// The active-checking-call TASK for this lift. It is matched by strpar1 equal to the
        /// lift's telephone number, and it is null while no such task is known.
        /// </summary>
        Model.TASK _liftTask;
        ObservableCollection<Model.TASK> _task;
        /// <summary>
        /// The SCHEDULER whose task reference is _liftTask. It is only ever picked up once
        /// _liftTask is set.
        /// </summary>
        SCHEDULER _liftScheduler;
        ObservableCollection<LINES_CFG> _linesCfgColl;
        LINES_CFG _linesCfg;
        ObservableCollection<CONNECTION> _connections;
        ObservableCollection<TUNNEL> _tunnels;
        ObservableCollection<LIFT> _lifts;
        TUNNEL _tunnelEntity;
        CONNECTION _connectionEntity;
        Tunnel _tunnel;
        LIFT _liftEntity;
        LiftTelNum _telNum;

        /// <summary>
        /// Cached checking-call result, rebuilt lazily after each invalidation so the repository
        /// query runs at most once per change.
        /// </summary>
        Lazy<CheckingCallResult> _isCheckingCallOk;

        bool _isSelected;

        IHierarchicalItem _parent;

        /// <summary>
        /// NotConnectedToServer when no CONNECTION references this lift, ConnectedToServer when one
        /// does, and ConnectedToClient when a TUNNEL also references that connection.
        /// </summary>
        LiftConnectedState _connectedState;

        /// <summary>
        /// Last value returned or set for ActiveCheckingCalls. The getter recomputes it from
        /// whether a task exists.
        /// </summary>
        bool _activeCheckingCalls;
        /// <summary>
        /// Attempts count kept while no task exists. A new task takes it as par1 unless it is zero.
        /// </summary>
        int _checkingCallAttempts;
        /// <summary>
        /// First-run time kept while no scheduler exists. It defaults to the moment this view model
        /// was built and seeds a new scheduler's first_run.
        /// </summary>
        DateTime _checkingCallFirstRun = System.DateTime.Now;
        /// <summary>
        /// Five-second polling timer, created on the first read of CheckingCallNextRun and stopped
        /// in OnDispose.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _checkingCallNextRunTimer;

        #endregion

        /// <summary>
        /// Order matters here: _telNum must exist before InitializeMembers runs, because
        /// SetLastCheckingCallUpdater reads its last call and periodicity.
        /// </summary>
        public Lift(LIFT liftEntity)
            : base(liftEntity)
        {
            _liftEntity = liftEntity;
            // Routes every entity property change through UpdateProperty, so changes made
            // elsewhere to the entity reach bindings on this view model.
            _liftEntity.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftEntity_PropertyChanged);
            _telNum = new LiftTelNum(_liftEntity.tel_num);
            _telNum.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_telNum_PropertyChanged);
            InitializeMembers();

            //load active tunnels - i.e. live connections to lifts
            _connections = EntityManagerProxy.Manager.GetRepository<CONNECTION>().Items;
            _connections.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(connections_CollectionChanged);
            // Matches by Id rather than by reference, so a different CONNECTION instance that
            // points at an entity with the same Id still counts as this lift's connection.
            CONNECTION liftConnection = _connections.FirstOrDefault(x => x.lift_id != null && x.lift_id.Id == liftEntity.Id);
            _connectionEntity = liftConnection;
            // The initial state is at most ConnectedToServer, because tunnels are not inspected
            // here. Only a later TUNNEL add or conn_id change can move the state to
            // ConnectedToClient.
            this.ConnectedState = (liftConnection != null) ? LiftConnectedState.ConnectedToServer : LiftConnectedState.NotConnectedToServer;

            _tunnels = EntityManagerProxy.Manager.GetRepository<TUNNEL>().Items;
            _tunnels.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(tunnels_CollectionChanged);
            // When a tunnel is open (ConnectedToClient), the command closes it; with only a server
            // connection it opens one. It can execute only while a CONNECTION entity is known, and
            // in NotConnectedToServer it does nothing.
            ConnectDisconnectCmd = new RelayCommand(
                x =>
                {
                    if (this.ConnectedState == LiftConnectedState.ConnectedToClient)
                        DisconnectLift();
                    else if (this.ConnectedState == LiftConnectedState.ConnectedToServer)
                        ConnectLift();
                }, 
                y=> _connectionEntity != null);

            // All lifts are kept so IsValidationError can search for other lifts that share this
            // lift's serial number.
            _lifts = EntityManagerProxy.Manager.GetRepository<LIFT>().Items;
        }

        /// <summary>
        /// Reacts to changes in the telephone-number wrapper. A new last-call time, response type
        /// or periodicity re-arms the timer and invalidates the cached result. A periodicity change
        /// is also copied into the scheduler's hours, so the stored schedule follows the edited
        /// period.
        /// </summary>
        private void _telNum_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LastCheckingCall")
            {
                UpdateLastCheckingCall();
            }
            else if (e.PropertyName == "CheckCallRespType" || e.PropertyName == "CheckCallPeriodicity")
            {
                if (_liftScheduler != null)
                {
                    if (e.PropertyName == "CheckCallPeriodicity")
                        _liftScheduler.hours = _telNum.CheckCallPeriodicity;
                }

                UpdateLastCheckingCall();
            }
        }

        /// <summary>
        /// Public entry point that re-arms the period timer and forces IsCheckingCallOk to be
        /// recomputed on its next read.
        /// </summary>
        public void UpdateLastCheckingCall()
        {
            SetLastCheckingCallUpdater();
            _wasInitializedIsCheckingCallOk = false;
            OnPropertyChanged("IsCheckingCallOk");
        }

        /// <summary>
        /// Releases what the instance holds. It stops the polling timer, disposes the real-time
        /// repository and the telephone wrapper, and detaches every handler it attached to shared
        /// repository collections and entities, so those objects stop calling into this view model.
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (_checkingCallNextRunTimer != null)
            {
                _checkingCallNextRunTimer.Stop();
            }

            if (_rtRepo != null)
                _rtRepo.Dispose();

            if (_liftEntity != null)
                _liftEntity.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_liftEntity_PropertyChanged);
            
            if (_telNum != null)
            {
                _telNum.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_telNum_PropertyChanged);
                _telNum.Dispose();
            }

            if (_scheduler != null)
                _scheduler.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_schedulerRepo_CollectionChanged);

            if (_task != null)
                _task.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_taskRepo_CollectionChanged);

            // Per-item handlers are detached as well, because the collection handlers attached
            // item_PropertyChanged to connections and tunnels that did not match this lift.
            if (_connections != null)
            {
                foreach (CONNECTION connection in _connections)
                {
                    connection.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
                _connections.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(connections_CollectionChanged);
            }

            if (_tunnels != null)
            {
                foreach (TUNNEL tunnel in _tunnels)
                {
                    tunnel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
                _tunnels.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(tunnels_CollectionChanged);
            }

            if (_liftTask != null)
                _liftTask.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_liftTask_PropertyChanged);

            if (_liftScheduler != null)
                _liftScheduler.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_liftScheduler_PropertyChanged);
        }

        /// <summary>
        /// If EntityManagerProxy.Manager is null, the repository fields stay null and no collection
        /// handlers are attached. The property mapping and the timer are still set up.
        /// </summary>
        private void InitializeMembers()
        {
            if (EntityManagerProxy.Manager != null)
            {
                _checkingCallRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>();

                _checkingCallResponseType = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>().Items;

                _scheduler = EntityManagerProxy.Manager.GetRepository<Model.SCHEDULER>().Items;
                _scheduler.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_schedulerRepo_CollectionChanged);

                _task = EntityManagerProxy.Manager.GetRepository<Model.TASK>().Items;
                _task.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_taskRepo_CollectionChanged);

                _linesCfgColl = EntityManagerProxy.Manager.GetRepository<Model.LINES_CFG>().Items;
            }

            // Entity property names are taken from lambda expressions rather than typed as
            // literals, so the keys on the right always name real entity members.
            _propertiesMapping = new Dictionary<string, string>();
            _propertiesMapping.Add("Name", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.name)));
            _propertiesMapping.Add("LiftId", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.lift_id)));
            _propertiesMapping.Add("IpAddress", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.ip_address)));
            _propertiesMapping.Add("TelNum", PropertyNameToString.GetPropertyNameOf((Expression<Func<LIFT_TEL_NUM>>)(() => _liftEntity.tel_num)));
            _propertiesMapping.Add("Description", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.description)));
            _propertiesMapping.Add("Address", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.address)));
            _propertiesMapping.Add("Geocode", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.geocode)));
            _propertiesMapping.Add("Plan", PropertyNameToString.GetPropertyNameOf((Expression<Func<PLAN>>)(() => _liftEntity.plan)));
            _propertiesMapping.Add("Password", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.password)));
            _propertiesMapping.Add("SerialNumber", PropertyNameToString.GetPropertyNameOf((Expression<Func<String>>)(() => _liftEntity.sn_num)));
            _propertiesMapping.Add("DownloadCamImage", PropertyNameToString.GetPropertyNameOf((Expression<Func<int>>)(() => _liftEntity.download_cam_image)));

            // Arms the expiry timer at construction, so a result computed now is invalidated when
            // the current period ends.
            SetLastCheckingCallUpdater();
        }

        #region Scheduler

        /// <summary>
        /// Adopts the first added task whose strpar1 equals the lift's current telephone number,
        /// but only while no task is held. Removing the held task releases it. Both cases raise
        /// ActiveCheckingCalls so bindings re-read the getter. Reset and Replace actions are
        /// ignored.
        /// </summary>
        private void _taskRepo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    Model.TASK task = (Model.TASK)item;
                    if (_liftTask == null && task.strpar1 == _liftEntity.tel_num.tel_num)
                    {
                        _liftTask = task;
                        _liftTask.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftTask_PropertyChanged);
                        OnPropertyChanged("ActiveCheckingCalls");
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    Model.TASK task = (Model.TASK)item;
                    if (_liftTask != null && _liftTask == task)
                    {
                        _liftTask.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_liftTask_PropertyChanged);
                        _liftTask = null;
                        OnPropertyChanged("ActiveCheckingCalls");
                    }
                }
            }
        }

        /// <summary>
        /// A scheduler is adopted only once a task is held and the scheduler references it. A
        /// scheduler added before its task is not caught here, but InitLiftByType later finds it by
        /// searching the collection.
        /// </summary>
        private void _schedulerRepo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    Model.SCHEDULER scheduler = (Model.SCHEDULER)item;
                    if (_liftTask != null && _liftScheduler == null && scheduler.task == _liftTask)
                    {
                        _liftScheduler = scheduler;
                        _liftScheduler.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftScheduler_PropertyChanged);
                        OnPropertyChanged("ActiveCheckingCalls");
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    Model.SCHEDULER scheduler = (Model.SCHEDULER)item;
                    if (_liftScheduler != null && _liftScheduler == scheduler)
                    {
                        _liftScheduler.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_liftScheduler_PropertyChanged);
                        _liftScheduler = null;
                        OnPropertyChanged("ActiveCheckingCalls");
                    }
                }
            }
        }

        /// <summary>
        /// Arms a timer that invalidates the result once the last checking call becomes older than
        /// the periodicity. If no call has been recorded (the fixed sentinel value below) or the
        /// period has already run out, it only disposes any existing timer, and the current result
        /// stands until another invalidation.
        /// </summary>
        private void SetLastCheckingCallUpdater()
        {
            if (_telNum.LastCheckingCall.Equals(new DateTime(1970, 1, 1).ToLocalTime())
                || _telNum.LastCheckingCall.AddHours(_telNum.CheckCallPeriodicity) <= DateTime.Now.ToLocalTime())
            {
                if (_lastCheckingCallUpdater != null)
                {
                    _lastCheckingCallUpdater.Dispose();
                    _lastCheckingCallUpdater = null;
                }

                return;
            }

            // Exceptions raised while computing or arming are caught and ignored, so callers such
            // as the constructor carry on.
            try
            {
                if (_lastCheckingCallUpdater != null)
                {
                    _lastCheckingCallUpdater.Dispose();
                    _lastCheckingCallUpdater = null;
                }

                // Remaining time in the period. For example, with a 24-hour periodicity and a last
                // call 20 hours ago, this gives 4 hours, and with the minute added below the timer
                // fires after 4 hours 1 minute.
                TimeSpan duration = new TimeSpan(_telNum.CheckCallPeriodicity, 0, 0) - DateTime.Now.ToLocalTime().Subtract(_telNum.LastCheckingCall);

                //lets have some gap here :)
                duration = duration.Add(new TimeSpan(0, 1, 0));

                _lastCheckingCallUpdater = new RunAt();
                // When the timer fires, it only invalidates the result. The next read of
                // IsCheckingCallOk does the actual re-evaluation.
                _lastCheckingCallUpdater.Do(() =>
                {
                    _wasInitializedIsCheckingCallOk = false;
                    OnPropertyChanged("IsCheckingCallOk");
                }, duration, -1);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        private void _liftEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Translates an entity property name into the view-model name it feeds and raises that
        /// name. Names are compared with expression-extracted entity names, and unmatched names
        /// raise nothing.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<GenLIFT_AUTHORIZATION_TYPE>>)(() => _liftEntity.lift_auth_type)))
                OnPropertyChanged("AuthType");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<uint>>)(() => _liftEntity.Id)))
                OnPropertyChanged("Id");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.address)))
                OnPropertyChanged("Address");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.description)))
                OnPropertyChanged("Description");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.geocode)))
                OnPropertyChanged("Geocode");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.ip_address)))
                OnPropertyChanged("IpAddress");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<LIFT_GROUP>>)(() => _liftEntity.lift_group)))
            {
                // The entity already holds this group, so the LiftGroupEntity setter finds no
                // difference and does not replace the user list. The explicit notification on the
                // next line is what refreshes bindings.
                LiftGroupEntity = LiftEntity.lift_group;
                OnPropertyChanged("LiftGroupEntity");
            }
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<GenLIFT_TYPE>>)(() => _liftEntity.lift_type)))
                OnPropertyChanged("Type");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<PLAN>>)(() => _liftEntity.plan)))
                OnPropertyChanged("Plan");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.name)))
                OnPropertyChanged("Name");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.password)))
                OnPropertyChanged("Password");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.lift_id)))
                OnPropertyChanged("LiftId");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<ICollection<USER>>>)(() => _liftEntity.users)))
                OnPropertyChanged("Users");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<int>>)(() => _liftEntity.plan_pos_x)))
                OnPropertyChanged("PlanPosX");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<int>>)(() => _liftEntity.plan_pos_y)))
                OnPropertyChanged("PlanPosY");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<LIFT_TEL_NUM>>)(() => _liftEntity.tel_num)))
            {
                // The wrapper is rebuilt only when the entity now points at a different
                // LIFT_TEL_NUM. Going through the TelNum setter moves the change handler and
                // invalidates the checking-call result.
                if (TelNum.LiftTelNumEntity != LiftEntity.tel_num)
                {
                    TelNum = new LiftTelNum(LiftEntity.tel_num);
                }
                OnPropertyChanged("TelNum");
            }
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<string>>)(() => _liftEntity.sn_num)))
                OnPropertyChanged("SerialNumber");
            else if (propertyName == PropertyNameToString.GetPropertyNameOf((Expression<Func<int>>)(() => _liftEntity.download_cam_image)))
                OnPropertyChanged("DownloadCamImage");
        }

        /// <summary>
        /// For DB_2N_HELIOS lifts, this lazily resolves the first LINES_CFG row, then the task
        /// matching the telephone number, then the scheduler for that task, and attaches handlers
        /// to the ones it finds. For other types, it deletes any held task and scheduler from their
        /// repositories. The fields are cleared only when the collection Remove handlers see those
        /// deletions. Because the ActiveCheckingCalls getter calls this method, reading that
        /// property can cause these deletions.
        /// </summary>
        private void InitLiftByType(GenLIFT_TYPE genLIFT_TYPE)
        {
            if (genLIFT_TYPE == pclibCS.Generated.GeneratedTables.GenLIFT_TYPE.DB_2N_HELIOS)
            {
                if (_linesCfg == null)
                    _linesCfg = _linesCfgColl.FirstOrDefault();

                if (_liftTask == null)
                {
                    _liftTask = _task.AsParallel().FirstOrDefault(x => x.strpar1 == _telNum.TelNum);
                    if (_liftTask != null)
                    {
                        _liftTask.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftTask_PropertyChanged);
                    }
                }

                if (_liftScheduler == null && _liftTask != null)
                {
                    _liftScheduler = _scheduler.AsParallel().FirstOrDefault(x => x.task == _liftTask);
                    if (_liftScheduler != null)
                    {
                        _liftScheduler.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftScheduler_PropertyChanged);
                    }
                }
            }
            else
            {
                if (_liftTask != null)
                {
                    EntityManagerProxy.Manager.GetRepository<Model.TASK>().Delete(_liftTask);
                }

                if (_liftScheduler != null)
                {
                    EntityManagerProxy.Manager.GetRepository<SCHEDULER>().Delete(_liftScheduler);
                }
            }

            // Dependent values change with the task and scheduler, so bound fields are refreshed
            // whichever branch ran.
            OnPropertyChanged("CheckingCallAttempts");
            OnPropertyChanged("CheckingCallFirstRun");
            OnPropertyChanged("CheckingCallNextRun");
            OnPropertyChanged("CheckingCallFirstRunIsEnabled");
        }

        /// <summary>
        /// Maps scheduler column changes to view-model names. A change to ran also affects which
        /// date CheckingCallNextRun shows, but only CheckingCallFirstRunIsEnabled is raised for it
        /// here.
        /// </summary>
        private void _liftScheduler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "first_run")
                OnPropertyChanged("CheckingCallFirstRun");
            else if (e.PropertyName == "next_run")
                OnPropertyChanged("CheckingCallNextRun");
            else if (e.PropertyName == "ran")
                OnPropertyChanged("CheckingCallFirstRunIsEnabled");
        }

        /// <summary>
        /// With create true on a DB_2N_HELIOS lift, this makes sure a task and scheduler exist. It
        /// first looks up existing records through InitLiftByType and creates only what is missing.
        /// In every other case it deletes the held records. The task is saved before the scheduler
        /// because the scheduler stores a reference to it.
        /// </summary>
        private void SetLiftByType(GenLIFT_TYPE type, bool create)
        {
            if (type == GenLIFT_TYPE.DB_2N_HELIOS && create == true)
            {
                InitLiftByType(type);

                if (_liftTask == null)
                {
                    _liftTask = EntityManagerProxy.Manager.GetRepository<Model.TASK>().New();
                    _liftTask.type = GenTASK_TYPE.DB_ACTIVE_CHECKING_CALL;
                    _liftTask.strpar1 = _telNum.TelNum;
                    // Example: with no attempts set (0) and outgoing_calls_repeat_cnt of 3 in the
                    // lines configuration, par1 becomes 3. If the user has set 5 attempts, par1
                    // becomes 5.
                    _liftTask.par1 = (_checkingCallAttempts == 0) ? _linesCfg.outgoing_calls_repeat_cnt : _checkingCallAttempts;
                    EntityManagerProxy.Manager.GetRepository<Model.TASK>().Save(_liftTask);
                    _liftTask.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftTask_PropertyChanged);
                    
                }

                if (_liftScheduler == null)
                {
                    _liftScheduler = EntityManagerProxy.Manager.GetRepository<Model.SCHEDULER>().New();
                    // An hourly scheduler starting at the stored first-run time, repeating every
                    // CheckCallPeriodicity hours.
                    _liftScheduler.type = GenSCHEDULER_TYPE.DB_HOURLY;
                    _liftScheduler.first_run = _checkingCallFirstRun;
                    _liftScheduler.hours = _telNum.CheckCallPeriodicity;
                    _liftScheduler.task = _liftTask;
                    EntityManagerProxy.Manager.GetRepository<Model.SCHEDULER>().Save(_liftScheduler);
                    _liftScheduler.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_liftScheduler_PropertyChanged);
                }
            }
            else
            {
                if (_liftTask != null)
                {
                    EntityManagerProxy.Manager.GetRepository<Model.TASK>().Delete(_liftTask);

                }

                if (_liftScheduler != null)
                {
                    EntityManagerProxy.Manager.GetRepository<SCHEDULER>().Delete(_liftScheduler);

                }
            }

            OnPropertyChanged("ActiveCheckingCalls");
            OnPropertyChanged("CheckingCallAttempts");
            OnPropertyChanged("CheckingCallFirstRun");
            OnPropertyChanged("CheckingCallNextRun");
            OnPropertyChanged("CheckingCallFirstRunIsEnabled");
        }

        /// <summary>
        /// Only par1 is surfaced, as CheckingCallAttempts. Other task changes are not reflected in
        /// the view model.
        /// </summary>
        private void _liftTask_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "par1")
            {
                OnPropertyChanged("CheckingCallAttempts");
            }
        }

        /// <summary>
        /// Replaces the lift's users with the users of its group, and returns without change for a
        /// null group. Copies of the collections are iterated, so the collection being modified is
        /// never the one being enumerated.
        /// </summary>
        private void SetLiftByLiftGroup(LIFT_GROUP liftGroup)
        {
            if (liftGroup == null)
            {
                return;
            }

            _liftEntity.users.Clear();
            List<USER> users = new List<USER>(_liftEntity.users);
            foreach (USER user in users)
            {
                _liftEntity.users.Remove(user);
            }

            // Reads the group from the entity rather than from the parameter. The LiftGroupEntity
            // setter assigns the entity's group before calling here, so both are the same object.
            new List<USER>(_liftEntity.lift_group.users).ForEach(user => 
            {
                _liftEntity.users.Add(user);
            });
        }

        #region Properties

        public LIFT LiftEntity
        {
            get { return _liftEntity; }
        }

        public UInt32 Id
        {
            get { return _liftEntity.Id; }
        }

        /// <summary>
        /// The pass-through setters in this form write to the entity and raise the view-model name
        /// only when the value differs. If the entity also raises PropertyChanged, UpdateProperty
        /// raises the same name a second time.
        /// </summary>
        public String Name
        {
            get { return _liftEntity.name; }
            set
            {
                if (value != _liftEntity.name)
                {
                    _liftEntity.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public String Password
        {
            get { return _liftEntity.password; }
            set
            {
                if (value != _liftEntity.password)
                {
                    _liftEntity.password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public ICollection<USER> Users
        {
            get { return _liftEntity.users; }
        }

        public String LiftId
        {
            get { return _liftEntity.lift_id; }
            set
            {
                if (value != _liftEntity.lift_id)
                {
                    _liftEntity.lift_id = value;
                    OnPropertyChanged("LiftId");
                }
            }
        }

        public String IpAddress
        {
            get { return _liftEntity.ip_address; }
            set
            {
                if (value != _liftEntity.ip_address)
                {
                    _liftEntity.ip_address = value;
                    OnPropertyChanged("IpAddress");
                }
            }
        }

        /// <summary>
        /// Replaces the telephone wrapper. It moves the change handler from the old wrapper to the
        /// new one and invalidates the cached checking-call result. Equality is by reference.
        /// </summary>
        public LiftTelNum TelNum
        {
            get { return _telNum; }
            set
            {
                if (value != _telNum)
                {
                    if (_telNum != null)
                        _telNum.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_telNum_PropertyChanged);

                    _telNum = value;

                    _telNum.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_telNum_PropertyChanged);

                    OnPropertyChanged("TelNum");
                    _wasInitializedIsCheckingCallOk = false;
                    OnPropertyChanged("IsCheckingCallOk");
                }
            }
        }

        /// <summary>
        /// Recomputes lazily after invalidation. A periodicity of 0 returns Ok without looking at
        /// any records. For the DB_CPC_ANTENNA, DB_CPC_KONE and DB_P100 response types, it checks
        /// CHECKING_CALL_LAST rows for this telephone entity and lift within the last periodicity
        /// hours: none gives Error, any with result 0 gives Invalid, and otherwise Ok. Example:
        /// periodicity 24 with two rows 3 and 10 hours old, both with result 1, gives Ok. All other
        /// response types defer to the wrapper's own evaluation.
        /// </summary>
        public CheckingCallResult IsCheckingCallOk
        {
            get
            {
                if (_wasInitializedIsCheckingCallOk == false)
                {
                    _wasInitializedIsCheckingCallOk = true;
                    _isCheckingCallOk = null;
                }

                if (_isCheckingCallOk == null)
                {
                    // Passing true selects the thread-safe Lazy mode, so concurrent readers share
                    // one evaluation of the query.
                    _isCheckingCallOk = new Lazy<CheckingCallResult>(() =>
                    {
                        if (_telNum.CheckCallPeriodicity == 0)
                            return CheckingCallResult.Ok;

                        if (_telNum == null)
                            return CheckingCallResult.Error;

                        if (_telNum.CheckCallRespType != null &&
                            (_telNum.CheckCallRespType.name == "DB_CPC_ANTENNA" ||
                             _telNum.CheckCallRespType.name == "DB_CPC_KONE" ||
                             _telNum.CheckCallRespType.name == "DB_P100"))
                        {
                            var checkingCalls = _checkingCallRepo.Items.AsParallel().Where(x => x.lift_tel_num != null && x.lift_tel_num.Equals(_telNum.LiftTelNumEntity) &&
                                x.time_stamp >= (DateTime.Now.AddHours(-_telNum.CheckCallPeriodicity)) &&
                                x.lift != null && x.lift.Equals(_liftEntity));

                            // The parallel query is not materialized, so Count and Any each
                            // enumerate the repository items again.
                            if (checkingCalls.Count() > 0)
                            {
                                if (checkingCalls.Any(x => x.result == 0))
                                    return CheckingCallResult.Invalid;

                                return CheckingCallResult.Ok;
                            }
                            else
                                return CheckingCallResult.Error;
                        }
                        else
                            return _telNum.IsCheckingCallOk;
                    }, true);
                }

                return _isCheckingCallOk.Value;
            }
        }

        public String Description
        {
            get { return _liftEntity.description; }
            set
            {
                if (value != _liftEntity.description)
                {
                    _liftEntity.description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public String Address
        {
            get { return _liftEntity.address; }
            set
            {
                if (value != _liftEntity.address)
                {
                    _liftEntity.address = value;
                    OnPropertyChanged("Address");
                }
            }
        }

        public String Geocode
        {
            get { return _liftEntity.geocode; }
            set
            {
                if (value != _liftEntity.geocode)
                {
                    _liftEntity.geocode = value;
                    OnPropertyChanged("Geocode");
                }
            }
        }

        public PLAN Plan
        {
            get { return _liftEntity.plan; }
            set
            {
                if (value != _liftEntity.plan)
                {
                    _liftEntity.plan = value;
                    OnPropertyChanged("Plan");
                }
            }
        }

        public string SerialNumber
        {
            get { return _liftEntity.sn_num; }
            set
            {
                if (value != _liftEntity.sn_num)
                {
                    _liftEntity.sn_num = value;
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        public int PlanPosX
        {
            get { return _liftEntity.plan_pos_x; }
            set
            {
                if (value != _liftEntity.plan_pos_x)
                {
                    _liftEntity.plan_pos_x = value;
                    OnPropertyChanged("PlanPosX");
                }
            }
        }

        public int PlanPosY
        {
            get { return _liftEntity.plan_pos_y; }
            set
            {
                if (value != _liftEntity.plan_pos_y)
                {
                    _liftEntity.plan_pos_y = value;
                    OnPropertyChanged("PlanPosY");
                }
            }
        }

        /// <summary>
        /// Setting a different group also replaces the lift's user list with the group's users.
        /// Setting null changes the group but leaves the users as they were.
        /// </summary>
        public LIFT_GROUP LiftGroupEntity
        {
            get { return _liftEntity.lift_group; }
            set
            {
                if (value != _liftEntity.lift_group)
                {
                    _liftEntity.lift_group = value;
                    SetLiftByLiftGroup(value);
                    OnPropertyChanged("LiftGroupEntity");
                }
            }
        }

        /// <summary>
        /// Leaving DB_2N_HELIOS while calls are active switches them off, which deletes the task
        /// and scheduler. Entering DB_2N_HELIOS while calls read as active, with periodicity 0,
        /// raises the periodicity to 1 so the result is no longer short-circuited to Ok.
        /// </summary>
        public GenLIFT_TYPE Type
        {
            get { return _liftEntity.lift_type; }
            set
            {
                if (value != _liftEntity.lift_type)
                {
                    _liftEntity.lift_type = value;

                    if (value != GenLIFT_TYPE.DB_2N_HELIOS && _activeCheckingCalls)
                        ActiveCheckingCalls = false;

                    if (value == GenLIFT_TYPE.DB_2N_HELIOS && _liftEntity.tel_num.checking_call_periodicity == 0 && ActiveCheckingCalls)
                    {
                        _liftEntity.tel_num.checking_call_periodicity = 1;
                    }

                    OnPropertyChanged("Type");
                }
            }
        }

        public GenLIFT_AUTHORIZATION_TYPE AuthType
        {
            get { return _liftEntity.lift_auth_type; }
            set
            {
                if (value != _liftEntity.lift_auth_type)
                {
                    _liftEntity.lift_auth_type = value;
                    OnPropertyChanged("AuthType");
                }
            }
        }

        /// <summary>
        /// Stored as an integer, where any non-zero value reads as true. The setter writes 1 or 0
        /// and raises the notification even when the value has not changed.
        /// </summary>
        public bool DownloadCamImage
        {
            get { return Convert.ToBoolean(_liftEntity.download_cam_image); }
            set
            {
                _liftEntity.download_cam_image = Convert.ToInt32(value);
                OnPropertyChanged("DownloadCamImage");
            }
        }

        #region IHierarchicalItem Members

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool _globalMapVisibility = true;
        public bool GlobalMapVisibility
        {
            get
            {
                return _globalMapVisibility;
            }
            set
            {
                if (value != _globalMapVisibility)
                {
                    _globalMapVisibility = value;
                    OnPropertyChanged("GlobalMapVisibility");
                }
            }
        }

        /// <summary>
        /// The parent is cast to LiftGroup, and its entity becomes the lift's group. A null parent
        /// clears the group. The entity is written directly, so the resulting entity event reaches
        /// UpdateProperty rather than this setter raising anything itself.
        /// </summary>
        public IHierarchicalItem Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                if (value != _parent)
                {
                    _parent = value;
                    if (_parent != null)
                    {
                        if (_liftEntity.lift_group == null || !_liftEntity.lift_group.Equals(((LiftGroup)_parent).LiftGroupEntity))
                        {
                            _liftEntity.lift_group = ((LiftGroup)_parent).LiftGroupEntity;
                        }
                    }
                    else
                    {
                        if (_liftEntity.lift_group != null)
                        {
                            _liftEntity.lift_group = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins parent paths with the backslash separator. For example, a parent path of G and a
        /// lift named L1 give G\L1.
        /// </summary>
        public string Path
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.Path + Separator + Name;
                }
                return Name;
            }
        }

        public bool IsExpanded { get; set; }

        /// <summary>
        /// Lifts are leaves in the hierarchy and have no child items.
        /// </summary>
        public ObservableCollection<IHierarchicalItem> Items
        {
            get { return null; }
        }

        public string Error
        {
            get { return _liftEntity.Error; }
        }

        /// <summary>
        /// SerialNumber is checked for duplicates among all lifts. Every other column is mapped
        /// through _propertiesMapping to the entity's own validation indexer.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "SerialNumber")
                {
                    return IsValidationError(_liftEntity);
                }
                return _liftEntity[_propertiesMapping[columnName]];
            }
        }
        #endregion

        /// <summary>
        /// Raises the notification on every set, even when the state is unchanged.
        /// </summary>
        public LiftConnectedState ConnectedState
        {
            get { return _connectedState; }
            set
            {
                _connectedState = value;
                OnPropertyChanged("ConnectedState");
            }
        }

        public bool ActiveCheckingCalls
        {
            // Has side effects: it resolves or deletes the task and scheduler through
            // InitLiftByType, then reports true exactly when a task is held.
            get
            {
                InitLiftByType(_liftEntity.lift_type);

                if (_liftTask != null)
                    _activeCheckingCalls = true;
                else
                    _activeCheckingCalls = false;

                return _activeCheckingCalls;
            }
            set
            {
                // Creates or deletes the records first, then stores the flag. Enabling calls on a
                // DB_2N_HELIOS lift with periodicity 0 raises the periodicity to 1 so a period
                // exists once calls are active.
                if (value != _activeCheckingCalls)
                {
                    SetLiftByType(_liftEntity.lift_type, value);
                    _activeCheckingCalls = value;
                    if (_liftEntity.lift_type == GenLIFT_TYPE.DB_2N_HELIOS && _liftEntity.tel_num.checking_call_periodicity == 0 && _activeCheckingCalls)
                    {
                        _liftEntity.tel_num.checking_call_periodicity = 1;
                    }
                    OnPropertyChanged("ActiveCheckingCalls");
                }
            }
        }

        /// <summary>
        /// počet opakovaní obvolávania u kliena
        /// </summary>
        public int CheckingCallAttempts
        {
            // Reads the task's par1 when a task exists, and otherwise the locally kept count.
            get
            {
                if (_liftTask != null)
                    return _liftTask.par1;
                else
                    return _checkingCallAttempts;
            }
            // The comparison is against the locally kept count. The task's par1 is written only
            // when a task exists, and the local value is always updated so a task created later
            // can use it.
            set
            {
                if (value != _checkingCallAttempts)
                {
                    if (_liftTask != null)
                        _liftTask.par1 = value;

                    _checkingCallAttempts = value;
                    OnPropertyChanged("CheckingCallAttempts");
                }
            }
        }

        /// <summary>
        /// dátum prvého spustenia obvolávania
        /// </summary>
        public DateTime CheckingCallFirstRun
        {
            // Reads the scheduler's first_run when a scheduler exists, and otherwise the locally
            // kept time.
            get
            {
                if (_liftScheduler != null)
                    return _liftScheduler.first_run;
                else
                    return _checkingCallFirstRun;
            }
            // Also raises CheckingCallNextRun, because that property shows first_run until the
            // scheduler has run.
            set
            {
                if (_checkingCallFirstRun != value)
                {
                    if (_liftScheduler != null)
                        _liftScheduler.first_run = value;
                    _checkingCallFirstRun = value;
                    OnPropertyChanged("CheckingCallFirstRun");
                    OnPropertyChanged("CheckingCallNextRun");
                }
            }
        }

        /// <summary>
        /// The first-run date can be edited only while a scheduler exists and its ran column is
        /// still 0.
        /// </summary>
        public bool CheckingCallFirstRunIsEnabled
        {
            get
            {
                if (_liftScheduler != null)
                    return _liftScheduler.ran == 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// Without a scheduler this returns the current time. The first read with a scheduler
        /// starts the five-second timer, which asks the entity manager for the scheduler entity;
        /// changes to next_run or ran then arrive through _liftScheduler_PropertyChanged. Before
        /// the first run it shows first_run, and afterwards next_run.
        /// </summary>
        public DateTime CheckingCallNextRun
        {
            get
            {
                if (_liftScheduler == null)
                    return DateTime.Now;

                if (_checkingCallNextRunTimer == null)
                {
                    _checkingCallNextRunTimer = new DispatcherTimer();
                    _checkingCallNextRunTimer.Interval = new TimeSpan(0,0,5);
                    _checkingCallNextRunTimer.Tick += (x,y)=>
                    {
                        if (_liftScheduler != null)
                        {
                            EntityManagerProxy.Manager.GetEntity(_liftScheduler);
                        }
                    };
                    _checkingCallNextRunTimer.Start();
                }

                if (_liftScheduler.ran == 0)
		            return _liftScheduler.first_run;
	            else
		            return _liftScheduler.next_run;
            }
        }

        public RelayCommand ConnectDisconnectCmd { get; set; }

        /// <summary>
        /// Pass-through to the telephone wrapper. No notification is raised here; the wrapper's own
        /// event reaches _telNum_PropertyChanged, which re-arms the timer and re-raises only
        /// IsCheckingCallOk.
        /// </summary>
        public int CheckCallPeriodicity
        {
            get
            {
                return _telNum.CheckCallPeriodicity;
            }

            set
            {
                _telNum.CheckCallPeriodicity = value;
            }
        }

        public CHECKING_CALL_PROCESSOR CheckCallRespType
        {
            get { return _telNum.CheckCallRespType; }
            set { _telNum.CheckCallRespType = value; }
        }

        public GenALARM_CALL_EVALUATE_TYPE AlarmCallRespType
        {
            get { return _telNum.AlarmCallRespType; }
            set { _telNum.AlarmCallRespType = value; }
        }

        #endregion
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local variable, so a subscriber removed between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            var threadHandler = PropertyChanged;
            if (threadHandler != null)
            {
                var propertyChanged = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
                threadHandler(this, propertyChanged);
            }
        }

        #endregion

        #region Connection / Disconnection

        /// <summary>
        /// Connect Lift by sending Tunnel request
        /// </summary>
        private void ConnectLift()
        {
            // Opens a tunnel for this lift's Id. The outcome is delivered asynchronously to
            // tunnelCb.
            _tunnel = new Tunnel();
            _tunnel.Open((uint)LiftEntity.Id, new Action<bool>(tunnelCb));
        }

        /// <summary>
        /// On failure, the tunnel object is discarded. On success, the real-time repository is
        /// created once, keyed by the serial number and bound to the application's WPF dispatcher.
        /// It is retargeted to the new tunnel on every connect, and then loads data from the device
        /// with an empty completion callback.
        /// </summary>
        private void tunnelCb(bool success)
        {

            if (!success)
            {
                _tunnel = null;
                return;
            }

            if (_rtRepo == null)
            {
                    _rtRepo = new RealTimeDataRepository(_liftEntity.sn_num)
                    {
                        Dispatcher = new AppLib.Timers.WpfDispatcher(System.Windows.Application.Current.Dispatcher),
                        TargetTunnel = _tunnel
                    };
            }

            _rtRepo.TargetTunnel = _tunnel;

            _rtRepo.LoadFromDevice((object s, RepositoryResultEventArgs e) =>
            {
            }, _liftEntity.sn_num);
        }

        /// <summary>
        /// Disconnect Lift by sending Disable Tunnel request
        /// </summary>
        private void DisconnectLift()
        {
            // Reached from the command only in the ConnectedToClient state, which implies tunnelCb
            // has already created _rtRepo for the open tunnel.
            _tunnel.Close();
            _tunnel = null;
            _rtRepo.Reset();
        }

        /// <summary>
        /// Lift was disconnected from client
        /// </summary>
        private void LiftWasDisconnectedFromClient()
        {
            _tunnel = null;
            if (_rtRepo != null)
            {
                _rtRepo.Reset();
            }
        }
        #endregion

        #region Tunnel Entity Events

        /// <summary>
        /// A tunnel whose conn_id is this lift's connection moves the state to ConnectedToClient,
        /// and its removal moves the state back to ConnectedToServer. Non-matching tunnels get
        /// item_PropertyChanged, so a later conn_id change can still match. The loop stops at a
        /// match, so items after it in the same batch get no handler.
        /// </summary>
        private void tunnels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    TUNNEL tunnel = (TUNNEL)item;
                    if (tunnel.conn_id != null && tunnel.conn_id == _connectionEntity)
                    {
                        ConnectedState = LiftConnectedState.ConnectedToClient;
                        _tunnelEntity = tunnel;
                        break;
                    }
                    tunnel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    TUNNEL tunnel = (TUNNEL)item;
                    if (tunnel.conn_id != null && tunnel.conn_id == _connectionEntity)
                    {
                        ConnectedState = LiftConnectedState.ConnectedToServer;
                        _tunnelEntity = null;
                        LiftWasDisconnectedFromClient();
                        break;
                    }
                    tunnel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
            }
        }

        #endregion

        #region Connection Entity Events

        /// <summary>
        /// A connection referencing this lift by Id moves the state to ConnectedToServer, and its
        /// removal moves the state to NotConnectedToServer. Non-matching connections are watched
        /// for a later lift_id change.
        /// </summary>
        private void connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    CONNECTION connection = (CONNECTION)item;
                    if (connection.lift_id != null && connection.lift_id.Id == _liftEntity.Id)
                    {
                        ConnectedState = LiftConnectedState.ConnectedToServer;
                        _connectionEntity = connection;

                        // The command's CanExecute depends on _connectionEntity, so WPF is asked
                        // to re-query it.
                        CommandManager.InvalidateRequerySuggested();
                        break;
                    }
                    connection.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    CONNECTION connection = (CONNECTION)item;
                    if (connection.lift_id != null && connection.lift_id.Id == _liftEntity.Id)
                    {
                        ConnectedState = LiftConnectedState.NotConnectedToServer;
                        _connectionEntity = null;
                        LiftWasDisconnectedFromClient();

                        CommandManager.InvalidateRequerySuggested();

                        break;
                    }
                    connection.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared handler for watched connections and tunnels. The property name decides which type
        /// the sender is cast to. The tunnel branch writes _connectedState directly, so no
        /// ConnectedState notification is raised there.
        /// </summary>
        private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "lift_id" && ((CONNECTION)sender).lift_id == _liftEntity)
            {
                ConnectedState = LiftConnectedState.ConnectedToServer;
                _connectionEntity = (CONNECTION)sender;

                CommandManager.InvalidateRequerySuggested();

            }
            else if (e.PropertyName == "conn_id" && ((TUNNEL)sender).conn_id == _connectionEntity)
            {
                _connectedState = LiftConnectedState.ConnectedToClient;
                _tunnelEntity = (TUNNEL)sender;
            }
        }

        /// <summary>
        /// Path separator used to join hierarchy path segments.
        /// </summary>
        public string Separator
        {
            get { return @"\"; }
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(PropertyNameToString.GetPropertyNameOf(() => IsEnabled));
                }
            }
        }

        #region Validation
        /// <summary>
        /// Returns null for an empty serial number, or when no other lift shares it. Otherwise it
        /// formats the shared resource message with the comma-joined names of the other lifts. For
        /// example, lifts named A and B with the same serial give A,B. The lift itself is excluded
        /// by reference.
        /// </summary>
        private string IsValidationError(LIFT l)
        {
            if (string.IsNullOrEmpty(l.sn_num)) { return null; }
            var result = _lifts.Where(x => l != x && x.sn_num == l.sn_num);
            string format = SharedStrings.Resources.LiftDetailSerialNumberValidationErr;
            var sb = new StringBuilder();
            for (int i = 0; i < result.Count(); ++i)
            {
                sb.Append(result.ElementAt(i).name);
                if (i < result.Count() - 1) { sb.Append(","); }
            }
            return (result.Count() > 0) ? string.Format(format, sb.ToString()) : null;
        }
        #endregion

        #region Disposition repository

        /// <summary>
        /// Real-time data repository for the open tunnel. It is created in tunnelCb, reset when the
        /// link drops, and disposed in OnDispose.
        /// </summary>
        public RealTimeDataRepository _rtRepo { get; set; }

#endregion
    }
}
