/*
 * Presents one lift in the lift tab: its alarm and checking calls, its technicians, the audio unit
 * position decoded from DTMF data, the latest error call of four kinds, and a local plan or a map.
 * The constructor subscribes to change events on the lift, its user collection, each user and
 * role, and each current error call, and turns them into property change notifications for bound
 * views. OnDispose removes those subscriptions again. The plan image is read from a temp
 * directory. When that read fails, a file download starts, and its completion callback raises
 * PlanImage so that the getter tries the file again.
 */
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.Protocol;
using serverModelLib;
using serverModelLib.Model;
using ServerViewModelLib;
using SharedStrings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Communicator.ViewModel
{
    /// <summary>
    /// Lift detail item for lift tab.
    /// </summary>
    public class LiftDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Serves as a sentinel. An error call whose solution_time equals it counts as unsolved,
        /// and the time properties return it when no error call exists. DateTime.Equals compares
        /// ticks only, so the value's Kind plays no part.
        /// </summary>
        DateTime errorDefaultTime = new DateTime(1970, 1, 1, 1, 0, 0);

        public LIFT_TEL_NUM TelNumInstance { get; private set; }
        public LIFT LiftInstance { get; set; }
        public MAP MapInstance { get; set; }

        public ObservableEnumerable<AlarmCall> AlarmCalls { get; private set; }
        public ObservableEnumerable<CheckingCall> CheckingCalls { get; private set; }

        /// <summary>
        /// Kolekce odpovědných techniků pro výtah. Obsahuje Instace přesně takové, jaké jsou v seznamu LiftInstance.users.
        /// </summary>
        public ObservableCollection<USER> ResponsibleTechnicians { get; private set; }

        // Users whose role and user handlers are attached; a Reset gives no old items to detach.
        private readonly List<USER> _watchedUsers = new List<USER>();

        /// <summary>
        /// Wires change notifications from the lift, its users, their roles and its last error
        /// calls into this view model; OnDispose detaches these handlers.
        /// </summary>
        public LiftDetailViewModel(LIFT_TEL_NUM telNum, LIFT lift, IEntityManager manager, MainWindowViewModel mainVm)
        {
            this.TelNumInstance = telNum;
            this.LiftInstance = lift;

            //inicializace serveroveho map
            MapInstance = manager.GetRepository<MAP>().Items?.FirstOrDefault(r => r.name == "default");

            // Until DtmfData is set, the shaft and position stay unknown, with the same values the
            // DtmfData setter uses for data it cannot parse.
            ShaftNumberStr = Resources.Unknown;
            PositionStr = Resources.Unknown;
            this.ShaftNumber = -1;
            this.Position = null;

            var alarms = manager.GetRepository<ALARM_CALL>().Items;

            // Keeps only the alarms whose lift_tel_num matches this lift's number, newest
            // time_stamp first, each wrapped in an AlarmCall; checking calls below follow the same
            // pattern.
            this.AlarmCalls = new ObservableEnumerable<AlarmCall>(alarms.Where((a) => a.lift_tel_num == TelNumInstance).OrderByDescending((a) => a.time_stamp).Select(a => new AlarmCall(a)));
            AlarmCalls.AddDependency(alarms);

            var checkings = manager.GetRepository<CHECKING_CALL>().Items;
            this.CheckingCalls = new ObservableEnumerable<CheckingCall>(checkings.Where(c => c.lift_tel_num == TelNumInstance).OrderByDescending(c => c.time_stamp).Select(c => new CheckingCall(c)));
            CheckingCalls.AddDependency(checkings);

            // Holds the very USER instances from LiftInstance.users, so Contains and Remove in the
            // handlers match by reference. The cast requires users to be an
            // ObservableCollection<USER> at run time, otherwise it throws InvalidCastException.
            this.ResponsibleTechnicians = new ObservableCollection<USER>(LiftInstance.users.Where(c => c.role.is_technician != 0));
            ((ObservableCollection<USER>)LiftInstance.users).CollectionChanged += LiftDetailViewModel_CollectionChanged;

            // Each user and its role get the same handler, and role_PropertyChanged tells them
            // apart by the sender's type. A user who is not a technician is watched too, so that a
            // later role change can add them.
            foreach (var u in LiftInstance.users)
            {
                u.role.PropertyChanged += role_PropertyChanged;
                u.PropertyChanged += role_PropertyChanged;
                _watchedUsers.Add( u );
            }

           
            // Clears the rescue flag, which makes IsRescueActionActive false, raises that property
            // directly, and then saves the database through the main view model.
            _solveRescueActionErrorCmd = new RelayCommand( (object param )=>
                                                   {
                                                       LiftInstance.rescue_active = 0;
                                                       OnPropertyChanged( "IsRescueActionActive" );
                                                       mainVm.SaveDb();
                                                   }, "SolveRescueActionErrorCmd" ) ;

            // The Solve calls run after this subscription while every cached error field is still
            // null, so any existing error call is picked up and gets its own handler.
            LiftInstance.PropertyChanged += LiftInstance_PropertyChanged;

            SolveLastRescueActionError();
            SolveLastBatteryFailedError();
            SolveLastStuckedButtonError();
            SolveLastAudioError();

            // Opens a modal plan dialog owned by the main window and passes it the cached
            // _PlanImage, which stays null until the PlanImage getter has loaded the file.
            ShowLocalPlanFullSizeCmd = new RelayCommand( ( p ) =>
                                                         {
                                                             var wndVm = new View.LocalPlanFullSizeWindowVM(LiftInstance, _PlanImage);
                                                             View.PlanDialog wnd = new View.PlanDialog
                                                             {
                                                                 DataContext = wndVm,
                                                                 Owner = App.Current.MainWindow
                                                             };
                                                             wnd.ShowDialog();
                                                         }, "ShowLocalPlanFullSizeCmd" );

            // Opens a modal map dialog built from the lift's address, id, geocode and name and the
            // default map, which may be null.
            ShowMapFullSizeCmd = new RelayCommand( ( p ) =>
                                                   {
                                                       View.MapDialog wnd = new View.MapDialog(LiftInstance.address, LiftInstance.Id, LiftInstance.geocode, LiftInstance.name, MapInstance);
                                                       wnd.Owner = App.Current.MainWindow;
                                                       wnd.ShowDialog();
                                                   }, "ShowMapFullSizeCmd" );

            // Creates the directory that plan files are loaded from and downloaded into.
            // CreateDirectory leaves an existing directory as it is, and any exception here is
            // ignored.
            try
            {
                System.IO.Directory.CreateDirectory( PlanTempDir );
            }
            catch { }
        }

        /// <summary>
        /// Detaches every handler that the constructor, the collection handler and the Solve
        /// methods attached. It goes through _watchedUsers rather than LiftInstance.users, so it
        /// reaches exactly the users that got handlers. It also drops the cached image.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            LiftInstance.PropertyChanged -= LiftInstance_PropertyChanged;
            ((ObservableCollection<USER>)LiftInstance.users).CollectionChanged -= LiftDetailViewModel_CollectionChanged;
            foreach( var u in _watchedUsers )
            {
                u.role.PropertyChanged -= role_PropertyChanged;
                u.PropertyChanged -= role_PropertyChanged;
            }
            _watchedUsers.Clear();
            if( _LastAudioError != null )
                _LastAudioError.PropertyChanged -= _LastAudioError_PropertyChanged;
            if( _LastStuckedButton != null )
                _LastStuckedButton.PropertyChanged -= _LastStuckedButton_PropertyChanged;
            if( _LastBatteryFailed != null )
                _LastBatteryFailed.PropertyChanged -= _LastBatteryFailed_PropertyChanged;
            if( _LastRescueAction != null )
                _LastRescueAction.PropertyChanged -= _LastRescueAction_PropertyChanged;

            _PlanImage = null;
        }

        /// <summary>
        /// Turns lift model property names into this view model's property names. A new error call
        /// reference goes through the matching Solve method, which moves the solution_time handler
        /// to that call. Other names only raise the bound property that depends on them.
        /// </summary>
        void LiftInstance_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            switch( e.PropertyName )
            {
                case "last_rescue_action_error_call":
                    SolveLastRescueActionError();
                    break;
                case "last_battery_failed_error_call":
                    SolveLastBatteryFailedError();
                    break;
                case "last_stucked_button_error_call":
                    SolveLastStuckedButtonError();
                    break;
                case "last_audio_error_call":
                    SolveLastAudioError();
                    break;
                case "rescue_active":
                    OnPropertyChanged( "IsRescueActionActive" );
                    break;
                case "show_plan_communicator":
                    OnPropertyChanged( "LocalPlanShow" );
                    break;
                case "plan":
                    // A new plan clears the download error flag, so the next PlanImage read may
                    // try a download again for the new file.
                    _PlanDownloadError = false;
                    OnPropertyChanged( "PlanImage" );
                    break;
                case "show_map_communicator":
                    OnPropertyChanged( "MapShow" );
                    break;
                case "plan_pos_x":
                    OnPropertyChanged( "LocalPlanLiftX" );
                    break;
                case "plan_pos_y":
                    OnPropertyChanged( "LocalPlanLiftY" );
                    break;
                case "geocode":
                    OnPropertyChanged( "MapShow" );
                    break;
            }
        }

        /// <summary>
        /// Handles both user and role events. For a USER, membership is re-checked against that
        /// user's current role. For a ROLE, every user of this lift holding that role instance is
        /// re-checked.
        /// </summary>
        void role_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "is_technician" || e.PropertyName == "role" ) //sender is USER (v pripade zmeny e.PropertyName == "role")
            {
                if( sender is USER )
                {
                    USER u = sender as USER;
                    if( u.role.is_technician != 0 )
                    {
                        // The Contains checks keep the collection free of duplicates, because one
                        // change can arrive both from the user and from its role.
                        if( !ResponsibleTechnicians.Contains( u ) )
                            ResponsibleTechnicians.Add( u );
                    }
                    else
                    {
                        if( ResponsibleTechnicians.Contains( u ) )
                            ResponsibleTechnicians.Remove( u );
                    }
                }
                else
                {
                    //sender is ROLE
                    ROLE r = sender as ROLE;
                    // A role shared by several users of this lift updates all of them from a
                    // single event.
                    foreach( var u in LiftInstance.users.Where( a => a.role == r ) )
                    {
                        if( r.is_technician != 0 )
                        {
                            if( !ResponsibleTechnicians.Contains( u ) )
                                ResponsibleTechnicians.Add( u );
                        }
                        else
                        {
                            if( ResponsibleTechnicians.Contains( u ) )
                                ResponsibleTechnicians.Remove( u );
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Add and Reset are handled separately; Move changes nothing; other actions go to the removal branch.
        /// </summary>
        void LiftDetailViewModel_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
        {
            // New users are added to the technicians only if their role says so, but every new
            // user is watched and recorded in _watchedUsers.
            if( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add )
            {
                foreach( USER i in e.NewItems )
                {
                    if( i.role.is_technician != 0 )
                        ResponsibleTechnicians.Add( i );
                    i.role.PropertyChanged += role_PropertyChanged;
                    i.PropertyChanged += role_PropertyChanged;
                    _watchedUsers.Add( i );
                }
            }
            else if( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset )
            {
                // A Reset comes from Clear, so the lift has no users left.
                foreach( USER i in _watchedUsers )
                {
                    i.role.PropertyChanged -= role_PropertyChanged;
                    i.PropertyChanged -= role_PropertyChanged;
                }
                _watchedUsers.Clear();
                ResponsibleTechnicians.Clear();
            }
            else if( e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move && e.OldItems != null )
            {
                // Covers Remove and Replace, and only their OldItems are processed. Each old user
                // leaves the technicians if its role marks it as one and loses both handlers, and
                // List.Remove drops its first entry from _watchedUsers.
                foreach( USER i in e.OldItems )
                {
                    if( i.role.is_technician != 0 )
                        ResponsibleTechnicians.Remove( i );
                    i.role.PropertyChanged -= role_PropertyChanged;
                    i.PropertyChanged -= role_PropertyChanged;
                    _watchedUsers.Remove( i );
                }
            }
        }

        private String dtmfData;
        /// <summary>
        /// Gets or sets the dtmf data. When it changes, the ShaftNumber and Position properties are changed.
        /// </summary>
        /// <value>
        /// The dtmf data.
        /// </value>
        public String DtmfData
        {
            get
            {
                return dtmfData;
            }
            set
            {
                if( dtmfData != value )
                {
                    dtmfData = value;
                    if( !String.IsNullOrEmpty( dtmfData ) && dtmfData.Contains( 'A' ) )
                    {
                        // For example, "12A13" splits into "12" and "13". The shaft character '1'
                        // gives ShaftNumberStr "1" and ShaftNumber 1, and the position character
                        // '3' gives DB_CABINE_TOP. Data with no 'A', more than one 'A', or fewer
                        // than two characters after the 'A' skips this block and resets to
                        // unknown.
                        var spl = dtmfData.Split( new Char[] { 'A' } );
                        if( spl.Length == 2 && spl[ 1 ].Length > 1 )
                        {
                            ShaftNumberStr = spl[ 1 ][ 0 ].ToString();

                            // Maps the second character after the 'A' as 0 to 7. Any other
                            // character matches no case, so PositionStr and Position keep their
                            // previous values while the shaft is still updated.
                            switch( spl[ 1 ][ 1 ].ToString() )
                            {
                                case "0":
                                    PositionStr = Resources.DB_CABINE;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE;
                                    break;
                                case "1":
                                    PositionStr = Resources.DB_ENGINE_ROOM;
                                    Position = GenAUDIO_UNIT_POSITION.DB_ENGINE_ROOM;
                                    break;
                                case "2":
                                    PositionStr = Resources.DB_SHAFT_BOTTOM;
                                    Position = GenAUDIO_UNIT_POSITION.DB_SHAFT_BOTTOM;
                                    break;
                                case "3":
                                    PositionStr = Resources.DB_CABINE_TOP;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE_TOP;
                                    break;
                                case "4":
                                    PositionStr = Resources.DB_CABINE_BOTTOM;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE_BOTTOM;
                                    break;
                                case "5":
                                    PositionStr = Resources.DB_CABINE2;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE2;
                                    break;
                                case "6":
                                    PositionStr = Resources.DB_CABINE2_TOP;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE2_TOP;
                                    break;
                                case "7":
                                    PositionStr = Resources.DB_CABINE2_BOTTOM;
                                    Position = GenAUDIO_UNIT_POSITION.DB_CABINE2_BOTTOM;
                                    break;
                            }

                            // A shaft character that is not a digit gives ShaftNumber -1.
                            int shaft;
                            this.ShaftNumber = int.TryParse( spl[ 1 ][ 0 ].ToString(), out shaft ) ? shaft : -1;
                    
                            // Returns here so that the reset to unknown below does not overwrite
                            // the parsed values.
                            OnPropertyChanged( "DtmfData" );
                            return;
                        }
                    }
                    
                    // Reached for null, empty or badly formed data; the shaft and position go back
                    // to the same unknown state the constructor sets.
                    this.ShaftNumber = -1;
                    this.Position = null;
                    ShaftNumberStr = Resources.Unknown;
                    PositionStr = Resources.Unknown;
                    OnPropertyChanged( "DtmfData" );
                }
            }
        }

        /// <summary>
        /// Unlike ShaftNumberStr and PositionStr, these plain properties raise no change
        /// notification.
        /// </summary>
        public Int32 ShaftNumber { get; set; }
        public GenAUDIO_UNIT_POSITION? Position { get; set; }
        
        private String shaftNumber;
        public String ShaftNumberStr
        {
            get
            {
                return this.shaftNumber;
            }
            set
            {
                shaftNumber = value;
                OnPropertyChanged( "ShaftNumberStr" );
            }
        }
        
        private String position;
        public String PositionStr
        {
            get
            {
                return this.position;
            }
            set
            {
                position = value;
                OnPropertyChanged( "PositionStr" );
            }
        }

        private ERROR_CALL _LastStuckedButton;
        public ERROR_CALL LastStuckedButtonEntity { get { return _LastStuckedButton; } }

        /// <summary>
        /// With no stuck button error call, this returns the sentinel time; the other time
        /// properties behave the same way.
        /// </summary>
        public DateTime LastStuckedButtonTime { get { return _LastStuckedButton != null ? _LastStuckedButton.time_stamp : errorDefaultTime; } }
        
        public Boolean LastStuckedButtonError 
        { 
            get 
            {
                // True only when an error call exists and its solution_time still equals the
                // sentinel. A missing call counts as no error, and any other solution time marks
                // the error as solved.
                return _LastStuckedButton != null ? _LastStuckedButton.solution_time.Equals(errorDefaultTime) : false;
            } 
        }
       
        public Boolean LastRescueActionError
        {
            get
            {
                return _LastRescueAction != null ? _LastRescueAction.solution_time.Equals(errorDefaultTime) : false;
            }
        }

        private ERROR_CALL _LastRescueAction;
        public DateTime LastRescueActionTime { get { return _LastRescueAction != null ? _LastRescueAction.time_stamp : errorDefaultTime; } }
 
        private ERROR_CALL _LastBatteryFailed;
        public ERROR_CALL LastBatteryFailedEntity { get { return _LastBatteryFailed; } }
        public DateTime LastBatteryFailedTime { get { return _LastBatteryFailed != null ? _LastBatteryFailed.time_stamp : errorDefaultTime; } }

        public Boolean LastBatteryFailedError
        {
            get
            {
                return _LastBatteryFailed != null ? _LastBatteryFailed.solution_time.Equals( errorDefaultTime ) : false;
            }
        }

        private ERROR_CALL _LastAudioError;
        public ERROR_CALL LastAudioErrorEntity { get { return _LastAudioError; } }

        public DateTime LastAudioErrorTime { get { return _LastAudioError != null ? _LastAudioError.time_stamp : errorDefaultTime; } }

        public Boolean LastAudioError
        {
            get
            {
                return _LastAudioError != null ? _LastAudioError.solution_time.Equals( errorDefaultTime ) : false;
            }
        }
        
        /// <summary>
        /// Both the active flag and the enabled flag must be positive; an active rescue on a lift
        /// with rescue disabled reads as false.
        /// </summary>
        public Boolean IsRescueActionActive { get { return LiftInstance.rescue_active > 0 && LiftInstance.rescue_enabled > 0; } }

        private RelayCommand _solveRescueActionErrorCmd;
        public RelayCommand SolveRescueActionErrorCmd { get { return _solveRescueActionErrorCmd; } }

        public double LocalPlanLiftX  
        { 
            get 
            { 
                // Adds a fixed 17 to the stored coordinate, so plan_pos_x 100 gives 117;
                // LocalPlanLiftY does the same for y.
                return LiftInstance.plan_pos_x + 17; 
            } 
        } 
        public double LocalPlanLiftY  
        { 
            get 
            { 
                return LiftInstance.plan_pos_y + 17;
            } 
        }

        public RelayCommand ShowLocalPlanFullSizeCmd { get; private set; }
        public RelayCommand ShowMapFullSizeCmd { get; private set; }

        /// <summary>
        /// Indikuje zda se má zobrazovat plánek výtahu.
        /// </summary>
        public bool LocalPlanShow
        {
            get
            {
                // Requires both the nonzero display flag and an assigned plan; PlanImage returns
                // null whenever this is false.
                return LiftInstance.show_plan_communicator != 0 && LiftInstance.plan != null;
            }
        }

        /// <summary>
        /// Indikuje zda se má zobrazovat mapa.
        /// </summary>
        public bool MapShow
        {
            get
            {
                // Requires the display flag plus a non-empty address and a non-empty geocode;
                // changes to geocode are raised through MapShow in the lift handler.
                return LiftInstance.show_map_communicator != 0 && !string.IsNullOrEmpty( LiftInstance.address ) && !string.IsNullOrEmpty( LiftInstance.geocode );
            }
        }

        public bool ShowMapOrPlan
        {
            get { return MapShow || LocalPlanShow; }
        }

       
        public PLAN SelectedPlan { get { return LiftInstance.plan; } }

        private const string tempSubdirName = "2n_callcenter_communicator";
        private string PlanTempDir
        {
            get
            {
                // Combines the user's temp path from GetTempPath with the fixed subdirectory name,
                // the same directory the constructor creates.
                return System.IO.Path.Combine( System.IO.Path.GetTempPath(), tempSubdirName );
            }
        }

        public string SelectedPlanPath
        {
            // Reads plan.file_name, so it throws if the lift has no plan; PlanImage reads it only
            // after checking that a plan exists.
            get { return PlanTempDir + "\\" + LiftInstance.plan.file_name; }
        }
        
        private ImageSource _PlanImage = null;
        public ImageSource PlanImage
        {
            get
            {
                // Reading this getter may start a download. If the file loads, the image is cached
                // and returned. If loading throws, null is returned, and completion of the
                // download raises PlanImage so the binding reads it again.
                if (LocalPlanShow && LiftInstance.plan != null)
                {
                    if (!_planDownloading)
                    {
                        try
                        {
                            return _PlanImage = new BitmapImage( new Uri( SelectedPlanPath ) );
                        }
                        catch
                        {
                            // After a failed download the flag stays true until the "plan"
                            // property changes, so repeated reads do not start download after
                            // download.
                            if( !_PlanDownloadError )
                                DownloadPlan( LiftInstance.plan.file_name, SelectedPlanPath );
                        }
                    }
                    else
                    {
                        // While a download runs, the file is still tried, but a failure returns
                        // null without starting a second download.
                        try
                        {
                            return _PlanImage = new BitmapImage( new Uri( SelectedPlanPath ) );
                        }
                        catch
                        {
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// _planDownloading is true from DownloadPlan until the completion callback.
        /// _PlanDownloadError records the last result and blocks new downloads in PlanImage.
        /// </summary>
        private bool _PlanDownloadError = false;
        private string _PlanDownloadErrorString = null;
        private string _PlanDownloadProgressString = null;
        private bool _planDownloading = false;


        public bool PlanDownloadError
        {
            get { return _PlanDownloadError; }
        }

        public string PlanDownloadErrorString
        {
            get { return _PlanDownloadErrorString ; }
        }

        public string PlanDownloadProgressString
        {
            get { return _PlanDownloadProgressString; }
        }

        #region solve error calls

        /// <summary>
        /// Each Solve method compares the cached call with the lift's current one by reference. If
        /// they differ, the solution_time handler moves from the old call to the new one and both
        /// dependent properties are raised, while the same reference changes nothing.
        /// </summary>
        private void SolveLastAudioError()
        {
            if( _LastAudioError != LiftInstance.last_audio_error_call )
            {
                if( _LastAudioError != null)
                    _LastAudioError.PropertyChanged -= _LastAudioError_PropertyChanged;

                _LastAudioError = LiftInstance.last_audio_error_call;

                if( _LastAudioError != null)
                    _LastAudioError.PropertyChanged += _LastAudioError_PropertyChanged;

                OnPropertyChanged( "LastAudioError" );
                OnPropertyChanged( "LastAudioErrorTime" );
            }
        }

        private void SolveLastStuckedButtonError()
        {
            if( _LastStuckedButton != LiftInstance.last_stucked_button_error_call )
            {
                if( _LastStuckedButton != null)
                    _LastStuckedButton.PropertyChanged -= _LastStuckedButton_PropertyChanged;

                _LastStuckedButton = LiftInstance.last_stucked_button_error_call;

                if( _LastStuckedButton != null)
                    _LastStuckedButton.PropertyChanged += _LastStuckedButton_PropertyChanged;

                OnPropertyChanged( "LastStuckedButtonError" );
                OnPropertyChanged( "LastStuckedButtonTime" );
            }
        }

        private void SolveLastBatteryFailedError()
        {
            if( _LastBatteryFailed != LiftInstance.last_battery_failed_error_call )
            {
                if( _LastBatteryFailed != null)
                    _LastBatteryFailed.PropertyChanged -= _LastBatteryFailed_PropertyChanged;

                _LastBatteryFailed = LiftInstance.last_battery_failed_error_call;

                if( _LastBatteryFailed != null)
                    _LastBatteryFailed.PropertyChanged += _LastBatteryFailed_PropertyChanged;

                OnPropertyChanged( "LastBatteryFailedError" );
                OnPropertyChanged( "LastBatteryFailedTime" );
            }
        }

        private void SolveLastRescueActionError()
        {
            if( _LastRescueAction != LiftInstance.last_rescue_action_error_call )
            {
                if( _LastRescueAction != null)
                    _LastRescueAction.PropertyChanged -= _LastRescueAction_PropertyChanged;

                _LastRescueAction = LiftInstance.last_rescue_action_error_call;

                if( _LastRescueAction != null)
                    _LastRescueAction.PropertyChanged += _LastRescueAction_PropertyChanged;

                OnPropertyChanged( "LastRescueActionError" );
                OnPropertyChanged( "LastRescueActionTime" );
            }
        }

        #endregion

        #region error call final time changed

        /// <summary>
        /// Only solution_time matters here because the error flag depends on it; the time
        /// properties follow time_stamp, which is not watched.
        /// </summary>
        private void _LastRescueAction_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "solution_time" )
                OnPropertyChanged( "LastRescueActionError" );
        }

        private void _LastBatteryFailed_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "solution_time" )
                OnPropertyChanged( "LastBatteryFailedError" );
        }

        private void _LastStuckedButton_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "solution_time" )
                OnPropertyChanged( "LastStuckedButtonError" );
        }

        private void _LastAudioError_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "solution_time" )
                OnPropertyChanged( "LastAudioError" );
        }

        #endregion

        #region Download plan

        /// <summary>
        /// Stáhne plán výtahu.
        /// </summary>
        /// <param name="fileName">jméno souboru plánu na serveru</param>
        /// <param name="planPath">cesta, kam se plán uloží</param>
        private void DownloadPlan( string fileName, string planPath )
        {
            // Without a plan storage nothing starts and _planDownloading stays false. Each later
            // PlanImage read that fails to load the file then comes here again and returns at
            // once.
            if( Storages.PlansStorage == null )
                return;

            _planDownloading = true;

            // The sequence reports completion and progress through the two public callbacks below;
            // it starts only after its transaction has been added.
            Sequence tc = new Sequence(true,null, TransactionCompletedCallback, TransactionProgressCallback, null);

            // The remote name is the storage id, a colon and the file name, so storage id 5 and
            // file "plan.png" give "5:plan.png". The file is saved to the same path that PlanImage
            // loads from.
            tc.Add(new pclibCS.Protocol.Transactions.RecvFile( Storages.PlansStorage.Id + ":" + fileName, planPath));
            
            tc.Start();
        }

        public void TransactionCompletedCallback(
            Transaction trans,
            bool error,
            TransactionErrorSourceType source )
        {
            // Records the result and ends the downloading state before PlanImage is raised, so the
            // getter's re-read takes the non-downloading branch. After success the file loads;
            // after an error the flag stops another download.
            _PlanDownloadError = error;
            _planDownloading = false;

            if(error)
            {
                _PlanDownloadErrorString = trans.ErrorString;
            }
            else
            {
                _PlanDownloadProgressString = "100%";
                OnPropertyChanged( "PlanDownloadProgressString" );
            }

            OnPropertyChanged( "PlanImage" );
            
        }

        public void TransactionProgressCallback(Transaction trans, int progress)
        {
            // A progress of 42 shows as "42%"; the completion callback sets "100%" on success.
            _PlanDownloadProgressString = progress.ToString() + "%";
            OnPropertyChanged( "PlanDownloadProgressString" );
        }
        #endregion

    }
}
