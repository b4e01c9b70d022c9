/*
 * Backs an editor for one lift group: it lists the group's assigned and available lifts and users,
 * moves lifts and users in and out of the group, and applies shared settings to the group's lifts.
 * Four ListCollectionView objects sit over the shared LIFT and USER repository collections. Each
 * view's filter predicate reads the current LiftGroup and a filter string, so any change is shown
 * by calling Refresh. A LiftGroupDetailRequest message sets LiftGroup and runs InitializeData,
 * which refreshes the views, computes the license limits and resets the editing defaults; a
 * DbCache undo-all runs InitializeData again. Repository change handlers refresh the views when
 * lifts or lift-group/user links change elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using pclibCS.Database.Cache;
using static pclibCS.Generated.GeneratedTables;
using SharedStrings;
using serverModelLib;
using serverModelLib.Model;
using System.Data;
using System.Windows;
using System.Windows.Data;
using AppLib;
using AppLib.ModalDialogs;

namespace ServerViewModelLib
{
    public class LiftGroupViewModel : AppLib.ViewModelBase
    {
        /// <summary>
        /// These repositories are fetched only when EntityManagerProxy.Manager exists at
        /// construction; otherwise they stay null, and so do the four views.
        /// </summary>
        private IEntityRepository<USER> _userRepo;
        private IEntityRepository<LIFT> _liftRepo;
        private IEntityRepository<SCHEDULER> _schedulerRepo;
        private IEntityRepository<TASK> _taskRepo;

        private DbCache _dbCache;

        /// <summary>
        /// Set while AddLifts or RemoveLifts rewrites lift_group on several lifts, so
        /// lift_PropertyChanged skips a refresh per lift; a single refresh runs once the loop ends.
        /// </summary>
        private bool _manipulatingWithLifts = false;

        /// <summary>
        /// Id of a user whose lift-group link is being removed; -1 means none. FilterAssignedUsers
        /// hides this user during the refresh that runs while it is set.
        /// </summary>
        private int _removingUserId = -1;

        /// <summary>
        /// Fetched on the first InitializeData run only, so the LicenseChanged handler is attached
        /// once however often the group changes.
        /// </summary>
        private License _license;

        private IEntityRepository<LIFT_GROUP_USER> _liftGroupUserRepo;

        #region Commands

        AppLib.RelayCommand _addLiftCmd;

        AppLib.RelayCommand _deleteLiftCmd;

        AppLib.RelayCommand _addUserCmd;

        AppLib.RelayCommand _deleteUserCmd;

        AppLib.RelayCommand _setLiftsCmd;

        #endregion Commands

        #region Properties

        /// <summary>
        /// Selections in the lists. This class only reads them: the Can* checks test their counts,
        /// and the add and remove commands copy them before changing anything.
        /// </summary>
        private ObservableCollection<LIFT> _selectedAssignedLifts;

        private ObservableCollection<LIFT> _selectedAvailableLifts;

        private ObservableCollection<USER> _selectedAssignedUsers;

        private ObservableCollection<USER> _selectedAvailableUsers;

        private bool _isExpanded = false;

        public AppLib.RelayCommand AddLiftCmd { get { return _addLiftCmd; } }

        public AppLib.RelayCommand DeleteLiftCmd { get { return _deleteLiftCmd; } }

        public AppLib.RelayCommand AddUserCmd { get { return _addUserCmd; } }

        public AppLib.RelayCommand DeleteUserCmd { get { return _deleteUserCmd; } }

        public AppLib.RelayCommand Expanded { get; private set; }

        public AppLib.RelayCommand Collapsed { get; private set; }

        public AppLib.RelayCommand SetLiftsCmd { get { return _setLiftsCmd; } }

        public ObservableCollection<LIFT> SelectedAssignedLifts { get { return _selectedAssignedLifts; } }

        public ObservableCollection<LIFT> SelectedAvailableLifts { get { return _selectedAvailableLifts; } }

        public ObservableCollection<USER> SelectedAssignedUsers { get { return _selectedAssignedUsers; } }

        public ObservableCollection<USER> SelectedAvailableUsers { get { return _selectedAvailableUsers; } }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public ObservableCollection<PLAN> Plans { get; private set; }
        /// <summary>
        /// Builds the sequence again from every GenLIFT_TYPE value on each read.
        /// </summary>
        public IEnumerable<GenLIFT_TYPE> LiftTypes { get { return Enum.GetValues(typeof(GenLIFT_TYPE)).Cast<GenLIFT_TYPE>(); } }

        public IEnumerable<GenALARM_CALL_EVALUATE_TYPE> AlarmCallRespTypes { get { return Enum.GetValues(typeof(GenALARM_CALL_EVALUATE_TYPE)).Cast<GenALARM_CALL_EVALUATE_TYPE>(); } }

        private ObservableCollection<CHECKING_CALL_PROCESSOR> _checkCallRespTypes;
        /// <summary>
        /// The same collection object as the CHECKING_CALL_PROCESSOR repository items, so entries
        /// added there appear here too.
        /// </summary>
        public ObservableCollection<CHECKING_CALL_PROCESSOR> CheckCallRespTypes { get { return _checkCallRespTypes; } }

        private LiftGroup _liftGroup;
        public LiftGroup LiftGroup
        {
            get { return _liftGroup; }
            set
            {
                _liftGroup = value;
                OnPropertyChanged("LiftGroup");
            }
        }

        ListCollectionView _assignedUsers;
        public ListCollectionView AssignedUsers
        {
            get { return _assignedUsers; }
        }

        ListCollectionView _availableUsers;
        public ListCollectionView AvailableUsers
        {
            get { return _availableUsers; }
        }

        ListCollectionView _assignedLifts;
        public ListCollectionView AssignedLifts
        {
            get { return _assignedLifts; }
        }

        ListCollectionView _availableLifts;
        public ListCollectionView AvailableLifts
        {
            get { return _availableLifts; }
        }

        private string _filterStringAssignedLifts;
        /// <summary>
        /// Changing the text refreshes the assigned-lift view at once, because FilterAssignedLifts
        /// reads this field on each evaluation.
        /// </summary>
        public string FilterStringAssignedLifts
        {
            get { return _filterStringAssignedLifts; }
            set
            {
                if (value != _filterStringAssignedLifts)
                {
                    _filterStringAssignedLifts = value;
                    _assignedLifts.Refresh();
                    OnPropertyChanged("FilterStringAssignedLifts");
                }
            }
        }

        private string _filterStringAvailableLifts;
        public string FilterStringAvailableLifts
        {
            get { return _filterStringAvailableLifts; }
            set
            {
                if (value != _filterStringAvailableLifts)
                {
                    _filterStringAvailableLifts = value;
                    _availableLifts.Refresh();
                    OnPropertyChanged("FilterStringAvailableLifts");
                }
            }
        }

        private string _filterStringAssignedUsers;
        public string FilterStringAssignedUsers
        {
            get { return _filterStringAssignedUsers; }
            set
            {
                if (value != _filterStringAssignedUsers)
                {
                    _filterStringAssignedUsers = value;
                    _assignedUsers.Refresh();
                    OnPropertyChanged("FilterStringAssignedUsers");
                }
            }
        }

        private string _filterStringAvailableUsers;
        public string FilterStringAvailableUsers
        {
            get { return _filterStringAvailableUsers; }
            set
            {
                if (value != _filterStringAvailableUsers)
                {
                    _filterStringAvailableUsers = value;
                    _availableUsers.Refresh();
                    OnPropertyChanged("FilterStringAvailableUsers");
                }
            }
        }

        private GenLIFT_TYPE _selectedLiftType;

        public GenLIFT_TYPE SelectedLiftType
        {
            get { return _selectedLiftType; }
            set
            {
                if (value != _selectedLiftType)
                {
                    _selectedLiftType = value;
                    // With Helios selected and checking calls active, a periodicity of 0 is raised
                    // to 1. Example: periodicity 0, ActiveCheckingCalls true, type set to
                    // DB_2N_HELIOS, so CheckCallPeriodicity becomes 1.
                    if (value == GenLIFT_TYPE.DB_2N_HELIOS && _checkCallPeriodicity == 0 && ActiveCheckingCalls)
                    {
                        CheckCallPeriodicity = 1;
                    }
                    OnPropertyChanged("SelectedLiftType");
                    // IsHeliosIntercomActive is derived from this field, so its change is raised
                    // here as well.
                    OnPropertyChanged("IsHeliosIntercomActive");
                }
            }
        }

        private PLAN _selectedPlan;
        public PLAN SelectedPlan
        {
            get { return _selectedPlan; }
            set
            {
                if (value != _selectedPlan)
                {
                    _selectedPlan = value; OnPropertyChanged("SelectedPlan");
                }
            }
        }

        /// <summary>
        /// Hours between active checking calls. SetLifts writes it to each lift's tel_num and
        /// passes it to the scheduler. InitializeData resets it to 72.
        /// </summary>
        private int _checkCallPeriodicity = 72;
        public int CheckCallPeriodicity
        {
            get { return _checkCallPeriodicity; }
            set
            {
                if (value != _checkCallPeriodicity) { _checkCallPeriodicity = value; OnPropertyChanged("CheckCallPeriodicity"); }
            }
        }

        private GenALARM_CALL_EVALUATE_TYPE _alarmCallRespType;
        public GenALARM_CALL_EVALUATE_TYPE AlarmCallRespType
        {
            get { return _alarmCallRespType; }
            set
            {
                if (value != _alarmCallRespType) { _alarmCallRespType = value; OnPropertyChanged("AlarmCallRespType"); }
            }
        }

        private CHECKING_CALL_PROCESSOR _checkCallRespType;
        public CHECKING_CALL_PROCESSOR CheckCallRespType
        {
            get { return _checkCallRespType; }
            set
            {
                if (value != _checkCallRespType) { _checkCallRespType = value; OnPropertyChanged("CheckCallRespType"); }
            }
        }

        /// <summary>
        /// True only while the selected lift type is DB_2N_HELIOS.
        /// </summary>
        public bool IsHeliosIntercomActive
        {
            get
            {
                if (_selectedLiftType == GenLIFT_TYPE.DB_2N_HELIOS)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool _activeCheckingCalls;
        public bool ActiveCheckingCalls
        {
            get { return _activeCheckingCalls; }
            set
            {
                if (value != _activeCheckingCalls)
                {
                    _activeCheckingCalls = value;
                    /* pokud je Helios Intercom - minimální hodnota je 1*/
                    if (SelectedLiftType == GenLIFT_TYPE.DB_2N_HELIOS && CheckCallPeriodicity == 0 && _activeCheckingCalls)
                    {
                        CheckCallPeriodicity = 1;
                    }
                    OnPropertyChanged("ActiveCheckingCalls");
                }
            }
        }

        /// <summary>
        /// First run time given to schedulers created by SetTaskAndScheduler; InitializeData resets
        /// it to the current time.
        /// </summary>
        DateTime _activeChecCallFirstRun = DateTime.Now;
        public DateTime ActiveChecCallFirstRun { get { return _activeChecCallFirstRun; } set { if (value != _activeChecCallFirstRun) { _activeChecCallFirstRun = value; OnPropertyChanged("ActiveChecCallFirstRun"); } } }

        /// <summary>
        /// Written to par1 of each active checking call task that SetTaskAndScheduler creates.
        /// </summary>
        int _activeChecCallsAttempts = 3;
        public int ActiveChecCallsAttempts { get { return _activeChecCallsAttempts; } set { if (value != _activeChecCallsAttempts) { _activeChecCallsAttempts = value; OnPropertyChanged("ActiveChecCallsAttempts"); } } }

        /// <summary>
        /// Filled by InitializeData from the license figures and this group's share of them.
        /// </summary>
        int _maxUsersLicense;
        public int MaxUsersLicense { get { return _maxUsersLicense; } }

        int _maxIntercomsLicense;
        public int MaxIntercomsLicense { get { return _maxIntercomsLicense; } }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The order matters: the views and repositories must exist before commands and the
        /// messenger handler can use them.
        /// </summary>
        public LiftGroupViewModel()
        {
            InitializeMembers();
            InitializeCommands();
            InitializeEventSystem();
        }

        /// <summary>
        /// Method to initialize the members  
        /// </summary>
        private void InitializeMembers()
        {
            _selectedAssignedLifts = new ObservableCollection<LIFT>();
            _selectedAvailableLifts = new ObservableCollection<LIFT>();
            _selectedAssignedUsers = new ObservableCollection<USER>();
            _selectedAvailableUsers = new ObservableCollection<USER>();

            // With no manager, only the selection collections are created.
            if (EntityManagerProxy.Manager != null)
            {
                _userRepo = EntityManagerProxy.Manager.GetRepository<USER>();

                // Both user views wrap the same repository collection and differ only in their
                // filter; the lift views below work the same way.
                _assignedUsers = new ListCollectionView(_userRepo.Items);
                _assignedUsers.Filter = FilterAssignedUsers;

                _availableUsers = new ListCollectionView(_userRepo.Items);
                _availableUsers.Filter = FilterAvailableUsers;

                _liftRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
                // Attaches per-lift PropertyChanged handlers as lifts enter the repository, so
                // lift_group changes refresh the lift views.
                _liftRepo.Items.CollectionChanged += LiftRepoItems_CollectionChanged;

                _assignedLifts = new ListCollectionView(_liftRepo.Items);
                _assignedLifts.Filter = FilterAssignedLifts;

                _availableLifts = new ListCollectionView(_liftRepo.Items);
                _availableLifts.Filter = FilterAvailableLifts;

                _schedulerRepo = EntityManagerProxy.Manager.GetRepository<SCHEDULER>();

                _taskRepo = EntityManagerProxy.Manager.GetRepository<TASK>();

                _checkCallRespTypes = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>().Items;

                Plans = EntityManagerProxy.Manager.GetRepository<PLAN>().Items;

                _dbCache = DbCache.GetInstance();

                // After an undo-all the data is reloaded through InitializeData.
                _dbCache.AfterUndoAll += _dbCache_AfterUndoAll;


                _liftGroupUserRepo = EntityManagerProxy.Manager.GetRepository<LIFT_GROUP_USER>();

                _liftGroupUserRepo.Items.CollectionChanged += LiftGroupRepoItems_CollectionChanged;
            }
        }

        /// <summary>
        /// Refreshes the user views when a lift-group/user link is added or removed, but only if
        /// that link's group is one of the logged-in user's LiftGroups.
        /// </summary>
        void LiftGroupRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (LIFT_GROUP_USER lgu in e.NewItems)
                {
                    var lgus = LoggedUser.User.LiftGroups;
                    if (lgus.Any(x => x.Id.Equals(lgu.lift_group_id)))
                    {
                        UpdateUsers();
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (LIFT_GROUP_USER lgu in e.OldItems)
                {
                    var lgus = LoggedUser.User.LiftGroups;
                    if (lgus.Any(x => x.Id.Equals(lgu.lift_group_id)))
                    {
                        // Holds the removed link's user id during the refresh, so
                        // FilterAssignedUsers hides that user even if _liftGroup.Users still holds
                        // them. The id is reset to -1 right after.
                        _removingUserId = (int)lgu.user_id;
                        UpdateUsers();
                        _removingUserId = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches every handler attached in InitializeMembers and InitializeEventSystem. The null
        /// checks cover the case where no manager existed at construction.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            Messenger.Default.Unregister<LiftGroupDetailRequest>(this, SetLiftGroupDetail);

            if (_dbCache != null)
            {
                _dbCache.AfterUndoAll -= _dbCache_AfterUndoAll;
            }

            if (_liftRepo != null)
            {
                _liftRepo.Items.CollectionChanged -= LiftRepoItems_CollectionChanged;
            }

            if (_liftGroupUserRepo != null)
            {
                _liftGroupUserRepo.Items.CollectionChanged -= LiftGroupRepoItems_CollectionChanged;
            }
        }

        /// <summary>
        /// Handles only Add and Remove: lifts entering the collection get lift_PropertyChanged, and
        /// lifts leaving it lose it.
        /// </summary>
        void LiftRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (LIFT lift in e.NewItems)
                {
                    lift.PropertyChanged += lift_PropertyChanged;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (LIFT lift in e.OldItems)
                {
                    lift.PropertyChanged -= lift_PropertyChanged;
                }
            }
        }

        void lift_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only lift_group changes matter, because they decide whether a lift is assigned,
            // available or neither.
            if (e.PropertyName == "lift_group"
                && !_manipulatingWithLifts)
            {
                UpdateLifts();
            }
        }

        /// <summary>
        /// Each command's can-execute delegate reads the selection counts or state, so its enabled
        /// state follows the current selections.
        /// </summary>
        private void InitializeCommands()
        {
            _addUserCmd = new RelayCommand(param => AddUser(), param => CanAddUser());
            _deleteUserCmd = new RelayCommand(param => DeleteUser(), param => CanDeleteUser());

            _addLiftCmd = new RelayCommand((p) => AddLifts(), (p) => CanAddLifts());
            _deleteLiftCmd = new RelayCommand((p) => RemoveLifts(), (p) => CanDeleteLifts());

            // The two commands exclude each other: Expanded runs only while collapsed, and
            // Collapsed only while expanded.
            Expanded = new RelayCommand(c => IsExpanded = true, c => !IsExpanded);
            Collapsed = new RelayCommand(c => IsExpanded = false, c => IsExpanded);
            _setLiftsCmd = new RelayCommand((p) => SetLifts(), (p) => CanSetLifts());
        }

        /// <summary>
        /// Applies the editor's plan, alarm call type, checking call type, periodicity and lift
        /// type to the assigned lifts once the user confirms. For Helios lifts it also creates or
        /// removes the active checking call task and its scheduler.
        /// </summary>
        private void SetLifts()
        {
            /*Nastavit změněné údaje?*/
            bool? result = new ConfirmWindow().ShowDialog(Application.Current.MainWindow, Resources.Server_LiftGroupViewModel_SetLiftsConfirmTitle,
                Resources.Server_LiftGroupViewModel_SetLiftsConfirmMessage, Resources.Server_LiftGroupViewModel_SetLiftsConfirmSolution);

            // A declined dialog leaves every lift unchanged.
            if (!result.Value)
            {
                return;
            }

            // Copies the assigned-lift view, not GroupLifts, so an active assigned-lift name
            // filter narrows which lifts are changed.
            List<LIFT> liftList = new List<LIFT>(_assignedLifts.Cast<LIFT>());

            foreach (LIFT lift in liftList)
            {
                lift.plan = _selectedPlan;

                lift.tel_num.lift_alarm_call_resp_type = _alarmCallRespType;
                // Stores the processor's name, not the entity; CheckCallRespType must therefore be
                // set here.
                lift.tel_num.lift_checking_call_resp_type = _checkCallRespType.name;
                lift.tel_num.checking_call_periodicity = _checkCallPeriodicity;

                //if do not want to set heliosintercom type, i need load old type and if it was intercom, delete tasks
                if (lift.lift_type == GenLIFT_TYPE.DB_2N_HELIOS && _selectedLiftType != GenLIFT_TYPE.DB_2N_HELIOS)
                {
                    SetTaskAndScheduler(false, lift, 0);
                }

                // Overwritten only after the check above, which needs the old type to spot lifts
                // leaving Helios.
                lift.lift_type = _selectedLiftType;

                /*pokud je Helios Intercomm - nastavit task a scheduler, v jiném případě odstranit*/
                if (_selectedLiftType == GenLIFT_TYPE.DB_2N_HELIOS)
                {
                    // Example: a Helios lift with checking calls active and periodicity 72 gets a
                    // fresh task and an hourly scheduler with hours = 72.
                    if (_activeCheckingCalls)
                    {
                        SetTaskAndScheduler(true, lift, _checkCallPeriodicity);
                    }
                    else
                    {
                        SetTaskAndScheduler(false, lift, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Enabled while the assigned-lift view shows at least one lift, so the name filter counts
        /// too.
        /// </summary>
        private bool CanSetLifts()
        {
            return _assignedLifts.Count > 0;
        }

        #endregion Constructors

        #region Event Systems

        /// <summary>
        /// SetLiftGroupDetail receives the group to edit through this registration; OnDispose
        /// removes it.
        /// </summary>
        public void InitializeEventSystem()
        {
            Messenger.Default.Register<LiftGroupDetailRequest>(this, SetLiftGroupDetail);
        }
        #endregion Event Systems


        /// <summary>
        /// Reloads the editor for the current LiftGroup. It clears the lift name filters, refreshes
        /// all four views, collapses the panel, works out the license limits and resets the fields
        /// that SetLifts applies.
        /// </summary>
        void InitializeData()
        {
            // The fields are written directly, so no change notification is raised for the lift
            // filter texts; the user filter texts are kept.
            _filterStringAssignedLifts = null;
            _filterStringAvailableLifts = null;

            UpdateLifts();
            UpdateUsers();
            UpdateView();

            if (_license == null)
            {
                _license = License.Instance;
                _license.LicenseChanged += _license_LicenseChanged;
            }

            if (_liftGroup != null)
            {
                // The limit is the license total minus what other groups use. Example: Users 100,
                // UsersUsed 30, this group's LicenseUsers 10, so 100 - 30 + 10 = 80. If UsersUsed
                // equals LicenseUsers, this group holds all the used licenses and the limit is the
                // full 100.
                _maxUsersLicense = License.UsersUsed == _liftGroup.LicenseUsers ? License.Users : License.Users - License.UsersUsed + _liftGroup.LicenseUsers;
                _maxIntercomsLicense = License.IntercomsUsed == _liftGroup.LicenseIntercoms ? License.Intercoms : License.Intercoms - License.IntercomsUsed + _liftGroup.LicenseIntercoms;
                OnPropertyChanged("MaxUsersLicense");
                OnPropertyChanged("MaxIntercomsLicense");
            }

            /*init default assigned lift fields values*/
            SelectedLiftType = GenLIFT_TYPE.DB_UNKNOWN;
            SelectedPlan = null;
            CheckCallPeriodicity = 72;
            AlarmCallRespType = GenALARM_CALL_EVALUATE_TYPE.DB_NORMAL_CALL;
            // FirstOrDefault gives null when no processor named DB_15 exists.
            CheckCallRespType = (from x in _checkCallRespTypes where x.name == "DB_15" select x).FirstOrDefault();
            ActiveCheckingCalls = false;
            ActiveChecCallFirstRun = DateTime.Now;
            ActiveChecCallsAttempts = 3;
        }

        /// <summary>
        /// Only re-raises the notifications; the two limits are recomputed only in InitializeData.
        /// </summary>
        void _license_LicenseChanged()
        {
            OnPropertyChanged("MaxUsersLicense");
            OnPropertyChanged("MaxIntercomsLicense");
        }

        /// <param name="add">bool value - add or remove task and scheduler</param>
        /// <param name="lift">lift instance</param>
        private void SetTaskAndScheduler(bool add, LIFT lift, int hours)
        {
            // Both branches find the task whose strpar1 equals the lift's phone number.
            // SingleOrDefault throws if more than one task matches, so each number may have at
            // most one task and scheduler. The hours parameter is used only when adding.
            if (add)
            {
                /*add*/
                var task = (from x in _taskRepo.Items.AsParallel()
                            where x.strpar1 == lift.tel_num.tel_num
                            select x).SingleOrDefault();

                SCHEDULER sch = null;

                // Any existing task and its scheduler are deleted first, so adding replaces the
                // pair instead of duplicating it.
                if (task != null)
                {
                    sch = (from x in _schedulerRepo.Items.AsParallel()
                           where x.task == task
                           select x).SingleOrDefault();
                    _taskRepo.Delete(task);
                    if (sch != null)
                    {
                        _schedulerRepo.Delete(sch);
                    }
                }

                // The new task is saved before the scheduler is created, so the scheduler refers
                // to a saved task.
                task = _taskRepo.New();

                task.type = GenTASK_TYPE.DB_ACTIVE_CHECKING_CALL;
                task.strpar1 = lift.tel_num.tel_num;
                task.par1 = ActiveChecCallsAttempts;

                _taskRepo.Save(task);

                sch = _schedulerRepo.New();

                // An hourly scheduler runs the task every given number of hours, starting at
                // ActiveChecCallFirstRun.
                sch.type = GenSCHEDULER_TYPE.DB_HOURLY;
                sch.first_run = ActiveChecCallFirstRun;
                sch.hours = hours;
                sch.task = task;

                _schedulerRepo.Save(sch);
            }
            else
            {
                /*remove*/
                var task = (from x in _taskRepo.Items.AsParallel()
                            where x.strpar1 == lift.tel_num.tel_num
                            select x).SingleOrDefault();

                SCHEDULER sch = null;

                if (task != null)
                {
                    sch = (from x in _schedulerRepo.Items.AsParallel()
                           where x.task == task
                           select x).SingleOrDefault();
                    _taskRepo.Delete(task);
                    if (sch != null)
                    {
                        _schedulerRepo.Delete(sch);
                    }
                }
            }
        }

        /// <summary>
        /// Both views are refreshed because one lift_group change moves a lift from one list to the
        /// other.
        /// </summary>
        private void UpdateLifts()
        {
            _assignedLifts.Refresh();
            _availableLifts.Refresh();
        }

        private void UpdateUsers()
        {
            _assignedUsers.Refresh();
            _availableUsers.Refresh();
        }

        private void UpdateView()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// Unlike the FilterString properties, these set the field without a change notification
        /// and refresh only their own view.
        /// </summary>
        public void SearchAssignedLifts(string filterString)
        {
            _filterStringAssignedLifts = filterString;
            _assignedLifts.Refresh();
        }

        public void SearchAvailableLifts(string filterString)
        {
            _filterStringAvailableLifts = filterString;
            _availableLifts.Refresh();
        }

        /// <summary>
        /// Needs a selection and a logged-in user whose LiftGroups list is empty; CanDeleteUser
        /// applies the same rule.
        /// </summary>
        private bool CanDeleteLifts()
        {
            return _selectedAssignedLifts.Count > 0 && LoggedUser.User.LiftGroups.Count==0;
        }

        /// <summary>
        /// Detaches the selected lifts from the group and clears each lift's users list.
        /// </summary>
        private void RemoveLifts()
        {
            List<LIFT> lifts = new List<LIFT>(_selectedAssignedLifts);

            // The selection is copied first, because the list may change as the lifts leave the
            // assigned view.
            _manipulatingWithLifts = true;

            foreach (LIFT lift in lifts)
            {
                lift.lift_group = null;

                // The users list is copied before removing, since a collection can't be changed
                // while it is being enumerated.
                List<USER> us = new List<USER>(lift.users);
                foreach (USER user in us)
                {
                    lift.users.Remove(user);
                }
            }

            _manipulatingWithLifts = false;

            UpdateLifts();
        }
        /// <summary>
        /// Needs at least one selected available lift.
        /// </summary>
        private bool CanAddLifts()
        {
            return _selectedAvailableLifts.Count > 0;
        }

        /// <summary>
        /// Moves the selected lifts into this group, replacing each lift's users with the group's
        /// users.
        /// </summary>
        private void AddLifts()
        {
            List<LIFT> lifts = new List<LIFT>(_selectedAvailableLifts);

            if (lifts.Count > 20)
            {
                IsBusyWindow.IsBusyForced = true;
            }

            _manipulatingWithLifts = true;

            foreach (LIFT lift in lifts)
            {
                // Raises lift_group changes, which lift_PropertyChanged ignores while
                // _manipulatingWithLifts is set.
                lift.lift_group = _liftGroup.LiftGroupEntity;

                List<USER> us = new List<USER>(lift.users);
                foreach (USER user in us)
                {
                    lift.users.Remove(user);
                }

                // The group's users are copied before being added to each lift.
                List<USER> pokus = new List<USER>(_liftGroup.Users);
                pokus.ForEach(user => lift.users.Add(user));
            }

            _manipulatingWithLifts = false;
            UpdateLifts();
            IsBusyWindow.IsBusyForced = false;
        }

        private bool CanDeleteUser()
        {
            return _selectedAssignedUsers.Count > 0 && LoggedUser.User.LiftGroups.Count == 0;
        }


        /// <summary>
        /// Every lift of this group, whatever the current assigned-lift filter.
        /// </summary>
        private List<LIFT> GroupLifts()
        {
            // Needs a current LiftGroup, because it reads _liftGroup.LiftGroupEntity.
            return _liftRepo.Items.Where(l => l.lift_group != null && l.lift_group.Equals(_liftGroup.LiftGroupEntity)).ToList();
        }

        /// <summary>
        /// Removes the selected users from the group and unlinks each of them from every lift of
        /// the group.
        /// </summary>
        private void DeleteUser()
        {
            List<USER> users = new List<USER>(_selectedAssignedUsers);
            // Every lift of the group, whatever the current assigned-lift filter, is unlinked
            // from the user.
            List<LIFT> lifts = GroupLifts();
            // The selection was copied first, because removing users refreshes the views that the
            // selection comes from.
            foreach (USER user in users)
            {
                _liftGroup.Users.Remove(user);
                foreach (LIFT lift in lifts)
                {
                    user.lifts.Remove(lift);
                }
            }
            UpdateUsers();
        }

        private bool CanAddUser()
        {
            return _selectedAvailableUsers.Count > 0;
        }

        /// <summary>
        /// Adds the selected users to the group. Every plan from the users' other lift groups is
        /// added to this group if missing, and each user is linked to every lift of the group.
        /// </summary>
        private void AddUser()
        {
            List<USER> users = new List<USER>(_selectedAvailableUsers);
            if (users.Count > 20)
            {
                IsBusyWindow.IsBusyForced = true;
            }
            List<PLAN> plans = new List<PLAN>();

            // The plans come from every lift group of each selected user; Distinct then removes
            // repeats before the Contains check.
            IEnumerable<LIFT_GROUP> lgs = users.SelectMany(x => x.lift_groups);
            foreach (LIFT_GROUP lg in lgs)
            {
                foreach (PLAN plan in lg.plans)
                {
                    plans.Add(plan);
                }
            }

            IEnumerable<PLAN> distinctPlans = plans.Distinct();

            foreach (PLAN plan in distinctPlans)
            {
                if (!_liftGroup.Plans.Contains(plan))
                {
                    _liftGroup.Plans.Add(plan);
                }
            }


            // Users join the group before GroupLifts runs, so the links below cover the group's
            // full set of lifts.
            foreach (USER user in users)
            {
                _liftGroup.Users.Add(user);
            }
            // New users are linked to every lift of the group, whatever the current assigned-lift
            // filter.
            List<LIFT> lifts = GroupLifts();

            // Example: 2 new users and 3 group lifts make 6 links.
            users.ForEach(user => lifts.ForEach(lift => lift.users.Add(user)));

            UpdateUsers();
            IsBusyWindow.IsBusyForced = false;
        }

        /// <summary>
        /// A lift is available only when it has no lift_group at all, and its name contains the
        /// filter text, ignoring case. A logged-in user with any LiftGroups sees no available
        /// lifts.
        /// </summary>
        private bool FilterAvailableLifts(object item)
        {
            LIFT lift = item as LIFT;
            if (lift == null || _liftGroup == null || LoggedUser.User.LiftGroups.Count>0)
            {
                return false;
            }
            if (lift.lift_group == null)
            {
                if (!String.IsNullOrEmpty(_filterStringAvailableLifts) && lift.name.IndexOf(_filterStringAvailableLifts, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A lift is assigned when its lift_group equals this group's entity and its name contains
        /// the filter text, ignoring case.
        /// </summary>
        private bool FilterAssignedLifts(object item)
        {
            LIFT lift = item as LIFT;
            if (lift == null || _liftGroup == null)
            {
                return false;
            }
            if (lift.lift_group != null && lift.lift_group.Equals(_liftGroup.LiftGroupEntity))
            {
                if (!String.IsNullOrEmpty(_filterStringAssignedLifts) && lift.name.IndexOf(_filterStringAssignedLifts, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Excludes users already in the group, users whose username does not contain the filter
        /// text, and users whose user_flags is 1. As with lifts, a logged-in user with LiftGroups
        /// sees none.
        /// </summary>
        private bool FilterAvailableUsers(object item)
        {
            USER user = item as USER;
            if (user == null || _liftGroup == null || LoggedUser.User.LiftGroups.Count>0)
            {
                return false;
            }

            if (_liftGroup.Users.AsParallel().Contains(user) || 
                 (!String.IsNullOrEmpty(_filterStringAvailableUsers) && user.username.IndexOf(_filterStringAvailableUsers, StringComparison.OrdinalIgnoreCase) == -1)
                 || user.user_flags == 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows members of the group whose username matches the filter, except the user held in
        /// _removingUserId.
        /// </summary>
        private bool FilterAssignedUsers(object item)
        {
            USER user = item as USER;
            if (user == null || _liftGroup == null)
            {
                return false;
            }
            if (_removingUserId != -1 && _removingUserId == (long)user.Id)
            {
                return false;
            }

            if (!_liftGroup.Users.AsParallel().Contains(user) ||
                (!String.IsNullOrEmpty(_filterStringAssignedUsers) && user.username.IndexOf(_filterStringAssignedUsers, StringComparison.OrdinalIgnoreCase) == -1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null message clears LiftGroup and skips InitializeData, so the views are not refreshed
        /// for it.
        /// </summary>
        private void SetLiftGroupDetail(LiftGroupDetailRequest req)
        {
            if (req.Message == null)
            {
                LiftGroup = null;
                return;
            }

            LiftGroup = req.Message;

            InitializeData();
        }


        /// <summary>
        /// Reloads after an undo-all, so the lists and license limits match the restored data and
        /// the editing defaults are reset.
        /// </summary>
        void _dbCache_AfterUndoAll()
        {
            this.InitializeData();
        }

    }
}
