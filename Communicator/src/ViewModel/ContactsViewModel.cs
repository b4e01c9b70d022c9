/*
 * Backs a contacts screen for the logged user: a lift list that can be filtered, the users who
 * share a lift group with that user, and a list of that user's recent alarm and outgoing calls. It
 * also passes audio device and volume settings through to the main view model, and offers commands
 * to call a lift, a user, or a caller back. InitializeData runs once, either from the constructor
 * when a user is already logged in or from the UserLogged event; it attaches handlers to the
 * repository collections and builds Users, LastCalls and the commands. From then on,
 * collection-changed handlers keep Users and LastCalls in step with the repositories. A LoggedUser
 * change rebuilds LastCalls, and that handler needs InitializeData to have set allCalls, outCalls
 * and LastCalls first.
 */
using AppLib;
using NLog;
using static pclibCS.Generated.GeneratedTables;
using pjsipLibCS;
using serverModelLib.Model;
using ServerViewModelLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Communicator.ViewModel {
    public class ContactsViewModel : ViewModelBase {
        private readonly MainWindowViewModel mainVm;
        /// <summary>
        /// Live alarm-call collection of the repository; assigned in InitializeData and null before
        /// it.
        /// </summary>
        private ObservableCollection<ALARM_CALL> allCalls;
        private ObservableCollection<OUTGOING_CALL> outCalls;

        /// <summary>
        /// Holds one detail view model per lift. It is created the first time that lift is selected
        /// and reused on later selections, so the lift keeps its detail state; this class never
        /// removes entries.
        /// </summary>
        readonly IDictionary<LIFT, LiftDetailViewModel> liftDetailCache = new Dictionary<LIFT, LiftDetailViewModel>();

        public MainWindowViewModel MainVm { get { return mainVm; } }

        private ObservableCollection<LIFT> _filteredLifts;
        /// <summary>
        /// Returns null with no logged user. With no filter it returns the user's own lift
        /// collection cast to ObservableCollection. With a filter it builds a new collection on
        /// every read, keeping lifts whose name or telephone number contains the filter text,
        /// ignoring case; for example, filter "ab" keeps a lift named "Lab 3".
        /// </summary>
        public ObservableCollection<LIFT> Lifts {
            get {
                if (mainVm.LoggedUser == null)
                    return null;
                if (string.IsNullOrEmpty(_liftsFilterString))
                    return (ObservableCollection<LIFT>)mainVm.LoggedUser.lifts;

                var pom = selectedLift;

                this._filteredLifts = new ObservableCollection<LIFT>(
                    mainVm.LoggedUser.lifts.Where(lift => lift.name.IndexOf(_liftsFilterString, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            lift.tel_num.tel_num.IndexOf(_liftsFilterString, StringComparison.OrdinalIgnoreCase) >= 0));

                if (_filteredLifts.Contains(pom))
                    SelectedLift = pom;

                return this._filteredLifts;
            }
        }

        private string _liftsFilterString;
        /// <summary>
        /// Write-only. Raising "Lifts" makes bound views read the getter again, which rebuilds the
        /// filtered list; setting the same value raises nothing.
        /// </summary>
        public string LiftsFilterString {
            set {
                if (this._liftsFilterString != value) {
                    this._liftsFilterString = value;
                    OnPropertyChanged("Lifts");
                }
            }
        }

        /// <summary>
        /// Starts empty in InitializeData and gains entries only when lift-group memberships are
        /// added after that.
        /// </summary>
        public ObservableCollection<USER> Users { get; private set; }
        public ObservableCollection<CallItemViewModel> LastCalls { get; private set; }

        private LIFT selectedLift;
        /// <summary>
        /// A null value clears SelectedLiftVm. Any other lift gets its cached detail view model,
        /// creating and caching one if none exists, and both properties are announced after the
        /// change.
        /// </summary>
        public LIFT SelectedLift {
            get { return selectedLift; }
            set {
                if (selectedLift == value)
                    return;
                selectedLift = value;
                OnPropertyChanged("SelectedLift");

                if (value == null) {
                    SelectedLiftVm = null;
                    OnPropertyChanged("SelectedLiftVm");
                }
                else {
                    LiftDetailViewModel liftVm;
                    if (!liftDetailCache.TryGetValue(value, out liftVm)) {
                        liftVm = new LiftDetailViewModel(selectedLift.tel_num, selectedLift, mainVm.EntityMgr, mainVm);
                        liftDetailCache[value] = liftVm;
                    }
                    SelectedLiftVm = liftVm;
                    OnPropertyChanged("SelectedLiftVm");
                }
            }
        }

        /// <summary>
        /// Typed as object and set only through SelectedLift; CallLiftCmd passes it to MakeCall
        /// together with the lift.
        /// </summary>
        public object SelectedLiftVm {
            get; private set;
        }

        private USER selectedUser;
        public USER SelectedUser {
            get { return selectedUser; }
            set {
                if (selectedUser == value)
                    return;
                selectedUser = value;
                OnPropertyChanged("SelectedUser");
                // The detail object for a user is the USER itself; CallUserCmd passes it as the
                // second argument to MakeCall.
                this.SelectedUserVm = selectedUser;
                OnPropertyChanged("SelectedUserVm");
            }
        }

        public object SelectedUserVm {
            get;
            private set;
        }

        private CallItemViewModel selectedCall;
        public CallItemViewModel SelectedCall {
            get { return selectedCall; }
            set {
                if (selectedCall == value)
                    return;
                selectedCall = value;
                OnPropertyChanged("SelectedCall");
            }
        }

        /// <summary>
        /// These device lists are the main view model's own collections, not copies made here.
        /// </summary>
        public ObservableCollection<AudioDevice> PlaybackDevices { get { return MainVm.PlaybackDevices; } }
        public ObservableCollection<AudioDevice> RecordDevices { get { return MainVm.RecordDevices; } }
        public string SelectedRecordDev {
            get { return MainVm.SelectedRecordDev; }
            set {
                MainVm.SelectedRecordDev = value;
            }
        }

        private bool _ringingDevTest;
        /// <summary>
        /// The main view model is told to start or stop the ringing test only on an actual change,
        /// so a repeated start command does not restart it.
        /// </summary>
        public bool RingingDevTest {
            get { return _ringingDevTest; }
            set {
                if (_ringingDevTest != value) {
                    _ringingDevTest = value;
                    MainVm.RingingDevTest(value);
                    OnPropertyChanged("RingingDevTest");
                }
            }
        }

        public RelayCommand RingingDevTestStart { get; private set; }
        public RelayCommand RingingDevTestStop { get; private set; }

        public string SelectedPlaybackDev {
            get { return MainVm.SelectedPlaybackDev; }
            set {
                MainVm.SelectedPlaybackDev = value;
            }
        }

        public string SelectedRingingDev {
            get { return MainVm.SelectedRingingDev; }
            set {
                // A null or empty value is ignored, so the main view model keeps its previous
                // ringing device.
                if (!string.IsNullOrEmpty(value))
                    MainVm.SelectedRingingDev = value;
            }
        }

        /// <summary>
        /// The ringing device is looked up by name among the playback devices, returning -1 when
        /// none matches; for example, with devices [A, B] and ringing device "B", the result is 1.
        /// </summary>
        public int SelectedRingingDevIndex {
            get {
                var dev = MainVm.PlaybackDevices.FirstOrDefault(x => x.Name == SelectedRingingDev);
                return dev == null ? -1 : MainVm.PlaybackDevices.IndexOf(dev);
            }
        }

        public int SelectedPlaybackDevIndex {
            get {
                var dev = MainVm.PlaybackDevices.FirstOrDefault(x => x.Name == SelectedPlaybackDev);
                return dev == null ? -1 : MainVm.PlaybackDevices.IndexOf(dev);
            }
        }

        public int SelectedRecordDevIndex {
            get {
                var dev = MainVm.RecordDevices.FirstOrDefault(x => x.Name == SelectedRecordDev);
                return dev == null ? -1 : MainVm.RecordDevices.IndexOf(dev);
            }
        }

        /// <summary>
        /// Changes made on the main view model reach bindings here because mainVmPropertyChanged
        /// relays "MicVolume" and "SpeakerVolume".
        /// </summary>
        public int MicVolume {
            get { return MainVm.MicVolume; }
            set { MainVm.MicVolume = value; }
        }

        public int SpeakerVolume {
            get { return MainVm.SpeakerVolume; }
            set { MainVm.SpeakerVolume = value; }
        }

        public ICommand CallLiftCmd { get; private set; }
        public ICommand CallUserCmd { get; private set; }
        public ICommand CallBackCmd { get; private set; }

        /// <summary>
        /// Subscribes to main view model changes before anything else. It initializes data at once
        /// only if a user is already logged in; otherwise InitializeData waits for the UserLogged
        /// event. The entity manager is handed to EntityManagerProxy before Storages.InitStorages
        /// runs.
        /// </summary>
        public ContactsViewModel(MainWindowViewModel mainVm) {
            this.mainVm = mainVm;
            this.mainVm.PropertyChanged += mainVmPropertyChanged;

            if (mainVm.LoggedUser != null)
                InitializeData();

            mainVm.EntityMgr.GetRepository<FS_STORAGE>();
            EntityManagerProxy.Manager = mainVm.EntityMgr;
            Storages.InitStorages();

            _ringingDevTest = false;

            // Both commands go through the RingingDevTest setter, so they get its change check and
            // notification.
            RingingDevTestStart = new RelayCommand(delegate (object p) {
                RingingDevTest = true;
            }, "RingingDevTestStart");
            RingingDevTestStop = new RelayCommand(delegate (object p) {
                RingingDevTest = false;
            }, "RingingDevTestStop");

            // mainVm_UserLogged checks _dataInitialized, so a later login does not initialize a
            // second time.
            mainVm.UserLogged += mainVm_UserLogged;
        }

        /// <summary>
        /// Ids of the lift groups the logged user belongs to; it is filled only from membership add
        /// events.
        /// </summary>
        private List<uint> _loggedUserLiftGroups;
        private ObservableCollection<LIFT_GROUP_USER> _liftGroupUsers;

        /// <summary>
        /// On Add, a membership of the logged user in a new group records that group and adds every
        /// other member of it to Users; a membership of another user in one of the logged user's
        /// groups adds that user. On Remove in a known group, the logged user leaving drops each
        /// member of that group who shares no other group, then forgets the group; another user
        /// leaving is dropped unless shared elsewhere. Other actions such as Reset or Replace are
        /// ignored.
        /// </summary>
        private void liftGroupUsers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (LIFT_GROUP_USER lgu in e.NewItems) {
                        if (lgu.user_id == mainVm.LoggedUser.Id && !_loggedUserLiftGroups.Contains(lgu.lift_group_id)) {
                            _loggedUserLiftGroups.Add(lgu.lift_group_id);

                            foreach (LIFT_GROUP_USER other_lgu in _liftGroupUsers.Where(x => x != lgu && x.lift_group_id == lgu.lift_group_id)) {
                                USER other_usr = mainVm.EntityMgr.GetRepository<USER>().Items.FirstOrDefault(x => x.Id == other_lgu.user_id);
                                if (!Users.Contains(other_usr))
                                    Users.Add(other_usr);
                            }

                        }

                        else if (_loggedUserLiftGroups.Contains(lgu.lift_group_id)) {
                            USER usr = mainVm.EntityMgr.GetRepository<USER>().Items.FirstOrDefault(x => x.Id == lgu.user_id);
                            if (!Users.Contains(usr))
                                Users.Add(usr);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LIFT_GROUP_USER lgu in e.OldItems) {
                        if (_loggedUserLiftGroups.Contains(lgu.lift_group_id)) {
                            if (lgu.user_id == mainVm.LoggedUser.Id) {
                                foreach (LIFT_GROUP_USER other_lgu in _liftGroupUsers.Where(x => x.lift_group_id == lgu.lift_group_id)) {
                                    USER other_usr = Users.FirstOrDefault(x => x.Id == other_lgu.user_id);
                                    if (other_usr != null && !IsUserInAnotherGroup(other_usr, lgu.lift_group_id))
                                        Users.Remove(other_usr);
                                }
                                _loggedUserLiftGroups.Remove(lgu.lift_group_id);
                            }
                            else {
                                USER usr = Users.FirstOrDefault(x => x.Id == lgu.user_id);
                                if (Users.Contains(usr) && !IsUserInAnotherGroup(usr, lgu.lift_group_id))
                                    Users.Remove(usr);
                            }
                        }   
                    }

                    break;
            }
        }

        /// <summary>
        /// Looks through the logged user's groups other than removedFrom for a membership of usr.
        /// For example, with groups {5, 6}, removedFrom 5 and a membership (usr, 6), it returns
        /// true and the user stays in Users.
        /// </summary>
        private bool IsUserInAnotherGroup(USER usr, uint removedFrom) {
            foreach (var id in _loggedUserLiftGroups) {
                if (id != removedFrom)
                    if (_liftGroupUsers.FirstOrDefault(x => x.user_id == usr.Id && x.lift_group_id == id) != null)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Only deletions are mirrored, so a user removed from the repository disappears from
        /// Users; additions to the repository are handled through memberships instead.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                foreach (USER user in e.OldItems)
                    Users.Remove(user);
            }
        }

        /// <summary>
        /// Sets the selection before switching tabs: users open tab 1 and lifts open tab 0. Any
        /// other object is ignored.
        /// </summary>
        private void Navigator_Navigate(object obj) {
            if (obj is USER) {
                SelectedUser = (USER)obj;
                SelectedTab = 1;
            }

            if (obj is LIFT) {
                SelectedLift = (LIFT)obj;
                SelectedTab = 0;
            }
        }

        private int selectedTab = 0;
        public int SelectedTab {
            get { return selectedTab; }
            set {
                if (selectedTab != value) {
                    selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// Read from the main view model; this class raises its change after call lists change and
        /// when relaying the main view model's own notification.
        /// </summary>
        public int MissedCalls { get { return mainVm.MissedCalls; } }

        /// <summary>
        /// For an alarm call, the target is the lift if known, then the calling user, and otherwise
        /// the alarm record itself. For an outgoing call, it is the called lift, then the called
        /// user, and otherwise the raw telephone number as the third argument. Lift targets get a
        /// new LiftDetailViewModel rather than one from liftDetailCache.
        /// </summary>
        private void makeCallBack(CallItemViewModel call) {
            if (call == null)
                return;

            if (call.IsAlarm) {
                LIFT l = call.AlarmCall.lift;
                USER cu = call.AlarmCall.calling_user;

                if (l != null)
                    mainVm.MakeCall(l, new LiftDetailViewModel(l.tel_num, l, mainVm.EntityMgr, mainVm), null, call.AlarmCall);
                else if (cu != null)
                    mainVm.MakeCall(cu, cu, null, call.AlarmCall);
                else
                    mainVm.MakeCall(call.AlarmCall, null, null, call.AlarmCall);
            }
            else {
                LIFT l = call.OutCall.called_lift;
                USER cu = call.OutCall.called_user;

                if (l != null)
                    mainVm.MakeCall(l, new LiftDetailViewModel(l.tel_num, l, mainVm.EntityMgr, mainVm), null, call.AlarmCall);
                else if (cu != null)
                    mainVm.MakeCall(cu, cu, null, call.AlarmCall);
                else
                    mainVm.MakeCall(null, null,call.tel_num, call.AlarmCall);
            }
        }

        /// <summary>
        /// "Lifts" is announced even when the user logs out. With a user present, LastCalls is
        /// cleared, the call and lift handlers are attached, and then the list is rebuilt from
        /// alarm and outgoing calls whose user is the logged user.
        /// </summary>
        private void mainVmPropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "LoggedUser":
                    OnPropertyChanged("Lifts");
                    if (mainVm == null || mainVm.LoggedUser == null)
                        return;

                    LastCalls.Clear();

                    allCalls.CollectionChanged += alarmCallsChanged;
                    outCalls.CollectionChanged += outCallsChanged;
                    ((INotifyCollectionChanged)mainVm.LoggedUser.lifts).CollectionChanged += liftsChanged;

                    foreach (ALARM_CALL c in allCalls.Where(a => a.user == mainVm.LoggedUser)) {
                        LastCalls.Add(new CallItemViewModel(c));
                    }
                    foreach (OUTGOING_CALL c in outCalls.Where(c => c.user == mainVm.LoggedUser)) {
                        LastCalls.Add(new CallItemViewModel(c));
                    }

                    OnPropertyChanged("MissedCalls");
                    break;
                // These properties pass straight through to the main view model, so its
                // notification is raised again here under the same name.
                case "SelectedRingingDevIndex":
                case "SelectedPlaybackDevIndex":
                case "SelectedRecordDevIndex":
                case "MicVolume":
                case "SpeakerVolume":
                case "MissedCalls":
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "AlwaysOnTop":
                    // Only forwards the state change; this class keeps no always-on-top state of
                    // its own.
                    MainVm.SetAlwaysOnTopState();
                    break;
            }
        }

        //vypocet ci zaznam patri danemu vytahu
        private bool AlarmCallFromLift(ALARM_CALL c, LIFT lift, bool listed = false) {
            if (c == null)
                return false;

            if (c.lift_tel_num == null)
                return false;

            // A call already listed is reported as not belonging to the lift, so adding a lift
            // never lists the same alarm call twice. Removing asks about listed calls.
            if (!listed && LastCalls.Any(o => o.AlarmCall != null && o.AlarmCall.Equals(c))) {
                return false;
            }

            // The matching rule depends on the lift's response type. For DB_ALARM_TELNUM and
            // DB_THREE_ALARM_CALL, the call's number is compared with the lift's number string;
            // for any other type, the call's lift reference must be this lift.
            if (lift.tel_num.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_ALARM_TELNUM ||
                lift.tel_num.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_THREE_ALARM_CALL) {

                return c.tel_num == lift.tel_num.tel_num;
            }
            else {
                return c.lift == lift;
            }
        }

        /// <summary>
        /// When a lift is added, every alarm call that matches it and is not yet listed is
        /// appended. When a lift is removed, listed items that match are removed and disposed;
        /// ToList takes a snapshot because LastCalls changes inside the loop.
        /// </summary>
        private void liftsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (LIFT l in e.NewItems)
                        foreach (ALARM_CALL c in allCalls.Where(c => AlarmCallFromLift(c, l))) {
                            LastCalls.Add(new CallItemViewModel(c));
                        }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LIFT l in e.OldItems)
                        foreach (CallItemViewModel c in LastCalls.Where(c => AlarmCallFromLift(c.AlarmCall, l, true)).ToList()) {
                            LastCalls.Remove(c);
                            c.Dispose();
                        }
                    break;
            }
            OnPropertyChanged("MissedCalls");
            OnPropertyChanged("Lifts");
        }

        /// <summary>
        /// Only alarm calls of the logged user are added. A removed call takes every list item that
        /// wraps it, each one disposed, and ToList snapshots the list before it is changed.
        /// </summary>
        private void alarmCallsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (ALARM_CALL c in e.NewItems) {
                        if (mainVm.LoggedUser == c.user) {
                            LastCalls.Add(new CallItemViewModel(c));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ALARM_CALL call in e.OldItems)
                        foreach (CallItemViewModel callVm in LastCalls.Where(c => c.AlarmCall == call).ToList()) {
                            LastCalls.Remove(callVm);
                            callVm.Dispose();
                        }
                    break;
            }
            OnPropertyChanged("MissedCalls");
        }

        /// <summary>
        /// Mirrors alarmCallsChanged for outgoing calls, but raises no "MissedCalls" change.
        /// </summary>
        private void outCallsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (OUTGOING_CALL c in e.NewItems) {
                        if (mainVm.LoggedUser == c.user) {
                            LastCalls.Add(new CallItemViewModel(c));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (OUTGOING_CALL call in e.OldItems)
                        foreach (CallItemViewModel callVm in LastCalls.Where(c => c.OutCall == call).ToList()) {
                            LastCalls.Remove(callVm);
                            callVm.Dispose();
                        }
                    break;
            }
        }

        private void mainVm_UserLogged() {
            if (!this._dataInitialized)
                InitializeData();
        }

        /// <summary>
        /// Users and _loggedUserLiftGroups are created before the membership handler is attached,
        /// because that handler reads both. The commands are built here, so they are null until a
        /// user has logged in.
        /// </summary>
        private void InitializeData() {
            allCalls = mainVm.EntityMgr.GetRepository<ALARM_CALL>().Items;
            outCalls = mainVm.EntityMgr.GetRepository<OUTGOING_CALL>().Items;
            Navigator.Navigate += Navigator_Navigate;
            Users = new ObservableCollection<USER>();
            mainVm.EntityMgr.GetRepository<USER>().Items.CollectionChanged += Items_CollectionChanged;
            _loggedUserLiftGroups = new List<uint>();
            _liftGroupUsers = mainVm.EntityMgr.GetRepository<LIFT_GROUP_USER>().Items;
            _liftGroupUsers.CollectionChanged += liftGroupUsers_CollectionChanged;

            LastCalls = new ObservableCollection<CallItemViewModel>();
            CallLiftCmd = new RelayCommand(delegate (object p) { mainVm.MakeCall(SelectedLift, SelectedLiftVm, null, null); },
                delegate (object p) { return SelectedLift != null; }, "CallLift");
            // A user can be called only when selected, not the account this client is connected
            // as, and with a non-empty telephone number.
            CallUserCmd = new RelayCommand(delegate (object p) { mainVm.MakeCall(SelectedUser, SelectedUserVm, null, null); },
                delegate (object p) { return SelectedUser != null && SelectedUser.username != mainVm.ConnectVm.Connect.UserName && !string.IsNullOrEmpty(SelectedUser.tel_num); },
                "CallUser");
            CallBackCmd = new RelayCommand(delegate (object p) { makeCallBack(SelectedCall); },
                delegate (object p) { return SelectedCall != null; },
                "CallBack");

            // Set last, and checked by mainVm_UserLogged so this method runs only once.
            _dataInitialized = true;
        }

        bool _dataInitialized;
        /// <summary>
        /// Detaches the handlers on the main view model, the memberships and the user repository,
        /// and disposes the detail view model of the current lift selection.
        /// </summary>
        protected override void OnDispose() {
            mainVm.PropertyChanged -= mainVmPropertyChanged;
            if (this._liftGroupUsers != null)
                this._liftGroupUsers.CollectionChanged -= liftGroupUsers_CollectionChanged;

            mainVm.EntityMgr.GetRepository<USER>().Items.CollectionChanged -= Items_CollectionChanged;

            if (SelectedLiftVm is LiftDetailViewModel) {
                (SelectedLiftVm as LiftDetailViewModel).Dispose();
            }
        }

        /// <summary>
        /// Forwards the request; the count shown comes back through the main view model's
        /// "MissedCalls" notification, which is relayed here.
        /// </summary>
        public void ClearMissedCalls() {
            mainVm.ClearMissedCalls();
        }
    }
}
