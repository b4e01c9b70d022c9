/*
 * Runs a WPF lift detail screen. A LiftDetailRequest message picks the current Lift, and the view
 * model then re-filters its views of users, lift groups, plans, other lifts on the same plan, and
 * alarm and checking calls for that lift, and loads a satellite map of the lift's address.
 * CollectionChanged handlers keep local wrapper collections in step with the shared entity
 * repositories, and Lift property changes feed back into map, plan, telephone number and
 * field-visibility state. Map images from the static maps service are cached as PNG files per lift
 * and zoom level, indexed by an XML file in the user config folder. Plans are fetched into the
 * temp folder by a transaction sequence whose callbacks report progress, and three export methods
 * write call records as separated lines offered through a save dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using AppLib;
using AppLib.ModalDialogs;
using AppLib.Settings;
using GalaSoft.MvvmLight.Messaging;
using Google.Maps;
using Google.Maps.StaticMaps;
using Microsoft.Win32;
using pclibCS.Database.Cache;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using serverModelLib;
using serverModelLib.Model;
using ServerViewModelLib;

namespace ServerViewModelLib { 
    /// <summary>
    /// Registers with the default messenger in the constructor and unregisters in OnDispose.
    /// Everything tied to the repositories is only set up when EntityManagerProxy.Manager is
    /// non-null; otherwise those fields stay null.
    /// </summary>
    public class LiftDetailViewModel : ViewModelBase {
        private const string _mapsConfigFile = "liftmaps.xml";
        private const string _mapsFolderName = "liftmaps";

        /// <summary>
        /// Base folder for both the map index file and the image folder; both full paths are built
        /// from it in InitializeMembers.
        /// </summary>
        private    readonly string _appPath = CommonSettings.UserConfigCompanyAndProductAndAppPath;
        private string _mapsConfigFileFullPath;
        private string _mapsFolderPath;
        /// <summary>
        /// Column separator for ExportCheckingCalls and ExportAlarmCalls; the static
        /// ExportErrorCalls cannot read it and uses a literal ";" instead.
        /// </summary>
        private string _separator = ";";
        /// <summary>
        /// Kept as a double for binding but cast to int both for the map request and as the key
        /// into the per-zoom image cache, so 14.7 is requested and cached as zoom 14.
        /// </summary>
        private double _zoomLevel = 14;

        //repozitare
        private IEntityRepository<USER> _usersRepo;
        private IEntityRepository<LIFT> _liftsRepo;
        private IEntityRepository<ALARM_CALL_LAST> _alarmCallsRepo;
        private IEntityRepository<CHECKING_CALL_LAST> _checkingCallsRepo;

        //google maps API
        private StaticMapRequest _mapHandler;

        /// <summary>
        /// The deserialized map index, holding one LiftMapImage per lift Id; the whole object is
        /// written back to the XML file by SerializeLiftMaps.
        /// </summary>
        private LiftMapImageStorage _mapStorage;
        /// <summary>
        /// The index entry for the lift now shown. InitializeData finds or creates it;
        /// ShowLiftOnMap and image_DownloadCompleted read and update it, so it must be set before
        /// either runs.
        /// </summary>
        private LiftMapImage _currentLiftMapImage;

        /// <summary>
        /// Filled only by the Add branch of LiftsRepoItems_CollectionChanged. Lifts already in the
        /// repository when the handler is attached are not copied in, only those added later.
        /// </summary>
        private ObservableCollection<Lift> _lifts;
        /// <summary>
        /// Wrappers for CHECKING_CALL_LAST entities, kept in step by
        /// CheckingCallsRepoItems_CollectionChanged and shown through the CheckingCalls view.
        /// </summary>
        private ObservableCollection<CheckingCall> _checkingCalls;
        /// <summary>
        /// Wrappers for ALARM_CALL_LAST entities, kept in step by
        /// AlarmCallsRepoItems_CollectionChanged and shown through the AlarmCalls view.
        /// </summary>
        private ObservableCollection<AlarmCall> _alarmCalls;

        private DbCache _dbCache;

        //commands
        private RelayCommand _editClipCmd, _addUserCmd, _deleteUserCmd, _showLiftOnMapCmd, _confirmLiftAuthorizationCmd, _deleteLiftFromDbCmd;

        private ObservableCollection<CHECKING_CALL_PROCESSOR> _liftCheckCallRespType;
        private ListCollectionView _plans;
        private int _transactionProgress;
        private string _transactionMessages;
        private LiftTelNum _liftTelNum;
        private Lift _lift;
        private double _localPlanLiftX;
        private double _localPlanLiftY;
        private bool _isIPAddressActive;
        private bool _isHeliosIntercomActive;
        private ListCollectionView _liftGroups;
        private RelayCommand unselectLiftGroup;
        /// <summary>
        /// A view over _lifts that, through LiftsFilterForPlans, lists the other lifts placed on
        /// the same plan as the current lift.
        /// </summary>
        private ICollectionView _liftsForPlans;
        /// <summary>
        /// The two user views share the same repository item list and split it by membership in
        /// _lift.Users. Both must be refreshed when that membership or a search string changes,
        /// which UpdateUsers and the filter string setters do.
        /// </summary>
        private ListCollectionView _assignedUsers;
        private ListCollectionView _availableUsers;
        private string _filterStringAssignedUsers;
        private string _filterStringAvailableUsers;
        /// <summary>
        /// This class only reads these selections. CanAddUser and CanDeleteUser check their counts,
        /// and AddUser and DeleteUser act on copies of them.
        /// </summary>
        private ObservableCollection<USER> _selectedAssignedUsers;
        private ObservableCollection<USER> _selectedAvailableUsers;

        /// <summary>
        /// Members are set up before commands and messenger registration, so no handler can run
        /// before the collections and map storage exist.
        /// </summary>
        public LiftDetailViewModel() : base() {
            InitializeMembers();
            InitializeCommands();
            InitializeEventSystem();
        }

        private void InitializeMembers() {
            _mapsConfigFileFullPath = _appPath + "\\" + _mapsConfigFile;
            _mapsFolderPath = _appPath + "\\" + _mapsFolderName;
            _mapHandler = new StaticMapRequest();
            // The map index is loaded before any lift can be shown, so _mapStorage is never null
            // when InitializeData looks up an entry.
            DeserializeLiftMaps();
            CheckImagesFolder();
            _selectedAssignedUsers = new ObservableCollection<USER>();
            _selectedAvailableUsers = new ObservableCollection<USER>();

            _lifts = new ObservableCollection<Lift>();
            _liftsForPlans = new ListCollectionView(_lifts);
            _liftsForPlans.Filter = LiftsFilterForPlans;

            // Without a manager, none of the repositories, views or the unselect command are
            // created, and their properties return null.
            if (EntityManagerProxy.Manager != null) {
                _liftGroups = new ListCollectionView(EntityManagerProxy.Manager.GetRepository<LIFT_GROUP>().Items);
                _liftGroups.Filter = FilterLiftGroups;


                _liftCheckCallRespType = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>().Items;
                _usersRepo = EntityManagerProxy.Manager.GetRepository<USER>();
                _assignedUsers = new ListCollectionView(_usersRepo.Items);
                _assignedUsers.Filter = FilterAssignedUsers;
                _availableUsers = new ListCollectionView(_usersRepo.Items);
                _availableUsers.Filter = FilterAvailableUsers;

                _plans = new ListCollectionView(EntityManagerProxy.Manager.GetRepository<PLAN>().Items);
                _plans.Filter = FilterPlans;

                _liftsRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
                // From here the local wrapper collections follow repository additions and
                // removals; OnDispose detaches these handlers again.
                _liftsRepo.Items.CollectionChanged += LiftsRepoItems_CollectionChanged;

                _alarmCallsRepo = EntityManagerProxy.Manager.GetRepository<ALARM_CALL_LAST>();
                _alarmCallsRepo.Items.CollectionChanged += AlarmCallsRepoItems_CollectionChanged;
                _alarmCalls = new ObservableCollection<AlarmCall>();
                // The filter is not set here; InitializeData attaches AlarmCallFilter once a lift
                // is known, because the filter reads Lift.
                AlarmCalls = new ListCollectionView(_alarmCalls);

                _checkingCallsRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>();
                _checkingCallsRepo.Items.CollectionChanged += CheckingCallsRepoItems_CollectionChanged;
                _checkingCalls = new ObservableCollection<CheckingCall>();
                CheckingCalls = new ListCollectionView(_checkingCalls);

                _dbCache = DbCache.GetInstance();
                // After an undo of all cached changes the lift's address may have reverted, so the
                // map is rendered again.
                _dbCache.AfterUndoAll += _dbCache_AfterUndoAll;

                // Clears the lift's group; it can execute only while a lift is shown and that lift
                // has a group.
                unselectLiftGroup = new RelayCommand(a => Lift.LiftGroupEntity = null, a => Lift != null && Lift.LiftGroupEntity != null);
            }
        }


        /// <summary>
        /// A plan is visible when the logged user has no lift groups, or when any of the user's
        /// groups is in plan.lift_groups. Example: user groups {A}, plan groups {B, A} is shown;
        /// plan groups {B} is hidden.
        /// </summary>
        private bool FilterPlans(object item) {
            var plan = item as PLAN;
            if (plan == null) return false;
            if (LoggedUser.User.LiftGroups.Count > 0 && !LoggedUser.User.LiftGroups.Any(x => plan.lift_groups.Any(y => y.Equals(x)))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hides a group only when all three hold: the logged user has groups; the group is not one
        /// of them, or its license_intercoms is at most the count of lifts in _lifts already in it;
        /// and the current lift has a group other than this one. So with no groups on the user, or
        /// no group on the lift, every group is listed. Example: user groups {A}, lift in A, group
        /// A with license 3 and 3 lifts is still shown because it is the lift's own group.
        /// </summary>
        public bool FilterLiftGroups(object item) {
            var group = item as LIFT_GROUP;
            if (group == null || _lift == null) return false;
            if(LoggedUser.User.LiftGroups.Count > 0 && (!LoggedUser.User.LiftGroups.Contains(group) || group.license_intercoms <= _lifts.Count(x => x.LiftGroupEntity != null && x.LiftGroupEntity.Equals(group))) && (_lift.LiftGroupEntity != null && !_lift.LiftGroupEntity.Equals(group))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only if a lift is shown and its map entry exists, since ShowLiftOnMap dereferences
        /// both.
        /// </summary>
        private void _dbCache_AfterUndoAll() {
            if (_lift != null && _currentLiftMapImage != null) {
                ShowLiftOnMap();
            }
        }

        /// <summary>
        /// A user is listed when it is in _lift.Users and its username contains the search text,
        /// ignoring case. An empty or null search text matches every assigned user.
        /// </summary>
        private bool FilterAssignedUsers(object item) {
            var user = item as USER;
            if (user == null || _lift == null) return false;
            if(!_lift.Users.AsParallel().Contains(user) || (!String.IsNullOrEmpty(_filterStringAssignedUsers) && user.username.IndexOf(_filterStringAssignedUsers, StringComparison.OrdinalIgnoreCase) == -1)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Excludes users already assigned, users whose name misses the search text, and users with
        /// user_flags equal to 1. The last condition depends only on the logged user: when that
        /// user has any lift groups, the list is empty.
        /// </summary>
        private bool FilterAvailableUsers(object item) {
            var user = item as USER;
            if (user == null || _lift == null) return false;

            if(_lift.Users.AsParallel().Contains(user) || (!String.IsNullOrEmpty(_filterStringAvailableUsers) && user.username.IndexOf(_filterStringAvailableUsers, StringComparison.OrdinalIgnoreCase) == -1) || user.user_flags == 1 || LoggedUser.User.LiftGroups.Count > 0) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Add wraps each new entity. Remove matches a wrapper through
        /// AlarmCallEntity.alarmCallBackupEntity, and other actions such as Reset or Replace are
        /// ignored. SingleOrDefault throws if two wrappers refer to the same entity.
        /// </summary>
        private void AlarmCallsRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (ALARM_CALL_LAST item in e.NewItems) {
                        _alarmCalls.Add(new AlarmCall(item));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ALARM_CALL_LAST item in e.OldItems) {
                        AlarmCall ac = _alarmCalls.SingleOrDefault(x => item.Equals(x.AlarmCallEntity.alarmCallBackupEntity));
                        if (ac != null) _alarmCalls.Remove(ac);
                    }
                    break;
            }
        }

        /// <summary>
        /// Same pattern as for alarm calls: Add wraps, Remove matches on
        /// CheckingCallEntity.checkingCallEntity, and other actions are ignored.
        /// </summary>
        private void CheckingCallsRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (CHECKING_CALL_LAST item in e.NewItems) {
                        _checkingCalls.Add(new CheckingCall(item));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (CHECKING_CALL_LAST item in e.OldItems) {
                        CheckingCall ac = _checkingCalls.SingleOrDefault(x => item.Equals(x.CheckingCallEntity.checkingCallEntity));
                        if (ac != null) _checkingCalls.Remove(ac);
                    }
                    break;
            }
        }

        /// <summary>
        /// For the three processor names listed, a call matches when its lift is the current lift
        /// entity, or when it has no lift and its number entity is the lift's number entity. For
        /// any other processor, only the number entity is compared, so calls of every lift on that
        /// number pass.
        /// </summary>
        private bool CheckingCallFilter(object item) {
            var checkingCall = item as CheckingCall;
            if (checkingCall == null || Lift == null) return false;

            // Chooses the branch by comparing the processor's name string. This needs Lift.TelNum
            // and its CheckCallRespType to be non-null.
            if (Lift.TelNum.CheckCallRespType.name == "DB_CPC_ANTENNA" || Lift.TelNum.CheckCallRespType.name == "DB_CPC_KONE" ||
                Lift.TelNum.CheckCallRespType.name == "DB_P100") {
                // hovory z lift telefonu
                if (checkingCall.Lift != null && (checkingCall.Lift).Equals(Lift.LiftEntity)) {
                    return true;
                }
                //loggery do lift telefonu
                if (checkingCall.Lift == null && checkingCall.TelNumEntity != null &&
                    (checkingCall.TelNumEntity).Equals(Lift.TelNum.LiftTelNumEntity)) {
                    return true;
                }
                //vraci se vsechny checking hovory z balicka
            } else if (checkingCall.TelNumEntity != null && (checkingCall.TelNumEntity).Equals(Lift.TelNum.LiftTelNumEntity)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same matching rules as CheckingCallFilter, but the branch is chosen by comparing the
        /// AlarmCallRespType enum value against three members.
        /// </summary>
        private bool AlarmCallFilter(object item) {
            var alarmCall = item as AlarmCall;
            if (alarmCall == null || Lift == null) return false;

            if (Lift.TelNum.AlarmCallRespType == GenALARM_CALL_EVALUATE_TYPE.DB_P100 ||
                Lift.TelNum.AlarmCallRespType == GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA ||
                Lift.TelNum.AlarmCallRespType == GenALARM_CALL_EVALUATE_TYPE.DB_CPC_KONE) {
                // hovory z lift telefonu
                if (alarmCall.Lift != null && (alarmCall.Lift).Equals(Lift.LiftEntity)) {
                    return true;
                }
                //loggery do lift telefonu
                if (alarmCall.Lift == null && alarmCall.TelNumEntity != null &&
                    (alarmCall.TelNumEntity).Equals(Lift.TelNum.LiftTelNumEntity)) {
                    return true;
                }
            } else if (alarmCall.TelNumEntity != null && (alarmCall.TelNumEntity).Equals(Lift.TelNum.LiftTelNumEntity)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes a lift only when both it and the current lift have a plan with the same Id and it
        /// is not the current lift itself. Example: lifts X and Y on plan 7 with X shown gives a
        /// view containing only Y.
        /// </summary>
        private bool LiftsFilterForPlans(object item) {
            var liftForPlans = item as Lift;

            if (Lift != null && Lift.Plan != null && liftForPlans != null && liftForPlans.Plan != null && liftForPlans.Plan.Id == Lift.Plan.Id) {
                if (!Lift.LiftEntity.Equals(liftForPlans.LiftEntity)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Add skips entities that already have a wrapper, so a repeated Add event does not create
        /// duplicates. Remove drops the wrapper if one exists.
        /// </summary>
        private void LiftsRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (LIFT item in e.NewItems) {
                        Lift lift = _lifts.SingleOrDefault(x => x.LiftEntity.Equals(item));
                        if (lift == null)
                            _lifts.Add(new Lift(item));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LIFT item in e.OldItems) {
                        Lift lift = _lifts.SingleOrDefault(x => x.LiftEntity.Equals(item));
                        if (lift != null) _lifts.Remove(lift);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the add-user, delete-user and show-map commands get a can-execute predicate; the
        /// other three are built without one.
        /// </summary>
        private void InitializeCommands() {
            //Lift commands
            _editClipCmd = new RelayCommand(p => EditClip());
            _addUserCmd = new RelayCommand(param => AddUser(), param => CanAddUser());
            _deleteUserCmd = new RelayCommand(param => DeleteUser(), param => CanDeleteUser());
            _showLiftOnMapCmd = new RelayCommand(param => ShowLiftOnMap(), param => CanShowLiftOnMap());
            _confirmLiftAuthorizationCmd = new RelayCommand(param => ConfirmLiftAuthorization());
            _deleteLiftFromDbCmd = new RelayCommand(param => DeleteLiftFromDb());
        }

        /// <summary>
        /// The editor's reply comes back as a ClipResponse, which EditLiftClip handles.
        /// </summary>
        private void EditClip() {
            Messenger.Default.Send<ClipRequest>(new ClipRequest() {Data = Lift, Message = ClipMessageType.Edit});
        }

        /// <summary>
        /// Called from SetLiftDetail after Lift is set, and relies on it being non-null. It sets
        /// field visibility, refreshes the user views, attaches and reapplies the call filters,
        /// binds the map entry, refreshes plan, group and lift views, and then draws the map and
        /// checks the lift id.
        /// </summary>
        private void InitializeData() {
            // inicializace stuffu zavisejiciho na Lift modelu
            SetLiftFields(Lift.Type);
            UpdateUsers();

            // Filters are attached only on the first lift. Each predicate reads Lift on every
            // evaluation, so a Refresh is enough for later lifts.
            if (CheckingCalls.Filter == null)
                CheckingCalls.Filter = new Predicate<object>(CheckingCallFilter);
            if (AlarmCalls.Filter == null)
                AlarmCalls.Filter = new Predicate<object>(AlarmCallFilter);

            CheckingCalls.Refresh();
            AlarmCalls.Refresh();

            //mapy
            _currentLiftMapImage = _mapStorage.LiftImages.SingleOrDefault(x => x.Id == Lift.Id);

            if (_currentLiftMapImage != null) {
                //mapping to view (actually used just the zoom level)
                _zoomLevel = _currentLiftMapImage.LastZoomLevel;
                OnPropertyChanged("ZoomLevel");
            } else {
                // A new entry records the current zoom and is added to the index in memory; it
                // reaches the XML file on the next SerializeLiftMaps call.
                _currentLiftMapImage = new LiftMapImage();
                _currentLiftMapImage.Id = Lift.Id;
                _currentLiftMapImage.LastZoomLevel = (int) _zoomLevel;
                _mapStorage.LiftImages.Add(_currentLiftMapImage);
            }
            _plans.Refresh();
            _liftGroups.Refresh();
            _liftsForPlans.Refresh();
            OnPropertyChanged("SelectedPlanPath");
            OnPropertyChanged("SelectedPlan");

            // The block above ensures _currentLiftMapImage is set, which ShowLiftOnMap requires.
            ShowLiftOnMap();
            ValidateLiftId();

            // Makes WPF re-query CanExecute on all commands, since their predicates depend on the
            // new lift and selections.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Looks for another lift in the repository with the same tel_num and lift_id and sets
        /// IdError when one exists. Example: lifts X and Y both on number T with lift_id 3 gives Y
        /// an error, which is cleared once Y's LiftId changes to 4 and this runs again.
        /// </summary>
        private void ValidateLiftId() {
            string error = SharedStrings.Resources.Server_LiftDetailViewModel_IdError;
            var lift = Lift;
            if (lift == null) return;
            // The list, the resource text and the lift's values are captured on the calling
            // thread, so the background scan works on a snapshot and not on the live repository
            // collection.
            var items = _liftsRepo.Items.ToList();
            var telNumEntity = lift.TelNum.LiftTelNumEntity;
            var liftId = lift.LiftId;
            var liftEntity = lift.LiftEntity;
            // The result is set and PropertyChanged is raised from a thread-pool thread, so a
            // later call can finish before an earlier one.
            System.Threading.ThreadPool.QueueUserWorkItem(obj => {
                if (items.AsParallel().Any(x => x.tel_num == telNumEntity && x.lift_id == liftId && !x.Equals(liftEntity))) {
                    IdError = error;
                } else {
                    IdError = null;
                }
                OnPropertyChanged("IdError");
            });
        }

        // vytvori slozku pro ukladani obrazku, pokud neexistuje
        private void CheckImagesFolder() {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(_mapsFolderPath)) {
                Directory.CreateDirectory(_mapsFolderPath);
            }
        }

        // provede deserializaci android verze nebo v pripade chyby empty objektu
        private void DeserializeLiftMaps() {
            // A missing file gives an empty storage. Any error while opening or reading also ends
            // with an empty storage, because _mapStorage is assigned only after Deserialize
            // returns.
            XmlSerializer SerializerObj = new XmlSerializer(typeof (LiftMapImageStorage));
            try {
                if (File.Exists(_mapsConfigFileFullPath)) {
                    using (var stream = File.OpenRead(_mapsConfigFileFullPath)) {
                        _mapStorage = (LiftMapImageStorage)SerializerObj.Deserialize(stream);
                    }
                } else {
                    _mapStorage = new LiftMapImageStorage();
                }
            } catch {
                // Keeps a storage that is already assigned and creates an empty one only when none
                // exists.
                if (_mapStorage == null)
                    _mapStorage = new LiftMapImageStorage();
            }
        }

        // provede serializaci android verze
        private void SerializeLiftMaps() {
            // File.Create replaces any existing index file. Any exception is ignored, leaving the
            // in-memory index as the only copy.
            XmlSerializer SerializerObj = new XmlSerializer(typeof (LiftMapImageStorage));
            try {
                using (var stream = File.Create(_mapsConfigFileFullPath)) {
                    SerializerObj.Serialize(stream, _mapStorage);
                }
            } catch {
            }
        }

        /// <summary>
        /// Only sends the request; the receiver of DeleteLiftRequest carries out the deletion.
        /// </summary>
        private void DeleteLiftFromDb() {
            Messenger.Default.Send<DeleteLiftRequest>(new DeleteLiftRequest() { Message = Lift });
        }

        private void ConfirmLiftAuthorization() {
            Lift.AuthType = GenLIFT_AUTHORIZATION_TYPE.DB_AUTHORIZED;
        }

        /// <summary>
        /// Also gates the show-map command, so ShowLiftOnMap is never run from the command with a
        /// null Lift.
        /// </summary>
        private bool CanShowLiftOnMap() {
            return Lift != null && !String.IsNullOrEmpty(Lift.Address);
        }

        /// <summary>
        /// Clears the current image first. Then it either reuses a cached PNG for this address and
        /// zoom or requests a 640x640 satellite image with one marker from the static maps service.
        /// The chosen BitmapImage becomes LiftMap, and remote images are cached later by
        /// image_DownloadCompleted.
        /// </summary>
        private void ShowLiftOnMap() {
            LiftMap = null;

            if (String.IsNullOrEmpty(Lift.Address)) {
                OnPropertyChanged("LiftMap");
                // Resetting through the setter calls ShowLiftOnMap again when zoom was not 14.
                // That call takes this branch too, and the setter sees 14 and does not recurse
                // further.
                ZoomLevel = 14;
                return;
            }

            // The centre is given as the address text rather than coordinates, and the marker is
            // placed at that same location.
            _mapHandler.Center = new Location(Lift.Address);
            // Zoom is cast to int, so 15.9 is requested as zoom 15, matching the cache key used on
            // download.
            _mapHandler.Zoom = (int?) _zoomLevel;
            _mapHandler.Size = new System.Drawing.Size(640, 640);
            _mapHandler.Markers.Clear();
            _mapHandler.Markers.Add(_mapHandler.Center);
            _mapHandler.MapType = MapTypes.Satellite;
            _mapHandler.Sensor = false;

            BitmapImage bitmapSource = new BitmapImage();

            bitmapSource.BeginInit();
            // OnLoad reads the whole image into memory, so a cached file is not held open and can
            // later be overwritten by image_DownloadCompleted.
            bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
            bitmapSource.DownloadCompleted += image_DownloadCompleted;
            bitmapSource.DownloadFailed += image_DownloadFailed;

            // A cached file is reused only while the address equals the one last recorded.
            // GetImageUri can leave UriSource null, in which case the remote request below is
            // used.
            if (_currentLiftMapImage.LastAddress == Lift.Address) {
                bitmapSource.UriSource = _currentLiftMapImage.GetImageUri(_mapsFolderPath, (int) _zoomLevel);
            } else {
                // A changed address is recorded and no Uri is set, so the image is fetched again
                // from the service.
                _currentLiftMapImage.LastAddress = Lift.Address;
            }
            if (bitmapSource.UriSource == null) {
                bitmapSource.UriSource = _mapHandler.ToUri();
            }
            // The index is saved here only when a cached file is shown; for remote images it is
            // saved after the PNG is written in image_DownloadCompleted.
            if (bitmapSource.UriSource.IsFile) SerializeLiftMaps();

            bitmapSource.EndInit();

            // The download handler compares its sender by reference against this value, so only
            // the most recent request is cached.
            LiftMap = bitmapSource;

            OnPropertyChanged("LiftMap");
        }

        /// <summary>
        /// Caches a remote image only if it is still the one shown. A newer ShowLiftOnMap replaces
        /// LiftMap, so a finished earlier download fails the reference check and is dropped. This
        /// keeps _zoomLevel, read at completion time, in step with the image.
        /// </summary>
        private void image_DownloadCompleted(object sender, EventArgs e) {
            BitmapImage bSource = (BitmapImage) sender;
            if (!bSource.UriSource.IsFile && ReferenceEquals(bSource, LiftMap)) {
                var encoder = new PngBitmapEncoder();
                // The cache is keyed by int zoom. An existing key reuses its file name, overwrites
                // the PNG, and updates the stored address to the one now shown.
                if (_currentLiftMapImage.ZoomImageLocation.ContainsKey((int) _zoomLevel)) {
                    _currentLiftMapImage.ZoomImageLocation[(int) _zoomLevel].Location = _currentLiftMapImage.LastAddress;
                    encoder.Frames.Add(BitmapFrame.Create((BitmapImage) sender));
                    try {
                        // Write errors are ignored; the index is still saved below.
                        using (var fileStream = new FileStream(_mapsFolderPath + "\\" + _currentLiftMapImage.ZoomImageLocation[(int) _zoomLevel].Image, FileMode.Create)) {
                            encoder.Save(fileStream);
                            fileStream.Close();
                            fileStream.Dispose();
                        }
                    } catch {
                    }
                } else {
                    // A new zoom level gets a fresh GUID file name, so names never clash within
                    // the image folder.
                    string fileName = Guid.NewGuid().ToString() + ".png";

                    encoder.Frames.Add(BitmapFrame.Create((BitmapImage) sender));
                    try {
                        using (var fileStream = new FileStream(_mapsFolderPath + "\\" + fileName, FileMode.Create)) {
                            encoder.Save(fileStream);
                            fileStream.Close();
                            fileStream.Dispose();
                        }
                    } catch {
                    }
                    // Stores the file name together with the address that produced the image,
                    // under the current int zoom.
                    _currentLiftMapImage.ZoomImageLocation.Add((int) _zoomLevel, new ImageLocationPair {Image = fileName, Location = Lift.Address});
                }
                SerializeLiftMaps();
            }
        }

        /// <summary>
        /// The error dialog is shown only while the map tab is selected; in every case the map is
        /// cleared and the view notified.
        /// </summary>
        private void image_DownloadFailed(object sender, ExceptionEventArgs e) {
            if (IsTabMapSelected) {
                new ErrorWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Server_LiftDetailView_HeaderDownloadImgFailed, SharedStrings.Resources.Server_LiftDetailView_MessageDownloadImgFailed);
            }
            LiftMap = null;
            OnPropertyChanged("LiftMap");
        }

        /// <summary>
        /// Needs admin or the LiftManagement right, at least one selected assigned user, and a
        /// logged user without lift groups.
        /// </summary>
        private bool CanDeleteUser() {
            return (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagement) && _selectedAssignedUsers.Count > 0 && LoggedUser.User.LiftGroups.Count == 0;
        }

        /// <summary>
        /// Only checks the selection; group rules are enforced inside AddUser with a warning
        /// dialog.
        /// </summary>
        private bool CanAddUser() {
            return _selectedAvailableUsers.Count > 0;
        }

        /// <summary>
        /// When the lift belongs to a group, removal is refused with a warning and nothing changes.
        /// </summary>
        private void DeleteUser() {
            if (Lift.LiftGroupEntity != null) {
                new ErrorWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningTitle, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningMessage, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningSolution);
                return;
            }
            // Iterates over a copy, so changes to the selection while users are removed do not
            // affect the loop.
            var tempUsers = new List<USER>(_selectedAssignedUsers);
            foreach (USER user in tempUsers) {
                // Each removal from Lift.Users also raises LiftDetailViewModel_CollectionChanged,
                // which refreshes the views; UpdateUsers below refreshes once more at the end.
                _lift.Users.Remove(user);
            }
            UpdateUsers();
        }

        private void AddUser() {
            var tempUsers = new List<USER>(_selectedAvailableUsers);
            // Refused when the lift has a group or any selected user belongs to at least one lift
            // group.
            if (Lift.LiftGroupEntity != null || tempUsers.Any(x => x.lift_groups.Count > 0)) {
                new ErrorWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningTitle, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningMessage, SharedStrings.Resources.Server_UserDetailViewModel_MoveUserWarningSolution);
                return;
            }
            foreach (USER user in tempUsers) {
                _lift.Users.Add(user);
            }
            UpdateUsers();
        }

        /// <summary>
        /// Both views share one repository list, so both filters must run again after any change to
        /// the lift's users.
        /// </summary>
        private void UpdateUsers() {
            _assignedUsers.Refresh();
            _availableUsers.Refresh();
        }

        public ICommand ConnectLiftCmd { get; private set; }

        public ICommand DisconnectLiftCmd { get; private set; }

        /// <summary>
        /// Lists every value of the enum for selection in the view.
        /// </summary>
        public IEnumerable<GenLIFT_TYPE> LiftType {
            get { return Enum.GetValues(typeof (GenLIFT_TYPE)).Cast<GenLIFT_TYPE>(); }
        }

        public IEnumerable<GenLIFT_AUTHORIZATION_TYPE> LiftAuthType {
            get { return Enum.GetValues(typeof (GenLIFT_AUTHORIZATION_TYPE)).Cast<GenLIFT_AUTHORIZATION_TYPE>(); }
        }

        /// <summary>
        /// Returns a fixed list of five values in this order, not every member of the enum.
        /// </summary>
        public IEnumerable<GenALARM_CALL_EVALUATE_TYPE> LiftAlarmCallResponseType {
            get {
                return new[] {
                    GenALARM_CALL_EVALUATE_TYPE.DB_NORMAL_CALL,
                    GenALARM_CALL_EVALUATE_TYPE.DB_ONE,
                    GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA,
                    GenALARM_CALL_EVALUATE_TYPE.DB_P100,
                    GenALARM_CALL_EVALUATE_TYPE.DB_CPC_KONE
                };
            }
        }

        public ObservableCollection<CHECKING_CALL_PROCESSOR> LiftCheckCallRespType {
            get { return _liftCheckCallRespType; }
        }

        public ListCollectionView Plans {
            get { return _plans; }
        }

        /// <summary>
        /// Written by TransactionProgressCallback while a plan download runs; it notifies only on
        /// an actual change.
        /// </summary>
        public int TransactionProgress {
            get { return _transactionProgress; }
            set {
                if (value != _transactionProgress) {
                    _transactionProgress = value;
                    OnPropertyChanged("TransactionProgress");
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged even when the same text is set again.
        /// </summary>
        public string TransactionMessages {
            get { return _transactionMessages; }
            set {
                _transactionMessages = value;
                OnPropertyChanged("TransactionMessages");
            }
        }

        /// <summary>
        /// The getter returns null without a lift; the setter needs a non-null Lift.
        /// </summary>
        public PLAN SelectedPlan {
            get {
                if (Lift == null) return null;
                return Lift.Plan;
            }
            set {
                // A new plan resets the lift's position on it to 0,0. If the plan file is not yet
                // in the temp folder and plan storage exists, a download starts and
                // TransactionCompletedCallback raises SelectedPlanPath later. Otherwise the path
                // is announced now.
                if (value != Lift.Plan) {
                    Lift.Plan = value;
                    Lift.PlanPosX = 0;
                    Lift.PlanPosY = 0;
                    var tempPath = value != null ? Path.GetTempPath() + "\\" + value.file_name : null;
                    if (value != null && !File.Exists(tempPath) && Storages.PlansStorage != null) {

                        DownloadPlan(value.file_name, tempPath);
                    } else {
                        OnPropertyChanged("SelectedPlanPath");
                        _liftsForPlans.Refresh();
                    }
                    OnPropertyChanged("SelectedPlan");
                }
            }
        }

        /// <summary>
        /// Returns the temp file path when the plan file exists there. Otherwise it starts a
        /// download and returns null, and the view re-reads the property when
        /// TransactionCompletedCallback raises SelectedPlanPath.
        /// </summary>
        public string SelectedPlanPath {
            get {
                if (Lift != null && Lift.Plan != null) {
                    var tempPath = Path.GetTempPath() + "\\" + Lift.Plan.file_name;

                    if (!File.Exists(tempPath)) {
                        DownloadPlan(Lift.Plan.file_name, tempPath);
                    } else {
                        return tempPath;
                    }
                }
                return null;
            }
        }

        public LiftTelNum LiftTelNum {
            get { return _liftTelNum; }
            set {
                _liftTelNum = value;
                OnPropertyChanged("LiftTelNum");
            }
        }

        /// <summary>
        /// The setter does not move the event subscriptions; SetLiftDetail detaches and attaches
        /// them around it.
        /// </summary>
        public Lift Lift {
            get { return _lift; }
            set {
                _lift = value;
                OnPropertyChanged("Lift");
                OnPropertyChanged("CanConnect");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Every change of value redraws the map at the new zoom.
        /// </summary>
        public double ZoomLevel {
            get { return _zoomLevel; }
            set {
                if (value != _zoomLevel) {
                    _zoomLevel = value;
                    ShowLiftOnMap();
                    OnPropertyChanged("ZoomLevel");
                }
            }
        }

        public double LocalPlanLiftX {
            get { return _localPlanLiftX; }
            set {
                if (value != _localPlanLiftX) {
                    _localPlanLiftX = value;
                    OnPropertyChanged("LocalPlanLiftX");
                }
            }
        }

        public double LocalPlanLiftY {
            get { return _localPlanLiftY; }
            set {
                if (value != _localPlanLiftY) {
                    _localPlanLiftY = value;
                    OnPropertyChanged("LocalPlanLiftY");
                }
            }
        }

        public bool IsIPAddressActive {
            get { return _isIPAddressActive; }
            set {
                if (value != _isIPAddressActive) {
                    _isIPAddressActive = value;
                    OnPropertyChanged("IsIPAddressActive");
                }
            }
        }

        public bool IsHeliosIntercomActive {
            get { return _isHeliosIntercomActive; }
            set {
                if (value != _isHeliosIntercomActive) {
                    _isHeliosIntercomActive = value;
                    OnPropertyChanged("IsHeliosIntercomActive");
                }
            }
        }

        public ListCollectionView LiftGroups {
            get { return _liftGroups; }
        }

        public RelayCommand UnselectLiftGroupCmd {
            get { return unselectLiftGroup; }
        }

        /// <summary>
        /// Set from a thread-pool thread by ValidateLiftId, which raises the notification itself.
        /// </summary>
        public string IdError { get; set; }

        /// <summary>
        /// Read by image_DownloadFailed to decide whether to show an error dialog.
        /// </summary>
        public bool IsTabMapSelected { get; set; }
        public ICollectionView CheckingCalls { get; private set; }
        public ICollectionView AlarmCalls { get; private set; }
        /// <summary>
        /// The setter raises no notification, so callers raise "LiftMap" themselves after changing
        /// it.
        /// </summary>
        public BitmapImage LiftMap { get; set; }
        public ICollectionView LiftsForPlans { get { return _liftsForPlans; }}

        public ListCollectionView AssignedUsers { get { return _assignedUsers; } }

        public ListCollectionView AvailableUsers { get { return _availableUsers; } }
        /// <summary>
        /// Changing the search text re-runs FilterAssignedUsers over the repository list.
        /// </summary>
        public string FilterStringAssignedUsers {
            get { return _filterStringAssignedUsers; }
            set {
                if (value != _filterStringAssignedUsers) {
                    _filterStringAssignedUsers = value;
                    _assignedUsers.Refresh();
                    OnPropertyChanged("FilterStringAssignedUsers");
                }
            }
        }

        /// <summary>
        /// Changing the search text re-runs FilterAvailableUsers over the repository list.
        /// </summary>
        public string FilterStringAvailableUsers {
            get { return _filterStringAvailableUsers; }
            set {
                if (value != _filterStringAvailableUsers) {
                    _filterStringAvailableUsers = value;
                    _availableUsers.Refresh();
                    OnPropertyChanged("FilterStringAvailableUsers");
                }
            }
        }

        public ObservableCollection<USER> SelectedAssignedUsers {
            get { return _selectedAssignedUsers; }
        }
        public ObservableCollection<USER> SelectedAvailableUsers {
            get { return _selectedAvailableUsers; }
        }

        #region Commands

        public RelayCommand EditClipCmd {
            get { return _editClipCmd; }
        }

        public RelayCommand AddUserCmd {
            get { return _addUserCmd; }
        }

        public RelayCommand DeleteUserCmd {
            get { return _deleteUserCmd; }
        }

        public RelayCommand ShowLiftOnMapCmd {
            get { return _showLiftOnMapCmd; }
        }

        public RelayCommand ConfirmLiftAuthorizationCmd {
            get { return _confirmLiftAuthorizationCmd; }
        }

        public RelayCommand DeleteLiftFromDbCmd {
            get { return _deleteLiftFromDbCmd; }
        }

        //tabs
        public int SelectedTabIndex { get; set; }

        #endregion

        private void InitializeEventSystem() {
            // Messages from other view models pick the lift shown and report the result of a clip
            // edit requested by EditClip.
            Messenger.Default.Register<LiftDetailRequest>(this, SetLiftDetail);
            Messenger.Default.Register<ClipResponse>(this, EditLiftClip);
        }

        // volano po ulozeni dat z clipu do databaze
        private void EditLiftClip(ClipResponse resp) {
            // Acts only on Edit responses that carry data, and needs a current Lift.
            if (resp.Message != ClipMessageType.Edit) return;
            if (resp.Data != null) {
                // The old number is read before tel_num is replaced, so the records of the old
                // number can still be found.
                string old_telnum = Lift.TelNum.TelNum;

                // zmena telNum - je nutne uklidit v archivech checking call a alarm call s telefonem star√©ho liftu
                var backupCheckCalls = _checkingCallsRepo.Items.Where(x => x.tel_num == old_telnum && x.lift == Lift.LiftEntity);
                // The query is deferred and evaluated again on each Count and ElementAt. If Delete
                // removes the entity from Items, counting down from the last match keeps i inside
                // the shrinking result, e.g. with 3 matches it deletes index 2, then 1, then 0.
                for (int i = backupCheckCalls.Count() - 1; i > -1; i--) {
                    _checkingCallsRepo.Delete(backupCheckCalls.ElementAt(i));
                }

                var backupAlarmCalls = _alarmCallsRepo.Items.Where(x => x.tel_num == old_telnum && x.lift == Lift.LiftEntity);
                for (int i = backupAlarmCalls.Count() - 1; i > -1; i--) {
                    _alarmCallsRepo.Delete(backupAlarmCalls.ElementAt(i));
                }
                // Assigns the new number entity only after the records of the old number are
                // deleted.
                Lift.LiftEntity.tel_num = resp.Data;

                // The group sent back with the response is applied only for a logged user who has
                // lift groups.
                if(LoggedUser.User.LiftGroups.Count > 0) {
                    Lift.LiftGroupEntity = resp.Group;
                }
            }
        }

        /// <summary>
        /// Detaches from the previous lift first, so its property and user changes stop reaching
        /// this view model. The cast needs Lift.Users to be an ObservableCollection&lt;USER&gt; at
        /// run time.
        /// </summary>
        private void SetLiftDetail(LiftDetailRequest req) {
            if (Lift != null) {
                Lift.PropertyChanged -= Lift_PropertyChanged;
                ((ObservableCollection<USER>) Lift.Users).CollectionChanged -= LiftDetailViewModel_CollectionChanged;
            }

            // A null message clears the lift and number and skips InitializeData, so the views are
            // not refreshed here.
            if (req.Message == null) {
                LiftTelNum = null;
                Lift = null;
                return;
            }
           
            // LiftTelNum is set before Lift; Lift_PropertyChanged later compares against it when
            // "TelNum" changes.
            LiftTelNum = req.Message.TelNum;
            Lift = req.Message;
            Lift.PropertyChanged += Lift_PropertyChanged;
            ((ObservableCollection<USER>) Lift.Users).CollectionChanged += LiftDetailViewModel_CollectionChanged;
            InitializeData();
        }

        /// <summary>
        /// Move, Replace and Reset leave the user views unchanged.
        /// </summary>
        void LiftDetailViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Add) {
                UpdateUsers();
            }
        }

        /// <summary>
        /// Reacts by property name, so a rename of a Lift property silently stops the matching
        /// branch.
        /// </summary>
        private void Lift_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Moves the cached map entry to the new Id so cached images stay with this lift, and
            // saves the index.
            if (e.PropertyName == "Id" && _currentLiftMapImage != null) {
                _currentLiftMapImage.Id = Lift.Id;
                SerializeLiftMaps();
            }
            if (e.PropertyName == "Type") {
                // set special lift ui
                SetLiftFields(((Lift) sender).Type);
            }

            if (e.PropertyName == "TelNum") {
                // Replaces LiftTelNum only when the lift now points at a different number entity,
                // avoiding a needless notification.
                if (LiftTelNum.LiftTelNumEntity != ((Lift) sender).TelNum.LiftTelNumEntity) {
                    //vybiram jiny controller
                    LiftTelNum = ((Lift) sender).TelNum;
                }
            }

            // Plan changes made on the lift are mirrored to the plan properties bound in the view.
            if (e.PropertyName == "Plan") {
                OnPropertyChanged("SelectedPlanPath");
                OnPropertyChanged("SelectedPlan");
            }

            if (e.PropertyName == "ConnectedState") {
                OnPropertyChanged("CanConnect");

                CommandManager.InvalidateRequerySuggested();
            }
            // A changed lift id may now clash or stop clashing with another lift on the same
            // number.
            if (e.PropertyName == "LiftId") {
                ValidateLiftId();
            }
            // The map is only cleared here. On the next ShowLiftOnMap the address differs from
            // LastAddress, so a fresh image is requested.
            if (e.PropertyName == "Address") {
                LiftMap = null;
                OnPropertyChanged("LiftMap");
            }
        }

        // metoda pro formulare v zavisloti od typu liftu
        private void SetLiftFields(GenLIFT_TYPE genLIFT_TYPE) {
            // At most one of the two flags is true: each of the two listed types turns on its own
            // flag, and every other type turns both off.
            switch (genLIFT_TYPE) {
                case GenLIFT_TYPE.DB_2N_HELIOS:
                    IsHeliosIntercomActive = true;
                    IsIPAddressActive = false;
                    break;
                case GenLIFT_TYPE.DB_2N_LIFTIP:
                    IsHeliosIntercomActive = false;
                    IsIPAddressActive = true;
                    break;
                default:
                    IsIPAddressActive = false;
                    IsHeliosIntercomActive = false;
                    break;
            }
        }

		/// <summary>
		/// Used as the completion callback of the plan download sequence.
		/// </summary>
		public void TransactionCompletedCallback(Transaction trans, bool error, TransactionErrorSourceType source) {
            //13.14. - nove pridano vypisovani chybove zpravy do DB p√∫vodce
            if (error && trans.ErrorCode == 32) {
                TransactionMessages = trans.ErrorString;
            }
			// On success the lifts-on-plan view is refreshed.
			if (!error) {
                TransactionMessages = "transakce je OK";
                _liftsForPlans.Refresh();
            }
			//vynucuje kompletni refresh
			OnPropertyChanged("SelectedPlanPath");
        }

		/// <summary>
		/// Progress value reported by the sequence, shown through TransactionProgress.
		/// </summary>
		public void TransactionProgressCallback(Transaction trans, int progress) {
			TransactionProgress = progress;
		}

		/// funkce pro export CheckingCall recordu
		public void ExportCheckingCalls(IEnumerable<CheckingCall> sourceData) {
			List<string> telNums = new List<string>();
			foreach (var item in sourceData) {
				StringBuilder title = new StringBuilder();
				title.Append(string.Join(_separator, new[] {
					SharedStrings.Resources.ExportCheckingCallsCallState,
					SharedStrings.Resources.ExportCheckingCallsTimeStamp,
					SharedStrings.Resources.ExportCheckingCallsContactNum,
					SharedStrings.Resources.ExportCheckingCallsLiftID,
					SharedStrings.Resources.ExportCheckingCallsIntercom,
					SharedStrings.Resources.ExportCheckingCallsAddress,
					SharedStrings.Resources.ExportCheckingCallsResultString
				}));

				StringBuilder data = new StringBuilder();
				data.Append(string.Join(_separator, new[] {
					SharedStrings.LocalizationResourceManager.Manager.GetString(item.TypeOrigin.ToString()),
					(item.TimeStamp).ToString("g"),
					item.TelNum,
					item.LiftId,
					item.Lift != null ? item.Lift.name : null,
					item.Lift != null ? item.Lift.address : null,
					SharedStrings.LocalizationResourceManager.Manager.GetString((item.ResultString))
				}));

				if (telNums.Count == 0 && title.Length > 0) {
					telNums.Add(title.ToString());
				}
				if (data.Length > 0) {
					telNums.Add(data.ToString());
				}

			}
			try {
				string outputFile = Path.GetTempFileName();
				// Encoding.Default writes in the system's default code page rather than UTF-8.
				File.WriteAllLines(outputFile, telNums, Encoding.Default);
				SaveFileDialog dlg = new SaveFileDialog();

				// The suggested name is "export-", the resource text, today's date as dd-MM-yyyy
				// and the lift name, joined by hyphens; this needs a non-null Lift.
				dlg.FileName = string.Format("export-{0}-{1}-{2}", SharedStrings.Resources.ExportCheckingCalls, DateTime.Now.ToString("dd-MM-yyyy"), Lift.Name);
				dlg.ValidateNames = true;
				dlg.OverwritePrompt = true;
				// The resulting filter string is "CSV (.csv)|*.csv".
				dlg.Filter = string.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");;

				// Show save file dialog box
				bool? result = dlg.ShowDialog();

				// Process save file dialog box results
				if (result.Value) {
					// Save document
					File.Copy(outputFile, dlg.FileName, true);
				}
				// Reached both after saving and after cancelling, so the temp file does not
				// outlive a normal run.
				File.Delete(outputFile);
			}
			catch (Exception ex) {
				// Any error in writing, the dialog or copying is shown to the user and written to
				// debug output.
				new ErrorWindow().ShowDialog(Application.Current.MainWindow,
					SharedStrings.Resources.ExportErrorHeader,
					SharedStrings.Resources.ExportErrorMessage,
					ex.Message);
				Debug.WriteLine(ex.Message);
			}
		}

        /// funkce pro export AlarmCall recordu
        public void ExportAlarmCalls(IEnumerable<ALARM_CALL> sourceData) {
            List<string> telNums = new List<string>();
            foreach (var item in sourceData) {
                StringBuilder title = new StringBuilder();
                title.Append(string.Join(_separator, new[] {
					SharedStrings.Resources.ExportAlarmCallsCallState,
					SharedStrings.Resources.ExportAlarmCallsTimeStamp,
					SharedStrings.Resources.ExportAlarmCallsContactNum,
                    SharedStrings.Resources.ExportAlarmCallsAddress,
                    SharedStrings.Resources.ExportAlarmCallShaftNumber,
                    SharedStrings.Resources.ExportAlarmCallsAudioUnitPosition,
					SharedStrings.Resources.ExportAlarmCallsLiftID,
                    SharedStrings.Resources.ExportAlarmCallsOponent,
                    SharedStrings.Resources.ExportAlarmCallsAgent,
                    SharedStrings.Resources.ExportAlarmCallsNote
                }));

                StringBuilder data = new StringBuilder();
                data.Append(string.Join(_separator, new[] {
                    SharedStrings.LocalizationResourceManager.Manager.GetString(item.call_state.ToString()),
                    item.time_stamp.ToString("g"),
                    item.tel_num,
                    item.lift != null ? item.lift.address : null,
                    item.shaft_number >= 0 ? item.shaft_number.ToString() : SharedStrings.Resources.DB_UNKNOWN,
                    SharedStrings.LocalizationResourceManager.Manager.GetString(item.audio_unit_position.ToString()),
                    item.sn_number,
                    item.lift != null ? item.lift.name : null,
                    item.user != null ? item.user.username : null,
                    item.note
                }));

                if (telNums.Count == 0 && title.Length > 0) {
                    telNums.Add(title.ToString());
                }
                if (data.Length > 0) {
                    telNums.Add(data.ToString());
                }

            }
            try {
                string outputFile = Path.GetTempFileName();
                File.WriteAllLines(outputFile, telNums, Encoding.Default);
                SaveFileDialog dlg = new SaveFileDialog();

                // Same name pattern as the checking call export, also needing a non-null Lift.
                dlg.FileName = string.Format("export-{0}-{1}-{2}", SharedStrings.Resources.ExportAlarmCalls, DateTime.Now.ToString("dd-MM-yyyy"), Lift.Name);
                dlg.ValidateNames = true;
                dlg.OverwritePrompt = true;
                dlg.Filter = string.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv"); ;
                

                // Show save file dialog box
                bool? result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result.Value) {
                    // Save document
                    File.Copy(outputFile, dlg.FileName, true);
                }
                File.Delete(outputFile);
            }
            catch (Exception ex) {
                new ErrorWindow().ShowDialog(Application.Current.MainWindow,
                    SharedStrings.Resources.ExportErrorHeader,
                    SharedStrings.Resources.ExportErrorMessage,
                    ex.Message);
                Debug.WriteLine(ex.Message);
            }
        }

        /// Writes error calls as ";" separated lines, header first, and offers the file for saving;
        /// a non-empty name is added to the suggested file name.
        public static void ExportErrorCalls(IEnumerable<ErrorCall> sourceData, string name) {
            // Being static, it reads no instance state; the header is added just before the first
            // record, so empty input yields an empty file.
            List<string> lines = new List<string>();
            foreach (var item in sourceData) {
                if (lines.Count == 0) {
                    lines.Add(string.Join(";", new[] {
                        SharedStrings.Resources.ExportErrorCallsCallType,
                        SharedStrings.Resources.ExportCheckingCallsCallState,
                        SharedStrings.Resources.ExportCheckingCallsTimeStamp,
                        SharedStrings.Resources.ExportCheckingCallsContactNum,
                        SharedStrings.Resources.ExportCheckingCallsLiftID,
                        SharedStrings.Resources.ExportCheckingCallsIntercom,
                        SharedStrings.Resources.ExportCheckingCallsAddress,
                        SharedStrings.Resources.ExportErrorCallsSolver,
                        SharedStrings.Resources.ExportErrorCallsSolutionTime,
                        SharedStrings.Resources.ExportAlarmCallsNote
                    }));
                }
                lines.Add(string.Join(";", new[] {
                    item.TypeHint,
                    item.CallState,
                    item.TimeStamp.ToString("g"),
                    item.TelNum,
                    item.LiftId,
                    item.Lift != null ? item.Lift.name : null,
                    item.Lift != null ? item.Lift.address : null,
                    item.Solver != null ? item.Solver.username : null,
                    item.SolutionTime != DateTime.MinValue ? item.SolutionTime.ToString("g") : null,
                    item.Note
                }));
            }
            try {
                string outputFile = Path.GetTempFileName();
                File.WriteAllLines(outputFile, lines, Encoding.Default);
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = string.IsNullOrEmpty(name)
                    ? string.Format("export-{0}-{1}", SharedStrings.Resources.ExportErrorCalls, DateTime.Now.ToString("dd-MM-yyyy"))
                    : string.Format("export-{0}-{1}-{2}", SharedStrings.Resources.ExportErrorCalls, DateTime.Now.ToString("dd-MM-yyyy"), name);
                dlg.ValidateNames = true;
                dlg.OverwritePrompt = true;
                dlg.Filter = string.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");
                // The temp file is copied only when the dialog returns true and is deleted either
                // way.
                if (dlg.ShowDialog().Value) {
                    File.Copy(outputFile, dlg.FileName, true);
                }
                File.Delete(outputFile);
            }
            catch (Exception ex) {
                new ErrorWindow().ShowDialog(Application.Current.MainWindow,
                    SharedStrings.Resources.ExportErrorHeader,
                    SharedStrings.Resources.ExportErrorMessage,
                    ex.Message);
            }
        }

        /// <summary>
        /// Unsubscribes from the messenger, the shared repository collections, the cache singleton
        /// and the current lift, so they stop holding and calling this instance.
        /// </summary>
        protected override void OnDispose() {
            base.OnDispose();
            Messenger.Default.Unregister<LiftDetailRequest>(this, SetLiftDetail);
            Messenger.Default.Unregister<ClipResponse>(this, EditLiftClip);
            // All four subscriptions were made together under the manager check, so testing
            // _liftsRepo alone covers them.
            if (_liftsRepo != null) {
                _liftsRepo.Items.CollectionChanged -= LiftsRepoItems_CollectionChanged;
                _alarmCallsRepo.Items.CollectionChanged -= AlarmCallsRepoItems_CollectionChanged;
                _checkingCallsRepo.Items.CollectionChanged -= CheckingCallsRepoItems_CollectionChanged;
                _dbCache.AfterUndoAll -= _dbCache_AfterUndoAll;
            }
            if (Lift!=null) {
                Lift.PropertyChanged -= Lift_PropertyChanged;
                ((ObservableCollection<USER>) Lift.Users).CollectionChanged -= LiftDetailViewModel_CollectionChanged;
            }
        }

        private void DownloadPlan(string fileName, string planPath) {
            // Without plan storage nothing is requested, so SelectedPlanPath stays null.
            if (Storages.PlansStorage == null) return;
            // Completion and progress are reported through this instance's callbacks, which update
            // TransactionMessages, TransactionProgress and SelectedPlanPath.
            Sequence sequence = new Sequence(true, null, TransactionCompletedCallback, TransactionProgressCallback, null);
            // The remote name is the storage Id and the file name joined by ":", and the file is
            // received into planPath in the temp folder.
            sequence.Add(new RecvFile(Storages.PlansStorage.Id + ":" + fileName, planPath));

            sequence.Start();
        }
    }
}
