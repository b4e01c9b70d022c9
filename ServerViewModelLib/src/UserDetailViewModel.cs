/*
 * Edits one user's role, assigned lifts, notification triggers and SIP port settings. MvvmLight
 * Messenger drives it once InitializeEventSystem has registered. A UserDetailRequest sets User and
 * rebuilds everything in InitializeData, a CreateUserResponse re-raises User, and a
 * RemoveUserResponse for the shown user disposes. Assigned and available lifts are two
 * ListCollectionViews over the same repository items, split by whether the user's Lifts contains
 * each lift and narrowed by their filter strings. Triggers are kept as the user's saved triggers
 * plus the enum values not yet used, and adding or deleting moves entries between the two lists.
 */
namespace ServerViewModelLib
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using AppLib;
    using GalaSoft.MvvmLight.Messaging;
    using static pclibCS.Generated.GeneratedTables;
    using serverModelLib;
    using serverModelLib.Model;
    using System.Windows.Data;

    /// <summary>
    /// User detail view model class.
    /// </summary>
    public class UserDetailViewModel : ViewModelBase
    {
        #region Backing fields
        
        /// <summary>
        /// The repositories and the collection views are assigned only when
        /// EntityManagerProxy.Manager is non-null, and otherwise stay null.
        /// </summary>
        private IEntityRepository<ROLE> _roleRepo;
        private IEntityRepository<LIFT> _liftsRepo;
        private IEntityRepository<USER_TRIGGER_TYPE> _triggersRepo;

        private RelayCommand _addLiftCmd;
        private RelayCommand _deleteLiftCmd;
        private RelayCommand _addTriggerCmd;
        private RelayCommand _deleteTriggerCmd;
        private RelayCommand _showGroupsCmd;

        /// <summary>
        /// Trigger chosen from AvailableTriggers; AddTrigger is enabled only while this is
        /// non-null.
        /// </summary>
        private TriggersEnumClass _selectedTrigger;
        private ListCollectionView _roles;
        private ListCollectionView _assignedLifts;
        private ListCollectionView _availableLifts;

        private string _filterStringAssignedLifts;
        private string _filterStringAvailableLifts;

        /// <summary>
        /// Overwritten on every read of RoleIsEnabled; FilterRoles reads the property, not this
        /// field.
        /// </summary>
        private bool _roleIsEnabled = true;

        /// <summary>
        /// Lifts selected in the assigned and available lists; DeleteLift and AddLift act on copies
        /// of these.
        /// </summary>
        private ObservableCollection<LIFT> _selectedAssignedLifts;
        private ObservableCollection<LIFT> _selectedAvailableLifts;
        /// <summary>
        /// Trigger types the user does not have yet; DeleteTrigger and AddTrigger move entries in
        /// and out.
        /// </summary>
        private ObservableCollection<TriggersEnumClass> _availableTriggers;
        /// <summary>
        /// The current user's saved triggers, kept in step with the trigger repository by
        /// TriggersRepoItems_CollectionChanged.
        /// </summary>
        private ObservableCollection<USER_TRIGGER_TYPE> _usersTriggers;

        private User _user;
        #endregion

        #region Constructors and destructors.
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDetailViewModel" /> class.
        /// </summary>
        public UserDetailViewModel()
        {
            // Members come first because the command lambdas and filters refer to the collections
            // created here.
            InitializeMembers();
            InitializeCommands();
        }
        #endregion

        #region Methods
        #region Methods defines by programmer
        private void InitializeMembers()
        {
            _availableTriggers = new ObservableCollection<TriggersEnumClass>();
            _usersTriggers = new ObservableCollection<USER_TRIGGER_TYPE>();
            _selectedAssignedLifts = new ObservableCollection<LIFT>();
            _selectedAvailableLifts = new ObservableCollection<LIFT>();

            if (EntityManagerProxy.Manager != null)
            {
                _roleRepo = EntityManagerProxy.Manager.GetRepository<ROLE>();

                _triggersRepo = EntityManagerProxy.Manager.GetRepository<USER_TRIGGER_TYPE>();
                // Receives triggers added or removed for any user; the handler keeps only those of
                // the current user.
                _triggersRepo.Items.CollectionChanged += TriggersRepoItems_CollectionChanged;

                _liftsRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
                // Both lift views share the same source, and each filter decides its half, so
                // every lift appears in at most one of them.
                _assignedLifts = new ListCollectionView(_liftsRepo.Items);
                _assignedLifts.Filter = FilterAssignedLifts;

                _availableLifts = new ListCollectionView(_liftsRepo.Items);
                _availableLifts.Filter = FilterAvailableLifts;

                _roles = new ListCollectionView(EntityManagerProxy.Manager.GetRepository<ROLE>().Items);
                _roles.Filter = FilterRoles;

                // ShowGroupsCmd is created only here, so it stays null when there is no manager.
                _showGroupsCmd = new RelayCommand(p => ShowGroups(), p => CanShowGroups());
            }
        }

        /// <summary>
        /// This method show LiftGroupView UserControl and send actual user.
        /// </summary>
        private void ShowGroups()
        {
            Messenger.Default.Send<CreateUserRequest>(new CreateUserRequest { User = this.User });
        }

        /// <summary>
        /// This method can show LiftGroupView, if User is not null and is not the logged user. Else return false.
        /// </summary>
        /// <returns>True if a user is set and it is not the logged user.</returns>
        private bool CanShowGroups()
        {
            return (this.User != null && !this.User.UserEntity.Equals(LoggedUser.User.UserEntity));
        }

        private void RemoveUserResponse(RemoveUserResponse resp)
        {
            // Only a response for the user currently shown disposes this view model.
            if (resp.user == this.User)
            {
                OnDispose();
            }
        }

        /// <summary>
        /// This method updates user when response from EditUserViewModel is transferred.
        /// </summary>
        /// <param name="resp">Create user response.</param>
        private void UpdateUserResponse(CreateUserResponse resp)
        {
            // Re-raising User makes bindings re-read the user's edited values.
            OnPropertyChanged("User");
        }

        /// <summary>
        /// Roles collection filter. Only available roles for current user show in combo box.
        /// </summary>
        /// <param name="item">Item of role repo.</param>
        /// <returns>If true show role, else hide role in collection view.</returns>
        private bool FilterRoles(object item)
        {
            // Shows nothing until a user is set. While RoleIsEnabled is true and the logged user
            // has lift groups, roles with license, checking_calls_settings or storages set to 1
            // are hidden; for example, a role with storages = 1 is hidden for a group-restricted
            // operator.
            ROLE r = item as ROLE;

            if (r == null || _user == null)
            {
                return false;
            }

            if (RoleIsEnabled)
            {
                if (LoggedUser.User.LiftGroups.Count > 0 && (r.license == 1 || r.checking_calls_settings == 1 || r.storages == 1))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Hides lifts already assigned to the user, lifts whose name does not contain the filter
        /// text ignoring case (filter "ab" keeps "Lab 1"), and every lift when the logged user has
        /// lift groups.
        /// </summary>
        private bool FilterAvailableLifts(object item)
        {
            LIFT lift = item as LIFT;

            if (lift == null || _user == null)
            {
                return false;
            }

            if (_user.Lifts.AsParallel().Contains(lift) ||
                    (!string.IsNullOrEmpty(_filterStringAvailableLifts) && lift.name.IndexOf(_filterStringAvailableLifts, StringComparison.OrdinalIgnoreCase) == -1) || LoggedUser.User.LiftGroups.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Shows only the user's own lifts, narrowed by the assigned-lift filter text in the same
        /// case-insensitive way.
        /// </summary>
        private bool FilterAssignedLifts(object item)
        {
            LIFT lift = item as LIFT;

            if (lift == null || _user == null)
            {
                return false;
            }

            if (!_user.Lifts.AsParallel().Contains(lift) ||
                !string.IsNullOrEmpty(_filterStringAssignedLifts) && lift.name.IndexOf(_filterStringAssignedLifts, StringComparison.OrdinalIgnoreCase) == -1)
                return false;

            return true;
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            Messenger.Default.Unregister<UserDetailRequest>(this, SetUserDetail);
            Messenger.Default.Unregister<CreateUserResponse>(this, UpdateUserResponse);
            if (_triggersRepo != null)
            {
                _triggersRepo.Items.CollectionChanged -= TriggersRepoItems_CollectionChanged;
            }
            // Detaches the Lifts handler attached in SetUserDetail so the old user's list stops
            // refreshing these views.
            if (this.User != null)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)this.User.Lifts).CollectionChanged -= this.UserDetailViewModel_CollectionChanged;
            }
        }

        /// <summary>
        /// Handles only Add and Remove; Reset, Replace and Move actions leave _usersTriggers
        /// unchanged. AddTrigger never adds to _usersTriggers itself, so a new trigger appears only
        /// when the repository reports it here. The Contains checks keep duplicates out and skip
        /// triggers DeleteTrigger already removed.
        /// </summary>
        private void TriggersRepoItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (USER_TRIGGER_TYPE trigger in e.NewItems)
                {
                    if (_user != null && trigger.user_id == _user.Id && !_usersTriggers.Contains(trigger))
                    {
                        _usersTriggers.Add(trigger);
                    }
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (USER_TRIGGER_TYPE trigger in e.OldItems)
                {
                    if (_user != null && trigger.user_id == _user.Id && _usersTriggers.Contains(trigger))
                    {
                        _usersTriggers.Remove(trigger);
                    }
                }
            }
        }

        private void InitializeCommands()
        {
            _addLiftCmd = new RelayCommand(param => AddLift(), param => CanAddLift());
            _deleteLiftCmd = new RelayCommand(param => DeleteLift(), param => CanDeleteLift());
            _addTriggerCmd = new RelayCommand(param => AddTrigger(), param => CanAddTrigger());
            // The command parameter must be the USER_TRIGGER_TYPE to delete, since it is cast
            // directly.
            _deleteTriggerCmd = new RelayCommand(param => DeleteTrigger((USER_TRIGGER_TYPE)param), param => CanDeleteTrigger());
            // The automatic commands write fixed port numbers into the user, and the default
            // commands write 0.
            LocalRtpAutomaticCmd = new RelayCommand(a => {User.SipRtpPort = 4000;});
            LocalRtpDefaultCmd = new RelayCommand(a => { User.SipRtpPort = 0; });
            LocalAutomaticCmd = new RelayCommand(a => { User.SipPort = 5060; });
            LocalDefaultCmd = new RelayCommand(a => { User.SipPort = 0; });
        }

        private bool CanDeleteTrigger()
        {
            return LoggedUser.User.IsAdmin || LoggedUser.User.Rights.UserManagement;
        }

        /// <summary>
        /// Deleting needs admin or user-management rights and at least one selected assigned lift,
        /// and is refused while the logged user has lift groups.
        /// </summary>
        private bool CanDeleteLift()
        {
            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.UserManagement)
            {
                if (_selectedAssignedLifts.Count > 0)
                {
                    if (LoggedUser.User.LiftGroups.Count > 0)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// "sms" and "email" switch on the matching notification flag; any other string does
        /// nothing, and neither flag is ever cleared here.
        /// </summary>
        private void ChannelNotify(string channel)
        {
            if (channel == "sms")
            {
                _user.SMSNotifications = true;
            }
            else if (channel == "email")
            {
                _user.EmailNotifications = true;
            }
        }
        
        /// <summary>
        /// The freed trigger type is appended to the end of AvailableTriggers, so its position can
        /// differ from the enum order built in InitializeData.
        /// </summary>
        private void DeleteTrigger(USER_TRIGGER_TYPE trigger)
        {
            _triggersRepo.Delete(trigger);
            _usersTriggers.Remove(trigger);
            _availableTriggers.Add(new TriggersEnumClass(trigger.trigger_type_id));
        }

        private bool CanAddTrigger()
        {
            return !(_selectedTrigger == null);
        }

        /// <summary>
        /// Saves a new trigger for the current user; it reaches UsersTriggers through the
        /// repository's collection-changed event, while the chosen type leaves the available list
        /// at once.
        /// </summary>
        private void AddTrigger()
        {
            USER_TRIGGER_TYPE trigger = _triggersRepo.New();
            trigger.user_id = _user.Id;
            trigger.trigger_type_id = _selectedTrigger.Trigger;
            _triggersRepo.Save(trigger);
            _availableTriggers.Remove(_selectedTrigger);
        }

        private bool CanAddLift()
        {
            return _selectedAvailableLifts.Count > 0;
        }

        /// <summary>
        /// Refused with an error window when the edited user has lift groups. Otherwise it iterates
        /// a copy of the selection, since each removal raises CollectionChanged and refreshes the
        /// views that selection is bound to.
        /// </summary>
        private void DeleteLift()
        {
            if (User.LiftGroups.Count > 0)
            {
                AppLib.ModalDialogs.ErrorWindow er = new AppLib.ModalDialogs.ErrorWindow();
                er.ShowDialog(System.Windows.Application.Current.MainWindow, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningTitle, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningMessage, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningSolution);
            }
            else
            {
                var lifts = new List<LIFT>(_selectedAssignedLifts);
                foreach (LIFT lift in lifts)
                {
                    _user.Lifts.Remove(lift);
                }
                UpdateLifts();
            }
        }

        /// <summary>
        /// Also refused when any selected lift already belongs to a lift group, so such lifts
        /// cannot be assigned one by one.
        /// </summary>
        private void AddLift()
        {
            var lifts = new List<LIFT>(_selectedAvailableLifts);
            if ((User.LiftGroups.Count > 0) || (lifts.Any(x => x.lift_group != null)))
            {
                AppLib.ModalDialogs.ErrorWindow er = new AppLib.ModalDialogs.ErrorWindow();
                er.ShowDialog(System.Windows.Application.Current.MainWindow, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningTitle, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningMessage, SharedStrings.Resources.Server_UserDetailViewModel_MoveLiftWarningSolution);
            }
            else
            {

                foreach (LIFT lift in lifts)
                {
                    _user.Lifts.Add(lift);
                }
                UpdateLifts();
            }
        }

        /// <summary>
        /// Rebuilds state for a newly set user: it refreshes the lift views, collects the user's
        /// triggers from the repository, then lists every GenTRIGGER_TYPE value and removes those
        /// the user already has. For example, with three enum values and one saved trigger, two
        /// remain available.
        /// </summary>
        private void InitializeData()
        {
            UpdateLifts();
            _usersTriggers.Clear();
            foreach (USER_TRIGGER_TYPE trigger in _triggersRepo.Items)
            {
                if (trigger.user_id == _user.Id)
                {
                    _usersTriggers.Add(trigger);
                }
            }
            _availableTriggers.Clear();
            foreach (GenTRIGGER_TYPE trigger in Enum.GetValues(typeof(GenTRIGGER_TYPE)))
            {
                _availableTriggers.Add(new TriggersEnumClass(trigger));
            }
            foreach (USER_TRIGGER_TYPE trigger in _usersTriggers)
            {
                TriggersEnumClass item = _availableTriggers.SingleOrDefault(x => x.Trigger == trigger.trigger_type_id);
                if (item != null)
                {
                    _availableTriggers.Remove(item);
                }
            }
            SelectedTrigger = null;

            // A user with no role who is not an admin gets the default role named "DB_DISPATCHER";
            // SingleOrDefault throws if several roles match and leaves null if none does.
            if (_user.Role == null && !_user.IsAdmin)
            {
                _user.Role = _roleRepo.Items.SingleOrDefault(x => x.default_role == 1 && x.name == "DB_DISPATCHER");
            }

            // Roles and RoleIsEnabled depend on the new user, so both are refreshed last, after
            // the role may have been assigned.
            _roles.Refresh();
            OnPropertyChanged("RoleIsEnabled");
        }

        /// <summary>
        /// Must be called after construction; until then no messages reach this view model.
        /// </summary>
        public void InitializeEventSystem()
        {
            Messenger.Default.Register<UserDetailRequest>(this, SetUserDetail);
            Messenger.Default.Register<CreateUserResponse>(this, UpdateUserResponse);
            Messenger.Default.Register<RemoveUserResponse>(this, this.RemoveUserResponse);
        }

        /// <summary>
        /// Moves the Lifts subscription from the previous user to the new one before rebuilding the
        /// data.
        /// </summary>
        private void SetUserDetail(UserDetailRequest req)
        {
            if (this.User != null)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)this.User.Lifts).CollectionChanged -= this.UserDetailViewModel_CollectionChanged;
            }
            this.User = req.Message;
            ((System.Collections.Specialized.INotifyCollectionChanged)this.User.Lifts).CollectionChanged += this.UserDetailViewModel_CollectionChanged;
            InitializeData();
        }

        /// <summary>
        /// Refreshes both views once per added or removed lift, because their filters depend on the
        /// user's Lifts, which the views do not observe.
        /// </summary>
        private void UserDetailViewModel_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    LIFT lift = (LIFT)item;
                    UpdateLifts();
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    LIFT lift = (LIFT)item;
                    UpdateLifts();
                }
            }
        }

        private void UpdateLifts()
        {
            _assignedLifts.Refresh();
            _availableLifts.Refresh();
        }

        /// <summary>
        /// This method sets user to logged user if logged user is not admin.
        /// </summary>
        public void SetUserWithoutRights()
        {
            if (LoggedUser.User != null)
            {
                // The logged user is shown only when both the admin flag and the user-management
                // right are missing.
                if (!LoggedUser.User.IsAdmin && !LoggedUser.User.Rights.UserManagement)
                {
                    this.User = LoggedUser.User;
                }
            }
        }
        #endregion
        #endregion

        #region Properties and indexers.
        public RelayCommand AddLiftCmd { get { return _addLiftCmd; } }

        public RelayCommand DeleteLiftCmd { get { return _deleteLiftCmd; } }

        public RelayCommand AddTriggerCmd { get { return _addTriggerCmd; } }

        public RelayCommand DeleteTriggerCmd { get { return _deleteTriggerCmd; } }

        public RelayCommand ShowGroupsCmd { get { return _showGroupsCmd; } }

        public TriggersEnumClass SelectedTrigger
        {
            get { return _selectedTrigger; }
            set
            {
                _selectedTrigger = value;
                OnPropertyChanged("SelectedTrigger");
            }
        }

        public ListCollectionView Roles { get { return _roles; } }

        public ListCollectionView AssignedLifts { get { return _assignedLifts; } }

        public ListCollectionView AvailableLifts { get { return _availableLifts; } }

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

        /// <summary>
        /// False with no user. Also false when the edited user has the admin flag or is the logged
        /// user, or when the logged user has lift groups and the edited user holds license,
        /// checking-calls or storage rights; &amp;&amp; binds tighter than ||, so the group
        /// condition pairs only with those rights. Otherwise true only for a logged user with the
        /// admin flag or the user-management right.
        /// </summary>
        public bool RoleIsEnabled
        {
            get
            {
                if (User == null)
                {
                    _roleIsEnabled = false;
                    return false;
                }
                else if (User.HasAdminFlag || LoggedUser.User.UserEntity.Equals(User.UserEntity) || (LoggedUser.User.LiftGroups.Count > 0) && (User.Rights.License || User.Rights.CheckingCallsSettings || User.Rights.Storages))
                {
                    _roleIsEnabled = false;
                }
                else if (LoggedUser.User.HasAdminFlag || LoggedUser.User.Rights.UserManagement)
                {
                    _roleIsEnabled = true;
                }
                else
                {
                    _roleIsEnabled = false;
                }
                return _roleIsEnabled;
            }
        }

        public ObservableCollection<LIFT> SelectedAssignedLifts
        {
            get
            {
                return _selectedAssignedLifts;
            }
        }

        public ObservableCollection<LIFT> SelectedAvailableLifts
        {
            get
            {
                return _selectedAvailableLifts;
            }
        }

        public ObservableCollection<TriggersEnumClass> AvailableTriggers
        {
            get
            {
                return _availableTriggers;
            }
        }

        public ObservableCollection<USER_TRIGGER_TYPE> UsersTriggers
        {
            get { return _usersTriggers; }
        }

        /// <summary>
        /// Expects a non-null user, since the setter subscribes to its PropertyChanged event.
        /// </summary>
        public User User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                _user.PropertyChanged += _user_PropertyChanged;
                OnPropertyChanged("User");
            }
        }

        /// <summary>
        /// Relays each user property change under the same name, so bindings to names this view
        /// model shares with User, such as RoleIsEnabled, update.
        /// </summary>
        private void _user_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }

        public System.Windows.Input.ICommand LocalRtpAutomaticCmd
        {
            get;set;
        }
        public System.Windows.Input.ICommand LocalAutomaticCmd
        {
            get; set;
        }
        public System.Windows.Input.ICommand LocalRtpDefaultCmd
        {
            get; set;
        }

        public System.Windows.Input.ICommand LocalDefaultCmd
        {
            get; set;
        }

        #endregion

        #region token of god father
        public Guid ParentViewModelToken { get; set; }

        #endregion

    }
    /// <summary>
    /// Triggers class helper for triggers enum for better ordering in gui.
    /// </summary>
    public class TriggersEnumClass
    {
        // Define backing field
        private pclibCS.Generated.GeneratedTables.GenTRIGGER_TYPE _trigger;

        #region Properties and indexers.

        /// <summary>
        /// Read-only; the wrapped trigger type is fixed by the constructor.
        /// </summary>
        public pclibCS.Generated.GeneratedTables.GenTRIGGER_TYPE Trigger
        {
            get
            {
                return _trigger;
            }
        }
        #endregion

        #region Constructors and destructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggersEnumClass" /> class.
        /// </summary>
        /// <param name="trigger">gen trigger type.</param>
        public TriggersEnumClass(pclibCS.Generated.GeneratedTables.GenTRIGGER_TYPE trigger)
        {
            _trigger = trigger;
        }
        #endregion
    }
}
