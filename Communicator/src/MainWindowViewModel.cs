/*
 * Drives the communicator's main window. It logs in to the server through LnMain and checks the
 * server's database version, then loads the entity model and starts and registers the SIP phone
 * for the user whose name matches the login. Phone callbacks for ringing, started, ended and
 * unanswered calls wait while a save runs. They then create or update the alarm-call, last-call
 * and outgoing-call records, pick a tone-exchange processor from the lift's response type, and
 * switch pages through SetState. Per-call fields such as _callId, _incoming, call, callingTelNum
 * and handler are shared by these handlers over a call's life.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using H.NotifyIcon;
using L8Version;
using AppLib;
using AppLib.ModalDialogs;
using Communicator.ConfigAppData;
using Communicator.CallProcessor;
using Communicator.Model;
using Communicator.View;
using Communicator.ViewModel;
using NAudio.CoreAudioApi;
using pclibCS;
using pclibCS.Connect;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using pjsipLibCS;
using serverModelLib;
using serverModelLib.Model;

using AudioSwitcher.AudioApi.CoreAudio;

namespace Communicator
{
    /// <summary>
    /// The connect, contacts, call, tone-exchange and image-download view models and the call
    /// processors all receive this instance in their constructors. Public members such as SendDtmf,
    /// MakeCall, TransferCall and ImgDownloadDone are the entry points those objects can use.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, IPhoneClient
    {
        /// <summary>
        /// Characters outside 7-bit ASCII are removed from the application name before it is used
        /// as the SIP user agent.
        /// </summary>
        private readonly string _userAgent = System.Text.RegularExpressions.Regex.Replace(LnApp.AppName, @"[^\u0000-\u007F]+", string.Empty);

        /// <summary>
        /// This file in the user config folder is overwritten by GetCertificateFileName with the
        /// LINES_CFG certificate text each time LnMain_StartPhone runs and finds a LINES_CFG row.
        /// </summary>
        private string _certFileName = "cert.pem";

        #region Constants
        /// <summary>
        /// Name under which pjsip lists the Windows default device. GetFullDeviceName passes it
        /// through without a CoreAudio lookup, and the device getters and setters fall back to it
        /// when a stored device is missing or fails to apply.
        /// </summary>
        private const string _defaultInputAudioDeviceName = "Wave mapper";
        /// <summary>
        /// The output side uses the same name. When either voice direction fails, both the playback
        /// and record names are reset to these two values together.
        /// </summary>
        private const string _defaultOutputAudioDeviceName = "Wave mapper";
        #endregion

        #region Private data.
        private MainWindowRepository _repository;
        /// <summary>
        /// Shows a page in the window's frame. SetState calls it before it binds the page's
        /// DataContext, so the page is already displayed when its view model is set.
        /// </summary>
        private Action<Page> _OnNavigate;
        private MainWindowState? _actState;
        private Window _window;

        // tray icon
        private TaskbarIconProxy trayIcon;

        private Action<MainWindowState> _next, _back;

        /// <summary>
        /// Folder that holds the certificate file written for pjsip.
        /// </summary>
        private String _userConfigPath;

        /// <summary>
        /// Connect data from the last ConnectServer call. LnMain_StartPhone reads its SipPort, and
        /// its password has already been blanked when saving the password is off.
        /// </summary>
        private ConnectModel _connectData;

        /// <summary>
        /// Balloon shown in the tray for a ringing incoming call while ShowBalloon is on.
        /// CloseBalloon drops the reference after closing it.
        /// </summary>
        private CallBalloon _balloon;
        #region Call length
        /// <summary>
        /// Created stopped in the constructor with a 300 ms interval. While a call is up, each tick
        /// recomputes CallLength from _callStart, so the shown mm:ss text stays current.
        /// </summary>
        private DispatcherTimer _callLengthTimer;
        private DateTime _callStart;
        #endregion Call length
        #endregion

        /// <summary>
        /// Raised only from LnMain_StartPhone with init true, after the line registered and the
        /// server clock was recorded. Subscribers can rely on the phone being up and getRemoteTime
        /// being valid.
        /// </summary>
        public event Action UserLogged;

        /// <summary>
        /// Flag for enable devices
        /// </summary>
        private bool _setAudioDeviceEnabled;

        /// <summary>
        /// Class for control Audio device
        /// </summary>
        private AudioDevices _audioDevices;

        /// <summary>
        /// callingTelNum, callingLift and callingUser describe the caller of the current incoming
        /// call. OnIncomingCall clears and refills them, OnCallEnded copies them onto the alarm
        /// call, and RemoveOldLastCalls uses them to choose which last-call rows to trim.
        /// </summary>
        private LIFT_TEL_NUM callingTelNum;
        private LIFT callingLift;
        /// <summary>
        /// Alarm-call record of the current incoming call. AddNewCallEntity creates it for each
        /// ring, and the end of OnCallEnded sets it back to null. MakeCall does not set it;
        /// outgoing calls use _outgoingCall.
        /// </summary>
        private ALARM_CALL call;
        /// <summary>
        /// Row in the last-calls table that mirrors call. SetLastCallEntity copies call into it
        /// again whenever call's state or caller links change, so both rows show the same data.
        /// </summary>
        private ALARM_CALL_LAST call_last;
        private USER callingUser;
        /// <summary>
        /// Set only by lines_cfg_CollectionChanged and read by ClipLength. LnMain_StartPhone uses a
        /// local variable of the same name for the certificate.
        /// </summary>
        private LINES_CFG linesCfg;
        private OUTGOING_CALL _outgoingCall;

        /// <summary>
        /// Missed alarm being called back by the current outgoing call. OnCallStarted marks it
        /// dispatched when the call connects. Both the call-ended and not-accepted handlers clear
        /// it.
        /// </summary>
        private ALARM_CALL callBack;

        /// <summary>
        /// Tone-exchange processor of the current call, if any. OnIncomingDtmf forwards received
        /// digits to it, OnCallEnded detaches and disposes of it, and several paths drop it when it
        /// does not want to run.
        /// </summary>
        private ICallProcessor handler;
        /// <summary>
        /// The Done handler currently attached to handler. It is kept so that SetDoneHandler can
        /// detach it before it attaches another one or clears it.
        /// </summary>
        private Action<CallProcessorBase, bool, string, string> _cpcDoneHandler;

        /// <summary>
        /// pjsip line id filled in through the ref argument of RegisterLine. It is set to 0 when a
        /// local line fails to register, and MakeCall and UnregisterLine use it.
        /// </summary>
        private int _lineId;

        /// <summary>
        /// -1 means no call. MakeCall, OnIncomingCall and OnCallStarted set it, and hangups and the
        /// end of OnCallEnded reset it. The disconnect paths hang up only while it is above -1.
        /// </summary>
        private int _callId;

        /// <summary>
        /// True for an incoming call, and false from the start of MakeCall. OnCallStarted,
        /// RefuseCall and StartCPCBeforeHangupCall read it to decide whether call or _outgoingCall
        /// is the live record.
        /// </summary>
        private bool _incoming;

        /// <summary>
        /// Constants read from pjsip once in the constructor. StartSleepMs delays the '1' tone of a
        /// DB_ONE answer, and SerialNrOffsetExt sets where the serial number begins in the tone
        /// data of extended CPC calls.
        /// </summary>
        private readonly pjsipLibCS.External.DtmfConstants dtmfConstants;
        private readonly pjsipLibCS.External.CPCConstants cCPConstants;
        /// <summary>
        /// Follows the latest registration result delivered to OnLineRegistered. MakeCall reads it
        /// to decide whether a number can go through the SIP server. Logout, disconnect and
        /// OnDispose check it before a hangup or unregister.
        /// </summary>
        private bool _registered;

        /// <summary>
        /// Seconds before a ringing incoming call is answered automatically. -1 keeps the feature
        /// off, and both StartAutoPickUp and PrepareAutoPickupTimer check it.
        /// </summary>
        private int _autoPickUp = -1;

        /// <summary>
        /// One-shot 100 ms timer shared by StartPhone and the failed-registration branch of
        /// OnLineRegistered. Its tick handler clears it, so each use creates a fresh timer.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Created at most once, by PrepareAutoPickupTimer. StartAutoPickUp starts it for each
        /// ringing incoming call, and StopAutoPickup stops it when the call is answered, refused or
        /// dropped.
        /// </summary>
        private DispatcherTimer _pickUpTimer;

        /// <summary>
        /// Registration progress read by OnLineRegistered. Logging in sets FirstTrying, a failure
        /// sets Unregistered, and a handled success sets Registered.
        /// </summary>
        private RegisterState _registrationState = RegisterState.Unregistered;

        /// <summary>
        /// State text and code of the last failed registration. They are kept here because
        /// timer_Tick shows them only after its 100 ms delay.
        /// </summary>
        private string _regState;
        private int _regCode;

        /// <summary>
        /// Delegates given to pjsip in Phone.Start. Holding them in a field keeps them referenced
        /// while native code may still call them. Each login replaces them.
        /// </summary>
        private PhoneCallbacks _callbacks;

        #region Commands
        private RelayCommand _DisconnectCmd;
        private RelayCommand _ExitCmd;
        private RelayCommand _AboutCmd;
        private RelayCommand _HelpCmd;
        private RelayCommand _CzechCmd;
        private RelayCommand _EnglishCmd;
        private RelayCommand _DeutschCmd;
        private RelayCommand _SpanishCmd;
        private RelayCommand _FrenchCmd;
        private RelayCommand _ItalianCmd;
        private RelayCommand _RussianCmd;
        private RelayCommand _InterruptConnectionCmd;
        #endregion
        #region Public properties

        /// <summary>
        /// Command properties are read-only wrappers around the fields that SetCommands fills in
        /// the constructor.
        /// </summary>
        public RelayCommand DisconnectCmd { get { return _DisconnectCmd; } }
        public RelayCommand ExitCmd { get { return _ExitCmd; } }
        public RelayCommand AboutCmd { get { return _AboutCmd; } }
        public RelayCommand HelpCmd { get { return _HelpCmd; } }
        public RelayCommand CzechCmd { get { return _CzechCmd; } }
        public RelayCommand EnglishCmd { get { return _EnglishCmd; } }
        public RelayCommand DeutschCmd { get { return _DeutschCmd; } }
        public RelayCommand SpanishCmd { get { return _SpanishCmd; } }
        public RelayCommand FrenchCmd { get { return _FrenchCmd; } }
        public RelayCommand ItalianCmd { get { return _ItalianCmd; } }
        public RelayCommand RussianCmd { get { return _RussianCmd; } }
        public RelayCommand InterruptConnectionCmd { get { return _InterruptConnectionCmd; } }

        private LnMain _lnMain;
        public LnMain LnMain
        {
            get
            {
                return _lnMain;
            }
        }

        private IEntityManager _EntityMgr;
        /// <summary>
        /// Created at the first successful login in LnMain_ConnectingCompleted and then kept across
        /// reconnections. A host disconnect only calls Reset on it, and the next login calls Init
        /// again.
        /// </summary>
        public IEntityManager EntityMgr
        {
            get
            {
                return _EntityMgr;
            }
            private set
            {
                _EntityMgr = value;
                // Reading Items here loads the tel number repository at once, so incoming calls
                // can be matched against it.
                var waitHere = _EntityMgr.GetRepository<LIFT_TEL_NUM>().Items;
            }
        }
        public LIFT CallingLift { get { return callingLift; } }
        public ALARM_CALL AlarmCall { get { return call; } }

        public string Header
        {
            get 
            {
                return SharedStrings.Resources.AppNameCommunicator;
            }
        }
        /// <summary>
        /// Culture name saved with the main window settings. SetLang changes it and raises this
        /// property, and ShowHelp uses its first two letters.
        /// </summary>
        public string CurrentCulture
        {
            get 
            {
                return _repository.MainWindow.CultureInfo;
            }
        }
        /// <summary>
        /// LnMain raises no change for this property itself. The disconnect handlers and the
        /// CONNECTED branch of LnMain_ConnectingCompleted raise it by name.
        /// </summary>
        public bool IsConnected 
        { 
            get 
            { 
                return LnMain.IsConnected; 
            } 
        }

        /// <summary>
        /// True only in Calling, which OnCallStarted sets once pjsip reports a connected call.
        /// Ringing, Transferred, NotAccepted, CompletedElsewhere and None all give false.
        /// </summary>
        public bool IsCallActive
        {
            get
            {
                return CallStatePr == CallState.Calling;
            }
        }

        private bool _IsInterruptButtonVisible;
        /// <summary>
        /// Turned on by _lnMain_ConnectingStarted for TCP connects and turned off at the start of
        /// LnMain_ConnectingCompleted, whatever the result of the connect.
        /// </summary>
        public bool IsInterruptButtonVisible
        {
            get
            {
                return _IsInterruptButtonVisible;
            }

            set
            {
                _IsInterruptButtonVisible = value;
                OnPropertyChanged("IsInterruptButtonVisible");
            }
        }

        /// <summary>
        /// Page chosen by the last SetState call. The LoggedUser setter binds the new contacts view
        /// model to whatever page this holds at that moment.
        /// </summary>
        private Page ActPage { get; set; }

        /// <summary>
        /// Example: if the TIME row said 10:00:00 when the local clock read 09:58:00, then at local
        /// time 09:59:30 getRemoteTime gives 10:01:30. Both values are set together in
        /// LnMain_StartPhone.
        /// </summary>
        private DateTime _remoteTime;
        private DateTime _localTime;
        private DateTime getRemoteTime()
        {
            // Returns the server clock estimate: the server time read at login plus the local time
            // elapsed since then. Call timestamps use this value, not DateTime.Now.
            return _remoteTime.Add(DateTime.Now - _localTime);
        }

        /// <summary>
        /// Tracks the USER rows whose username equals the login name. It is kept in a field so the
        /// aggregation stays referenced, and it keeps pushing the first match into LoggedUser.
        /// </summary>
        private AutoAggregation<USER> loggedUserAa;
        private USER loggedUser;
        public USER LoggedUser
        {
            get
            {
                return loggedUser;
            }
            set
            {
                // Assigning the same user again does nothing. A repeated notification from the
                // aggregation therefore does not restart the phone or replace the contacts view
                // model.
                if (loggedUser == value)
                    return;

                loggedUser = value;
                // A new contacts view model is built on every change, including the change to null
                // at logout.
                this.ContactsVm = new ContactsViewModel(this);
                this.ActPage.DataContext = this.ContactsVm;
                OnPropertyChanged("LoggedUser");

                // Logging in starts the phone with new callbacks. Logging out hangs up any active
                // call and disconnects after 100 ms.
                if (value != null)
                {
                    // Registration starts over for the new user. FirstTrying lets OnLineRegistered
                    // treat the first success as final instead of registering again.
                    _registered = false;
                    _registrationState = RegisterState.FirstTrying;

                    // Each login builds fresh delegates. The handlers for ring, start, end and
                    // not-accepted go through DbSynchronizedHandler; the handlers for DTMF and
                    // registration call their counterparts directly.
                    _callbacks = new PhoneCallbacks();
                    _callbacks.onAcceptIncomingCall = new PhoneOnAcceptIncomingCallDel(onIncomingCall);
                    _callbacks.onCallEnded = new PhoneOnCallEndsDel(onCallEnded);
                    _callbacks.onIncomingDtmfNotDispatched = new PhoneOnIncomingDtmfDel(onIncomingDtmf);
                    _callbacks.onLineRegistered = new PhoneOnLineRegisteredDel(onLineRegistered);
                    _callbacks.onCallWasNotAccepted = new PhoneOnCallEndsDel(onCallWasNotAccepted);
                    _callbacks.onCallStarted = new PhoneOnCallStartedDel(onCallStarted);
                    _callbacks.onIncomingMessage = new PhoneOnIncomingMessage(onIncomingMessage);
                    _callbacks.onIncomingVideoWindowShown = new PhoneOnIncomingVideoWindowShown(OnIncomingVideoWindowShown);

                    // init true makes LnMain_StartPhone record the server clock and raise
                    // UserLogged after the line is registered. Any failure on the way shows an
                    // error and disconnects.
                    LnMain_StartPhone(true);

                }
                else
                {
                    // MainWindow отключается от сервера
                    if (_registered && _callId > -1)
                    {
                        pjsipLibCS.Phone.HangupCall(_callId);
                    }
                    
                    // The disconnect runs from a one-shot 100 ms dispatcher timer instead of
                    // inside the setter. IsEnabled true in the initializer starts the timer at
                    // once.
                    DispatcherTimer tmr = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100), IsEnabled = true };
                    tmr.Tick += (a, b) =>
                    {
                        tmr.Stop();
                        CheckIfDisconnect();
                    };
                }
            }
        }

        /// <summary>
        /// Registers the user's SIP account with pjsip and stores the line id in _lineId. A failed
        /// server line shows an error, disconnects and returns false. A failed local line (is_local
        /// true) still returns true, and the caller continues in direct-call mode.
        /// </summary>
        private bool RegisterLine(USER value, bool is_local)
        {
            if (!pjsipLibCS.Phone.RegisterLine(
                    value.sip_server,
                    value.sip_domain,
                    value.sip_registrar,
                    value.sip_username,
                    value.sip_authname,
                    value.sip_password,
                    value.sip_reg_timeout,
                    ref _lineId))
            {
                if (!is_local)
                {
                    ShowErrWindow(SharedStrings.Resources.SIPLineRegFail, SharedStrings.Resources.SIPLineRegFailSugg);
                    CheckIfDisconnect();

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Raised by name after a successful login. It formats the login name into the localized
        /// text.
        /// </summary>
        public string CurrentUser
        {
            get
            {
                return string.Format(SharedStrings.Resources.CurrentUser, LnMain.LoginContext.Username);
            }
        }

        /// <summary>
        /// Empty while the phone is stopped. Otherwise it shows a bell sign before the ringing
        /// device name. Reading SelectedRingingDev here can store the Wave mapper fallback as a
        /// side effect.
        /// </summary>
        public string CurrentRingingDev
        {
            get
            {
                if (!pjsipLibCS.Phone.IsActive)
                    return String.Empty;

                return "🔔 " + SelectedRingingDev;
            }
        }

        public bool _showNavigationBar;
        /// <summary>
        /// Raised only on a real change. Both disconnect commands set it false before the session
        /// is torn down.
        /// </summary>
        public bool ShowNavigationBar
        {
            get
            {
                return _showNavigationBar;
            }
            set
            {
                if (_showNavigationBar != value)
                {
                    _showNavigationBar = value;
                    OnPropertyChanged("ShowNavigationBar");
                }
            }
        }

        private int _missedCalls;
        /// <summary>
        /// Goes up for each incoming ring. It goes down when the call is answered, when it was
        /// completed elsewhere, or when a missed alarm is called back. A value below zero is stored
        /// as 0, so decrementing from 0 keeps 0.
        /// </summary>
        public int MissedCalls
        {
            get
            {
                return _missedCalls;
            }
            set
            {
                _missedCalls = Math.Max(value, 0);
                OnPropertyChanged("MissedCalls");
            }
        }

        public int ClipLength
        {
            get
            {
                // Gives 9 until a LINES_CFG row arrives through lines_cfg_CollectionChanged, so
                // numbers are matched on their last 9 digits by default.
                return linesCfg == null ? 9 : linesCfg.clip_length;
            }
        }

        /// <summary>
        /// TransferCall sets this when it starts a transfer and clears it when pjsip refuses.
        /// OnCallEnded clears it when the call ends.
        /// </summary>
        public bool TransferringCall { get; set; }

        /// <summary>
        /// Both lists are rebuilt by FillAudioDevices from pjsip's devices, using full CoreAudio
        /// names. A device that both plays and records appears in both lists, and the ringing
        /// device is chosen from the playback list.
        /// </summary>
        public ObservableCollection<AudioDevice> PlaybackDevices { get; private set; }
        public ObservableCollection<AudioDevice> RecordDevices { get; private set; }

        /// <summary>
        /// Looks up the stored name for this kind of device in the matching list, by exact full
        /// name. It returns null when that name is not listed, for example after the device was
        /// unplugged, and also for any type other than the three handled, such as All.
        /// </summary>
        public AudioDevice GetSelectedAudioDevice(AudioDeviceType audioDeviceType)
        {
            String repositoryDeviceName;
            var audioSettings = _repository.AudioRepository.AudioSettings;
            ObservableCollection<AudioDevice> devices;

            switch (audioDeviceType)
            {
                case AudioDeviceType.Recording:
                    repositoryDeviceName = audioSettings.RecordName;
                    devices = RecordDevices;
                    break;
                case AudioDeviceType.Voice:
                    repositoryDeviceName = audioSettings.PlaybackName;
                    devices = PlaybackDevices;
                    break;
                case AudioDeviceType.Ringing:
                    repositoryDeviceName = audioSettings.PlaybackRingingName;
                    devices = PlaybackDevices;
                    break;
                default:
                    return null;
            }

            return devices.FirstOrDefault(x => x.Name == repositoryDeviceName);        
        } 

        public int SelectedPlaybackDevIndex
        {
            get
            {
                // GetSelectedAudioDevice returns null when the stored name is not in the list; no
                // device is selected then.
                AudioDevice dev = PlaybackDevices.FirstOrDefault(x => x.Name == GetSelectedAudioDevice(AudioDeviceType.Voice)?.Name);

                if (dev == null)
                {
                    return -1;
                }

                return PlaybackDevices.IndexOf(dev);
            }
        }

        public String SelectedPlaybackDev
        {
             get
            {
                String value = String.Empty;

                AudioDevice dev = GetSelectedAudioDevice(AudioDeviceType.Voice);

                // When the stored name is not among the current devices, "Wave mapper" is chosen
                // and written back through the setter. When even that is missing, an empty string
                // is returned.
                if (dev == null)
                {
                    dev = PlaybackDevices.FirstOrDefault(x => x.Name == _defaultOutputAudioDeviceName);
                    if (dev != null)
                    {
                        logger.Warn("fallback SelectedPlaybackDev");
                        // Writing the fallback through the setter stores Wave mapper in the audio
                        // settings. Once devices are enabled, the setter also applies it to pjsip.
                        SelectedPlaybackDev = dev.Name;
                    }
                    else
                    {
                        logger.Error("ERROR fallback SelectedPlaybackDev");
                    }
                }

                if (dev != null)
                {
                    value = dev.Name;
                }
                return value;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }

                String errorPropertyName = String.Empty;
                // The name is stored before pjsip is asked. If applying it fails, the fallback
                // below overwrites both voice names, so the settings never keep a device that
                // pjsip rejected.
                _repository.AudioRepository.AudioSettings.PlaybackName = value;
                // When the chosen playback device fails, both playback and record fall back to the
                // "Wave mapper" default and are applied again. The record index is then refreshed
                // as well.
                if (_setAudioDeviceEnabled && !SetPhoneAudioDevices(AudioDeviceType.Voice))
                {
                    _repository.AudioRepository.AudioSettings.PlaybackName = _defaultOutputAudioDeviceName;
                    _repository.AudioRepository.AudioSettings.RecordName = _defaultInputAudioDeviceName;

                    SetPhoneAudioDevices(AudioDeviceType.Voice);   // recall set for default device
                    errorPropertyName = "SelectedRecordDevIndex";
                }

                // errorPropertyName is empty unless the fallback also changed the record device.
                // VmPropertyChanged raises the extra index only when it is non-empty.
                VmPropertyChanged("SelectedPlaybackDevIndex", errorPropertyName);
            }
        }

        public int SelectedRingingDevIndex
        {
            get
            {
                AudioDevice dev = PlaybackDevices.FirstOrDefault(x => x.Name == GetSelectedAudioDevice(AudioDeviceType.Ringing)?.Name);

                if (dev == null)
                {
                    return -1;
                }

                return PlaybackDevices.IndexOf(dev);
            }
        }

        public String SelectedRingingDev
        {
            get
            {
                String value = String.Empty;

                AudioDevice dev = GetSelectedAudioDevice(AudioDeviceType.Ringing);

                // Same fallback to "Wave mapper" as for the playback device, but for the ringing
                // device.
                if (dev == null)
                {
                    dev = PlaybackDevices.FirstOrDefault(x => x.Name == _defaultOutputAudioDeviceName);
                    if (dev != null)
                    {
                        logger.Warn("fallback SelectedRingingDev");
                        SelectedRingingDev = dev.Name;
                    }
                    else
                    {
                        logger.Error("ERROR fallback SelectedRingingDev");
                    }
                }

                if (dev != null)
                {
                    value = dev.Name;
                }

                return value;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                
                _repository.AudioRepository.AudioSettings.PlaybackRingingName = value;
                if (_setAudioDeviceEnabled)
                {
                    ContactsVm.RingingDevTest = false;
                    // The ringing test is stopped before the device changes. When the device
                    // fails, only the ringing device falls back to "Wave mapper".
                    if (!SetPhoneAudioDevices(AudioDeviceType.Ringing))
                    {
                        _repository.AudioRepository.AudioSettings.PlaybackRingingName = _defaultOutputAudioDeviceName;
                        SetPhoneAudioDevices(AudioDeviceType.Ringing);   // recall set for default device
                    }
                }

                // Only the ringing index and the tray text are refreshed. The voice devices are
                // not touched by a ringing change.
                VmPropertyChanged("SelectedRingingDevIndex", null);
                OnPropertyChanged("CurrentRingingDev");
            }
        }

        /// <summary>
        /// Property changes are raised from a one-shot 10 ms dispatcher timer instead of directly.
        /// associatedPropertyName is raised only when it is non-empty.
        /// </summary>
        private void VmPropertyChanged(string propertyName, string associatedPropertyName = null)
        {
            var tmr = new DispatcherTimer();
            tmr.Tick += (sender, e) =>
            {
                tmr.Stop();
                OnPropertyChanged(propertyName);
                if (!String.IsNullOrEmpty(associatedPropertyName))
                {
                    OnPropertyChanged(associatedPropertyName);
                }
            };
            // Each call makes its own timer and stops it on the first tick, so every timer raises
            // its events once.
            tmr.Interval = new TimeSpan(0, 0, 0, 0, 10);
            tmr.Start();
        }

        public int SelectedRecordDevIndex
        {
            get
            {
                // The match is by name because FillAudioDevices rebuilds the list items. An index
                // from an earlier list would point at a different object.
                AudioDevice dev = RecordDevices.FirstOrDefault(x => x.Name == GetSelectedAudioDevice(AudioDeviceType.Recording)?.Name);

                if (dev == null)
                {
                    return -1;
                }

                return RecordDevices.IndexOf(dev);
            }
        }

        public String SelectedRecordDev
        {
            get
            {
                String value = String.Empty;

                AudioDevice dev = GetSelectedAudioDevice(AudioDeviceType.Recording);

                // Same fallback to "Wave mapper" for the record device.
                if (dev == null)
                {
                    dev = RecordDevices.FirstOrDefault(x => x.Name == _defaultInputAudioDeviceName);
                    if (dev != null)
                    {
                        logger.Warn("fallback SelectedRecordDev");
                        SelectedRecordDev = dev.Name;
                    }
                    else
                    {
                        logger.Error("ERROR fallback SelectedRecordDev");
                    }
                }

                if (dev != null)
                {
                    value = dev.Name;
                }

                return value;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                String errorPropertyName = String.Empty;
                _repository.AudioRepository.AudioSettings.RecordName = value;

                // Mirror of the playback setter: a failed record device resets both directions to
                // "Wave mapper", and the playback index is refreshed too.
                if (_setAudioDeviceEnabled && !SetPhoneAudioDevices(AudioDeviceType.Recording))
                {
                    _repository.AudioRepository.AudioSettings.RecordName = _defaultInputAudioDeviceName;
                    _repository.AudioRepository.AudioSettings.PlaybackName = _defaultOutputAudioDeviceName;

                    SetPhoneAudioDevices(AudioDeviceType.Recording);   // recall set for default device
                    errorPropertyName = "SelectedPlaybackDevIndex";
                }

                VmPropertyChanged("SelectedRecordDevIndex", errorPropertyName);
            }
        }
        /// <summary>
        /// Stored in the audio settings and sent to pjsip at once. SolveMic sends the stored value
        /// again every time the mic is unmuted for a call.
        /// </summary>
        public int MicVolume
        {
            get
            {
                return _repository.AudioRepository.AudioSettings.MicVolume;
            }
            set
            {
                if (value == _repository.AudioRepository.AudioSettings.MicVolume)
                {
                    return;
                }

                _repository.AudioRepository.AudioSettings.MicVolume = value;
                OnPropertyChanged("MicVolume");

                pjsipLibCS.Phone.SetMicVolume(value);
            }
        }
        /// <summary>
        /// The speaker volume is stored and applied in the same way. SolveSpeaker applies it again
        /// when a call starts, and LnMain_StartPhone applies it after registration.
        /// </summary>
        public int SpeakerVolume
        {
            get
            {
                return _repository.AudioRepository.AudioSettings.SpeakerVolume;
            }
            set
            {
                if (_repository.AudioRepository.AudioSettings.SpeakerVolume == value)
                {
                    return;
                }

                _repository.AudioRepository.AudioSettings.SpeakerVolume = value;
                OnPropertyChanged("SpeakerVolume");

                pjsipLibCS.Phone.SetSpeakerVolume(value);
            }
        }

        private CallState callState;
        /// <summary>
        /// Raised only on a real change. A call becomes Ringing when it rings or is dialled and
        /// Calling once it connects. It ends as None, Transferred, NotAccepted or
        /// CompletedElsewhere.
        /// </summary>
        public CallState CallStatePr
        {
            get
            {
                return callState;
            }
            private set
            {
                if (callState == value)
                {
                    return;
                }
                callState = value;
                OnPropertyChanged("CallStatePr");
            }
        }

        private bool _DirectCallsOnly;
        /// <summary>
        /// Set true when the user's line is local, or when a local registration failed. Entering
        /// the connect page, a successful server registration and each phone start set it back to
        /// false.
        /// </summary>
        public bool DirectCallsOnly
        {
            get
            {
                return _DirectCallsOnly;
            }
            set
            {
                _DirectCallsOnly = value;
                OnPropertyChanged("DirectCallsOnly");
            }
        }

        #region Call length
        private TimeSpan _callLength;
        /// <summary>
        /// Set to zero by ClearCallLength and StartMeasureCallLength and updated by the timer.
        /// OnCallEnded rounds its TotalSeconds into the duration of the call record.
        /// </summary>
        public TimeSpan CallLength
        {
            get
            {
                return _callLength;
            }
            private set
            {
                _callLength = value;
                OnPropertyChanged("CallLength");
                OnPropertyChanged("CallLengthStr");
            }
        }
        /// <summary>
        /// Shows only the minutes and seconds parts. A call of 1 h 2 min 5 s is shown as 02:05.
        /// </summary>
        public String CallLengthStr
        {
            get
            {
                return _callLength.ToString(@"mm\:ss");
            }
        }
        #endregion Call length

        /// <summary>
        /// Built on first read with the saved connect data. The false argument means Lazy does no
        /// thread synchronization, so the first read is expected on the UI thread.
        /// </summary>
        private readonly Lazy<ConnectViewModel> connectVm;
        public ConnectViewModel ConnectVm
        {
            get
            {
                return connectVm.Value;
            }
        }
        public ContactsViewModel ContactsVm { get; private set; }
        /// <summary>
        /// MakeCall and OnIncomingCall replace this for every call and dispose of the previous one.
        /// A host disconnect sets it to null.
        /// </summary>
        public CallViewModel CallVm { get; private set; }
        /// <summary>
        /// Exists only while a tone exchange runs. StartDtmfCommunication creates it, and
        /// OnCallEnded disposes of it and sets it to null.
        /// </summary>
        public DtmfComViewModel DtmfVm { get; private set; }

        /// <summary>
        /// Set when a lift with camera image download is found. OnIncomingCall disposes of the old
        /// one before a new call is set up.
        /// </summary>
        public ImgDownloadViewModel ImgDownVm { get; private set; }
        #endregion

        public MainWindowViewModel(
            Window window,
            MainWindowRepository repository,
            TaskbarIcon tbIcon,
            Action<Page> onNavigate,
            Action<MainWindowState> next,
            Action<MainWindowState> back,
            LnMain lnMain,
            string userConfigPath) : base()
        {
            #region Check arguments for null
            // lnMain, tbIcon and userConfigPath are not checked. A null tray icon is tolerated
            // because TaskbarIconProxy ignores calls when it has no icon.
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (onNavigate == null)
            {
                throw new ArgumentNullException("onNavigate");
            }
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            if (back == null)
            {
                throw new ArgumentNullException("back");
            }
            #endregion Check arguments for null

            _repository = repository;
            _OnNavigate = onNavigate;
            _window = window;

            trayIcon = new TaskbarIconProxy(tbIcon);

            _userConfigPath = userConfigPath;
            _lnMain = lnMain;

            // Login results, host and user disconnects and the start of a connect all arrive
            // through these four events.
            _lnMain.ConnectingCompleted += LnMain_ConnectingCompleted;
            _lnMain.DisconnectedByHost += LnMain_DisconnectedByHost;
            _lnMain.DisconnectedByUser += _lnMain_DisconnectedByUser;
            _lnMain.ConnectingStarted += _lnMain_ConnectingStarted;

            connectVm = new Lazy<ConnectViewModel>(() => new ConnectViewModel(_window, _repository.ConnectRepository.Connect, this), false);

            // Until timer_Tick1 sets this, the device setters only store names and never call
            // pjsip.
            _setAudioDeviceEnabled = false;

            PlaybackDevices = new ObservableCollection<AudioDevice>();
            RecordDevices = new ObservableCollection<AudioDevice>();

            // The device watcher exists only between the Authenticated and Connect states.
            // SetState creates it and disposes of it.
            _audioDevices = null;
            SetCommands();
            ShowNavigationBar = false;
            // PrevState and ActState are preset before SetState, so its first log line shows None
            // as the previous state. Afterwards both hold Connect.
            _repository.MainWindow.PrevState = MainWindowState.None;
            _repository.MainWindow.ActState = MainWindowState.Connect;
            ((ConnectView)_repository.Pages.Get(MainWindowState.Connect)).CanSavePassword = false;
            SetState(_repository.MainWindow.ActState);
            _next = next;
            _back = back;
 
            // -1 marks no call. Hangup paths check it before they call pjsip.
            _callId = -1;

            lnMain.SetKeepAliveSendingPeriod(10000 /*10s*/);
            lnMain.SetKeepAliveTimeout(1800000 /*30min*/);

            dtmfConstants = pjsipLibCS.External.GetDtmfonstants();
            cCPConstants = pjsipLibCS.External.GetCPCAntennaConstants();

            DirectCallsOnly = false;

            #region Call length
            // Created stopped. StartMeasureCallLength starts it when a call connects, and
            // StopMeasureCallLength stops it when the call ends.
            _callLengthTimer = new DispatcherTimer();
            _callLengthTimer.Interval = new TimeSpan(0, 0, 0,0, 300);
            _callLengthTimer.Tick += _callLengthTimer_Tick;

            #endregion Call length

            // Prepared once here. StartAutoPickUp decides for each call whether the timer runs.
            PrepareAutoPickupTimer();
        }        

        // AutoPickUp for TEST only (do not use in RELEASE version)
        private void PrepareAutoPickupTimer()
        {
            try
            {
                // The delay in seconds is the byte length of an optional test file, capped at 30.
                // When the file is missing, -1 turns auto pick-up off.
                _autoPickUp = (int)new FileInfo(Path.Combine(AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, @"test\autopickup.txt")).Length; 
            }
            catch
            {
                _autoPickUp = -1;
            }
            // Example: a 45-byte file gives a 30-second delay. An empty file gives 0, which
            // answers on the first dispatcher tick after ringing.
            if (_autoPickUp > 30)
            {
                _autoPickUp = 30;
            }

            // The timer is created only once, even if this method runs again, and never when the
            // feature is off.
            if (_autoPickUp < 0 || _pickUpTimer != null)
            {
                return;
            }

            logger.Warn($"AutoPickUp Timer activated, delay: {_autoPickUp} sec");
            _pickUpTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(_autoPickUp), IsEnabled = false };

            _pickUpTimer.Tick += (object sender, EventArgs args) =>
            {
                // The tick acts only while the timer is running, and it stops the timer before
                // answering, so each ring is answered at most once.
                if (_pickUpTimer.IsEnabled)
                {
                    StopAutoPickup(false);
                    logger.Info("AcceptCall");
                    AcceptCall();
                }
            };
        }

        /// <summary>
        /// Navigates the frame to the page for the state, binds the page to the matching view model
        /// and runs the state's entry actions. States without a case keep the page's old
        /// DataContext. Callers must create CallVm, DtmfVm or ImgDownVm before they enter Call,
        /// DtmfCom or ImgDownload.
        /// </summary>
        public void SetState(MainWindowState state)
        {
            logger.Info("Sets new state: {0}, previous state was: {1}", state, _repository.MainWindow.PrevState);
            ActPage = this._repository.Pages.Get(state);
            // The connect page may save the password only while it is shown. Every other state
            // turns this off.
            if (state != MainWindowState.Connect)
            {
                ((ConnectView)_repository.Pages.Get(MainWindowState.Connect)).CanSavePassword = false;
            }

            if (ActPage != null)
            {
                _OnNavigate(ActPage);
            }

            switch (state)
            {
                case MainWindowState.Connect:
                    // This first read creates ConnectVm, if it was not created earlier.
                    ActPage.DataContext = this.ConnectVm;
                    ((ConnectView)ActPage).SetPassword();
                    ((ConnectView)ActPage).CanSavePassword = true;
                    DirectCallsOnly = false;
                    // Leaving for the connect page releases the audio device watcher. A new one is
                    // made after the next authentication.
                    if (_audioDevices != null)
                    {
                        _audioDevices.Dispose();    
                    }
                    break;
                case MainWindowState.Authenticated:
                    // A new watcher is made on every Authenticated entry and given
                    // RefreshPjDevices, which rescans pjsip and rebuilds the device lists. The
                    // device setters stay inactive until timer_Tick1 sets the flag.
                    _audioDevices = new AudioDevices(RefreshPjDevices);
                    ActPage.Focus();
                    break;
                case MainWindowState.Call:
                    ActPage.DataContext = CallVm;
                    ((CallView)ActPage).SpeakerVol.Focus();
                    // Entering the call page tries auto pick-up. StartAutoPickUp itself ignores
                    // outgoing calls.
                    StartAutoPickUp();
                    break;
                case MainWindowState.DtmfCom:
                    ActPage.DataContext = DtmfVm;
                    break;
                case MainWindowState.ImgDownload:
                    ActPage.DataContext = ImgDownVm;
                    break;
            }

            // PrevState takes the old ActState before ActState is changed, so the log and back
            // navigation can see both.
            _repository.MainWindow.PrevState = _repository.MainWindow.ActState;
            _actState = state;
            _repository.MainWindow.ActState = state;
        }

        /// <summary>
        /// Stops the running processor, if there is one. Its handlers stay attached; OnCallEnded
        /// detaches them when the call ends.
        /// </summary>
        public void CancelDtmfHandler()
        {
            if (handler != null)
            {
                handler.Stop();
            }
        }

        /// <summary>
        /// Places an outgoing call to a user, a lift, a missed alarm or a raw number, and records
        /// it as an OUTGOING_CALL. callBackAlarm takes priority over data. The record is saved as
        /// missed, and OnCallStarted marks it answered once the call connects.
        /// </summary>
        public void MakeCall(object data, object vm, string phoneNr, ALARM_CALL callBackAlarm)
        {
            _incoming = false;
            if (CallVm != null)
            {
                CallVm.Dispose();
            }

            ClearCallLength();

            CallVm = new CallViewModel(this);

            CallVm.IsOutgoingCall = true;
            CallVm.DataVm = vm;
            CallVm.CallerData = data;
            // The record is created before the number is known. The failure paths below set the
            // field to null without calling Save.
            _outgoingCall = EntityMgr.GetRepository<OUTGOING_CALL>().New();

            if (callBackAlarm != null)
            {
                SetCallBackAlarm(callBackAlarm);
            }
            else
            {
                if (data is USER)
                {
                    CallVm.PhoneNr = (data as USER).tel_num;
                    _outgoingCall.called_user = data as USER;
                    _outgoingCall.internal_call = 1;
                }
                else if (data is LIFT)
                {
                    // The lift's number comes from its linked tel number row.
                    CallVm.PhoneNr = (data as LIFT).tel_num.tel_num;
                    _outgoingCall.called_lift = data as LIFT;
                }
                else if (data is ALARM_CALL)
                {
                    SetCallBackAlarm(data as ALARM_CALL);
                }
                else
                {
                    CallVm.PhoneNr = phoneNr;
                }
            }
            CallStatePr = CallState.Ringing;

            string call_uri = null;

            // Matches a dotted IPv4 address with each octet from 0 to 255. An IP is called
            // directly, without the SIP server.
            bool isIP = System.Text.RegularExpressions.Regex.Match(CallVm.PhoneNr, @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b").Success;

            // Without a registered line, only direct IP calls are possible. Any other number shows
            // an error, and the call state is put back as if no call was placed.
            if (_registered)
            {
                // With a registered line, a normal number goes through the user's SIP server and
                // an IP address is dialled directly. TLS is requested when the user's transport
                // type is TLS.
                pjsipLibCS.Phone.MakeURI(isIP ? null : LoggedUser.sip_server, CallVm.PhoneNr, ref call_uri, LoggedUser.sip_transport_type == pclibCS.Generated.GeneratedTables.GenCP_TRANSPORT_TYPE.DB_TLS);
            }
            else
            {
                if (isIP)
                {
                    pjsipLibCS.Phone.MakeURI(null, CallVm.PhoneNr, ref call_uri, LoggedUser.sip_transport_type == pclibCS.Generated.GeneratedTables.GenCP_TRANSPORT_TYPE.DB_TLS);
                }
                else
                {
                    ShowErrWindow(SharedStrings.Resources.SIPDirectCallInvalidIP, SharedStrings.Resources.SIPCallFailSugg);
                    // _incoming is set back to true so later handling does not treat the failed
                    // attempt as an outgoing call.
                    _incoming = true;
                    _outgoingCall = null;
                    CallVm = null;
                    return;
                }
            }

            // pjsip writes the new call id into _callId through the ref argument.
            if (!pjsipLibCS.Phone.MakeCall(_lineId, call_uri, ref _callId))
            {
                ShowErrWindow(SharedStrings.Resources.SIPCallFail, SharedStrings.Resources.SIPCallFailSugg);
                _incoming = true;
                _outgoingCall = null;
                CallVm = null;
                return;
            }

            // The call page is shown before the record is completed. time_stamp uses the server
            // clock estimate, not the local clock.
            SetState(MainWindowState.Call);
            _outgoingCall.time_stamp = getRemoteTime();
            _outgoingCall.user = LoggedUser;
            _outgoingCall.called_num = CallVm.PhoneNr;
            _outgoingCall.call_state = GenALARM_CALL_STATE.DB_MISSED;
            CallVm.Data = _outgoingCall;

            // The record is saved in its repository, the call view model saves its own data, and
            // then the whole model is written to the server.
            EntityMgr.GetRepository<OUTGOING_CALL>().Save(_outgoingCall);
            CallVm.SaveData();

            SaveDb();
        }

        /// <summary>
        /// Copies the number and the original caller, user or lift, of the alarm being called back.
        /// Calling back a user counts as an internal call.
        /// </summary>
        private void SetCallBackAlarm(ALARM_CALL callBackAlarm)
        {
            callBack = callBackAlarm;
            CallVm.PhoneNr = callBack.tel_num;
            _outgoingCall.called_user = callBack.calling_user;
            _outgoingCall.called_lift = callBack.lift;
            if (_outgoingCall.called_user != null)
            {
                _outgoingCall.internal_call = 1;
            }
        }

        /// <summary>
        /// Transfers the current call to a SIP user on the logged user's server. On success the
        /// alarm call is marked transferred, and OnCallEnded then reports Transferred instead of
        /// None.
        /// </summary>
        public void TransferCall(String username)
        {
            TransferringCall = true;
            string tran_uri = null;

            pjsipLibCS.Phone.MakeURI(
                LoggedUser.sip_server,
                username,
                ref tran_uri,
                LoggedUser.sip_transport_type == pclibCS.Generated.GeneratedTables.GenCP_TRANSPORT_TYPE.DB_TLS);

            if (pjsipLibCS.Phone.TransferCall(_callId, tran_uri))
            {
                call.call_state = GenALARM_CALL_STATE.DB_TRANSFERRED;
            }
            else
            {
                TransferringCall = false;
            }
        }

        public void SendDtmf(String digits)
        {
            // Only the first character of digits is sent.
            pjsipLibCS.Phone.SendDTMF(_callId, digits[0]);
        }

        public void SendDtmf(String digits, int gap, SendDtmfDelayedDel doneAction)
        {
            // The whole string is sent with gap between the digits. pjsip calls doneAction when
            // the digits have been sent.
            pjsipLibCS.Phone.SendDTMFDigits(_callId, gap, digits, doneAction);
        }

        public void SendDtmf(String digits, int gap, int delay, SendDtmfDelayedDel doneAction)
        {
            // With a delay of 0 the digits are sent at once. Any other delay uses the delayed
            // variant, which waits before the first digit.
            if (delay == 0)
            {
                pjsipLibCS.Phone.SendDTMFDigits(_callId, gap, digits, doneAction);
            }
            else
            {
                pjsipLibCS.Phone.SendDTMFDigitsDelayed(_callId, gap, delay, digits, doneAction);
            }
        }

        public void AcceptCall()
        {
            // Does nothing unless the phone is running and a call is ringing, so an auto pick-up
            // that fires late cannot answer a call that is already up.
            if (!pjsipLibCS.Phone.IsActive || CallStatePr != CallState.Ringing)
            {
                logger.Warn($"CallStatePr: {CallStatePr}");
                return;
            }

            CloseBalloon();
            // Restores the window to the state it had before it was minimised to the tray. This
            // requires _window to be a MainWindowView.
            _window.WindowState = (_window as MainWindowView).LastState;
            // Answering by hand stops the auto pick-up timer, and the stop is logged as a cancel.
            StopAutoPickup(true);
            // A successful answer does not change CallStatePr here. It becomes Calling when pjsip
            // reports the call started.
            if (!pjsipLibCS.Phone.AnswerCall(_callId, true))
            {
                logger.Error($"AcceptCall returned ERROR for _callId:{_callId}");
            }
        }

        /// <summary>
        /// Ends the current call in the way its state requires. A call in progress may first run a
        /// custom end-of-call tone exchange, and the hangup then happens in the deferred action.
        /// </summary>
        public void RefuseCall()
        {
            // The deferred hangup. It runs at once, or after the exchange's Done event on the
            // dispatcher.
            Action action = () =>
            {
                pjsipLibCS.Phone.HangupCall(_callId);
                _callId = -1;
            };

            CloseBalloon();
            _window.Activate();
            switch (CallStatePr)
            {
                case CallState.Ringing:
                    // An incoming call that is still ringing is rejected through
                    // AnswerCall(false). An outgoing call that is still ringing is hung up.
                    if (_incoming)
                    {
                        StopAutoPickup(true);
                        if (!pjsipLibCS.Phone.AnswerCall(_callId, false))
                        {
                            logger.Error($"RejectCall returned ERROR for _callId:{_callId}");
                        }
                    }
                    else
                    {
                        pjsipLibCS.Phone.HangupCall(_callId);
                    }

                    // A ringing call goes straight to None here.
                    CallStatePr = CallState.None;
                    break;
                case CallState.Calling:
                    // Returning here skips the _callId reset below; the deferred action resets it
                    // after the hangup.
                    if (StartCPCBeforeHangupCall(action))
                    {
                        return;
                    }
                    break;
            }
            // Reached for a ringing call, for other states, and for a call in progress without an
            // exchange. In the last case the action has already reset the id.
            _callId = -1;
        }

        /// <summary>
        /// Returns true when a tone exchange was started and onComplete is deferred. Returns false
        /// after onComplete has run at once.
        /// </summary>
        private bool StartCPCBeforeHangupCall(Action onComplete)
        {
            var cpcStarted = false;
            // Without a call there is nobody to exchange tones with, so onComplete runs at once.
            if (_callId > -1)
            {
                // For an incoming call only callingTelNum decides. For an outgoing call only the
                // called lift decides.
                var outgoingCallLift = _incoming ? null : _outgoingCall?.called_lift;
                // The custom end-of-call tone exchange applies only when the lift (the caller for
                // an incoming call, the called lift for an outgoing one) is set to CUSTOM, and
                // only when the processor wants to run at call end.
                if (_incoming && callingTelNum?.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_CUSTOM
                    || 
                    outgoingCallLift != null && outgoingCallLift.tel_num.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_CUSTOM)
                {
                    handler = new CUSTOMProcessor(this, !_incoming, CUSTOMProcessor.CallState.EndCall);
                    if (handler.StartOnCallEnd)
                    {
                        cpcStarted = true;
                        StartDtmfCommunicationForEndCall(onComplete);
                    }
                    else
                    {
                        handler = null;
                    }
                }
            }

            if (!cpcStarted)
            {
                // When no exchange is started, onComplete runs at once. Otherwise it runs from the
                // processor's Done event on the dispatcher.
                onComplete();
            }

            return cpcStarted;
        }

        public void ClearMissedCalls()
        {
            MissedCalls = 0;
        }

        /// <summary>
        /// Copies the connect form into the login context and starts a TCP connection. The window's
        /// dispatcher is handed to LnMain, and the result arrives in LnMain_ConnectingCompleted.
        /// </summary>
        public void ConnectServer(ConnectModel data)
        {
            LnApp.LnMain.LoginContext.Address = data.Address;
            LnApp.LnMain.LoginContext.Port = (uint)data.Port;
            LnApp.LnMain.LoginContext.Type = LnConnectType.Tcp;
            LnApp.LnMain.LoginContext.Password = data.Password;
            LnApp.LnMain.LoginContext.Username = data.UserName;
            // The password is blanked in the saved data only after it was copied into the login
            // context, so the current login still uses it.
            if (!data.IsSavePassword)
            {
                data.Password = String.Empty;
            }
            _connectData = data;
            
            LnApp.LnMain.Connect(pclibCS.External.ELnDpClientType.communicator, new AppLib.Timers.WpfDispatcher(this._window.Dispatcher));
        }

        /// <summary>
        /// Writes the model to the server. On failure the callback logs a fatal error and opens the
        /// error dialog through its async variant.
        /// </summary>
        public void SaveDb()
        {
            LnMain.DbSave(success =>
            {
                if (!success)
                {
                    logger.Fatal("DB save failed");
                    ErrorWindow.ShowDialogStaticAsync(_window, LnApp.AppName, SharedStrings.Resources.DB_ERROR, SharedStrings.Resources.DB_SaveFailed);
                }
            });
        }

        public void ShowErrWindow(string msg, string suggestion)
        {
            ErrorWindow.ShowDialogStaticAsync(_window, LnApp.AppName, msg, suggestion);
        }

        /// <summary>
        /// Applies the saved always-on-top setting to the window.
        /// </summary>
        public void SetAlwaysOnTopState()
        {
            _window.Topmost = AlwaysOnTop;
        }

        private void onIncomingCall(int lineId, int callId, String pclip)
        {
            // ensure DB save is not in progress
            new DbSynchronizedHandler().Run(_lnMain, () => OnIncomingCall(lineId, callId, pclip));
        }

        /// <summary>
        /// Sets up a ringing incoming call. It matches the number's last ClipLength digits against
        /// lift tel numbers first and users second, builds the call view model, creates the
        /// alarm-call and last-call rows, counts the call as missed until answered, and shows the
        /// balloon and the call page.
        /// </summary>
        private void OnIncomingCall(int lineId, int callId, String pclip)
        {
            _incoming = true;
            _callId = callId;
            callingLift = null;
            callingTelNum = null;
            callingUser = null;
            
            ClearCallLength();

            // The video window is placed from the saved settings before the call is answered.
            SolveIncomingVideoWindow();

            if (ImgDownVm != null)
            {
                ImgDownVm.Dispose();
                ImgDownVm = null;
            }
            // The view model of a previous call is saved and disposed of before the new one is
            // made.
            if (CallVm != null)
            {
                CallVm.SaveData();
                CallVm.Dispose();
            }
            CallVm = new CallViewModel(this);
            CallVm.PhoneNr = pclip;
            CallVm.IsOutgoingCall = false;

            // When several tel numbers share the same last digits, the first in repository order
            // wins.
            callingTelNum = (LIFT_TEL_NUM)EntityMgr
                .GetRepository<LIFT_TEL_NUM>()
                .Items
                .Where(l => CompareTwoClips(l.tel_num, pclip, ClipLength))
                .FirstOrDefault();

            if (callingTelNum != null)
            {
                IEnumerable<LIFT> liftOnTelNums = null;
                // GetSingleLiftOnTelnum reads callingTelNum, so that field must be set first. If
                // no lift uses the number, DataVm stays null.
                callingLift = GetSingleLiftOnTelnum(ref liftOnTelNums);
                if (callingLift != null)
                {
                    CallVm.DataVm = new LiftDetailViewModel(callingTelNum, callingLift, EntityMgr, this);
                    SetCallingLift(callingLift);
                }
                else
                {                   
                    // show all lifts with same tel_num
                    if (liftOnTelNums != null && liftOnTelNums.Count() > 1)
                    {
                        CallingLiftsViewModel cvm = new CallingLiftsViewModel();
                        cvm.Lifts = liftOnTelNums;
                        CallVm.DataVm = cvm;
                        CallVm.CallerData = liftOnTelNums;
                    }
                }
            }
            else
            {
                // Users are searched only when no tel number matched.
                callingUser = EntityMgr
                    .GetRepository<USER>()
                    .Items
                    .Where(u => CompareTwoClips(u.tel_num, pclip, ClipLength))
                    .FirstOrDefault();

                if (callingUser != null)
                {
                    CallVm.DataVm = callingUser;
                    CallVm.CallerData = callingUser;
                }
            }

            AddNewCallEntity(pclip);

            // A known caller, meaning a lift view, a list of lifts or a user, turns the state to
            // missed. An unmatched number keeps the state that AddNewCallEntity set.
            if (CallVm.DataVm != null)
            {
                call.call_state = GenALARM_CALL_STATE.DB_MISSED;
            }
            if (callingUser != null)
            {
                call.internal_call = 1;
            }
            // The last-call row is created after the state is final, because it copies that state.
            call_last = AddNewLastCallEntity(call);
            SaveDb();

            CallStatePr = CallState.Ringing;
            CallVm.Data = call;
            CallVm.LastCallEntity = call_last;

            // OnCallStarted or OnCallWasNotAccepted takes this back when the call is answered here
            // or elsewhere.
            MissedCalls++;

            if (ShowBalloon)
            {
                // The balloon shows the call view model. It stays until CloseBalloon runs on
                // answer, refuse, end or disconnect.
                _balloon = new CallBalloon();
                _balloon.DataContext = CallVm;
                trayIcon.ShowCustomBalloon(_balloon, PopupAnimation.Slide, null);
            }

            SetState(MainWindowState.Call);
        }

        /// <summary>
        /// Swaps the Done handler on the current processor, and null only detaches. The old handler
        /// is removed from whichever processor handler holds now.
        /// </summary>
        private void SetDoneHandler(Action<CallProcessorBase, bool, string, string> cpcAction)
        {
            if (_cpcDoneHandler != null)
            {
                handler.Done -= _cpcDoneHandler;
            }
            if (cpcAction != null)
            {
                handler.Done += cpcAction;
            }
            _cpcDoneHandler = cpcAction;
        }

        private void onCallStarted(int lineId, int callId, String pclip)
        {
            // ensure DB save is not in progress
            new DbSynchronizedHandler().Run(_lnMain, () => OnCallStarted(lineId, callId, pclip));
        }

        /// <summary>
        /// Runs handler's tone exchange. A new DtmfComViewModel follows its progress, doneAction is
        /// attached to Done, and the tone page is shown. Without a handler nothing happens.
        /// </summary>
        private void StartDtmfCommunication(Action<CallProcessorBase, bool, string, string> doneAction)
        {
            if (handler != null)
            {
                DtmfVm = new DtmfComViewModel(this._window.Dispatcher, this);
                handler.ProgresChanged += DtmfVm.OnProgressChanged;
                SetDoneHandler(doneAction);
                handler.Start();
                SetState(MainWindowState.DtmfCom);
            }
        }

        private void StartDtmfCommunicationForEndCall(Action doneAction)
        {
            // Wraps the plain end-of-call action so it runs on the dispatcher whatever Done
            // reports. The string passed along is empty and not used.
            Action<CallProcessorBase, bool, string, string> action = 
                (CallProcessorBase cp, bool error, string errorMsg, string dtmfData) =>
                {
                    _window.Dispatcher.BeginInvoke(new Action<String>(dt => doneAction()), String.Empty);
                };
                 
            if (handler != null)
            {
                DtmfVm = new DtmfComViewModel(this._window.Dispatcher, this);
                handler.ProgresChanged += DtmfVm.OnProgressChanged;
                SetDoneHandler(action);
                handler.Start();
                SetState(MainWindowState.DtmfCom);
            }
        }

        /// <summary>
        /// Runs when pjsip reports a connected call, in either direction. Speaker volume and the
        /// call timer start at once. The mic is unmuted directly, after the tone '1', or after a
        /// processor finishes, depending on how the caller is handled.
        /// </summary>
        private void OnCallStarted(int lineId, int callId, String pclip)
        {
            // A processor from an earlier call is dropped so it does not receive this call's
            // digits.
            handler = null;
            _callId = callId;
            CallStatePr = CallState.Calling;

            SolveSpeaker();
            StartMeasureCallLength();

            AppLib.Utils.BringWindowIntoFront(_window);

            // The window is brought to the front when the call connects.
            if (_incoming)
            {
                // MissedCalls was increased when the call rang. Answering it takes that count
                // back.
                MissedCalls--;

                ShowNoAudioDeviceMessage(IsAudioDeviceNotAvailable());

                // A call from a known user needs no lift handling, so the mic is unmuted right
                // away in the else branch.
                if (callingUser == null)
                {

                    // CreateNewLift returns the new tel number and fills callingLift through its
                    // ref argument.
                    if (callingTelNum == null)
                    {
                        // An unknown incoming number gets a new tel number and lift entry, so the
                        // lift can be found next time.
                        callingTelNum = CreateNewLift(pclip, ref callingLift);
                    }

                    // The response type decides the answer. A normal call unmutes at once, ONE
                    // sends a tone first, and the CPC, KONE, P100 and CUSTOM types get a
                    // processor. A type without a case leaves handler null.
                    switch (callingTelNum.lift_alarm_call_resp_type)
                    {
                        case GenALARM_CALL_EVALUATE_TYPE.DB_NORMAL_CALL:
                            SolveMic(callId);
                            break;
                        // The caller is sent the tone '1' after dtmfConstants.StartSleepMs. Only
                        // after it has been sent is the mic unmuted and the lift handled; the
                        // extra 100 ms sleep happens on the dispatcher.
                        case GenALARM_CALL_EVALUATE_TYPE.DB_ONE:
                            // The timer fires once after 100 ms and disables itself, so the tone
                            // is requested only once.
                            var _delayedTimer = new DispatcherTimer();
                            _delayedTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                            SendDtmfDelayedDel del = (id) =>
                                                {
                                                    SolveMic(callId);
                                                    _window.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        Thread.Sleep(100);
                                                        HandleLiftAfterCallStart();
                                                    }));
                                                };
                            _delayedTimer.Tick += (a, b) =>
                            {
                                pjsipLibCS.Phone.SendDTMFDelayed(_callId, '1', dtmfConstants.StartSleepMs, del);
                                _delayedTimer.IsEnabled = false;
                            };
                            _delayedTimer.IsEnabled = true;
                            break;
                        case GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA:
                        case GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA_EXT:
                            handler = new CPCAntennaProcessor(this);
                            break;
                        case GenALARM_CALL_EVALUATE_TYPE.DB_CPC_KONE:
                            handler = new CPCKoneProcessor(this);
                            break;
                        case GenALARM_CALL_EVALUATE_TYPE.DB_P100:
                            handler = new P100Processor(this);
                            break;
                        case GenALARM_CALL_EVALUATE_TYPE.DB_CUSTOM:
                            handler = new CUSTOMProcessor(this, false, CUSTOMProcessor.CallState.BeginCall);
                            break;
                    }

                    if (handler != null)
                    {
                        // Processors that do not want to run at call start are dropped, and the
                        // mic is unmuted right away.
                        if (handler.StartOnCallBegin)
                        {
                            StartDtmfCommunication(OnHandlerDone);
                        }
                        else
                        {
                            handler = null;
                            SolveMic(callId);
                        }
                    }
                    else
                    {
                        // CUSTOM_1S_DELAY runs HandleLiftAfterCallStart from its tone callback, so
                        // it is skipped here.
                        if (callingTelNum.lift_alarm_call_resp_type != GenALARM_CALL_EVALUATE_TYPE.DB_ONE)
                        {
                            HandleLiftAfterCallStart();
                        }
                    }
                }
                else
                {
                    SolveMic(callId);
                }

                // The alarm call is marked answered whichever handling path was taken, and the
                // last-call row is updated to match.
                call.call_state = GenALARM_CALL_STATE.DB_ANSWERED;

                if (call_last != null)
                {
                    SetLastCallEntity(call, call_last);
                }
            }
            else
            {
                // The outgoing record is marked answered as soon as the call connects.
                _outgoingCall.call_state = GenALARM_CALL_STATE.DB_ANSWERED;
                // Calling back a missed alarm marks that alarm as answered and removes it from the
                // missed count.
                if (callBack != null && callBack.call_state == GenALARM_CALL_STATE.DB_MISSED)
                {
                    callBack.call_state = GenALARM_CALL_STATE.DB_DISPATCHED;
                    MissedCalls--;
                }

                // Only an outgoing call to a CUSTOM lift may run a processor at call start. Every
                // other outgoing call unmutes the mic at once.
                if (_outgoingCall.called_lift != null)
                {
                    if (_outgoingCall.called_lift.tel_num.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_CUSTOM)
                    {
                        handler = new CUSTOMProcessor(this, true, CUSTOMProcessor.CallState.BeginCall);
                    }
                    else
                    {
                        handler = null;
                    }

                    if (handler != null)
                    {
                        if (handler.StartOnCallBegin)
                        {
                            StartDtmfCommunication(OnHandlerDoneForOutgoing);
                        }
                        else
                        {
                            handler = null;
                            SolveMic(callId);
                        }
                    }
                    else
                    {
                        SolveMic(callId);
                    }
                }
                else
                {
                    SolveMic(callId);
                }

                // Only the outgoing branch saves the model here.
                SaveDb();
            }
        }

        /// <summary>
        /// Used when no processor handles an incoming call. It marks every lift that shares the
        /// number for rescue. For a single lift that downloads camera images, it switches to the
        /// image page.
        /// </summary>
        private void HandleLiftAfterCallStart()
        {
            IEnumerable<LIFT> lifts = null;
            LIFT lift = GetSingleLiftOnTelnum(ref lifts);

            // lifts is never null here, because GetSingleLiftOnTelnum always assigns it. When
            // several lifts share the number, all of them are marked for rescue.
            if (lifts.Count() > 1)
            {
                foreach (LIFT l in lifts)
                {
                    l.rescue_active = 1;
                }
            }
            
            // A single lift without image download is left alone. callingLift is changed here only
            // in the download case.
            if (lift != null && lift.download_cam_image == 1)
            {
                SetCallingLift(lift);
                ImgDownVm = new ImgDownloadViewModel(this, lift);
                SetState(MainWindowState.ImgDownload);
            }
        }

        private void onIncomingDtmf(int lineId, int callId, char digit)
        {
            // Digits go straight to the handler without waiting for a save.
            OnIncomingDtmf(lineId, callId, digit);
        }

        private void OnIncomingDtmf(int lineId, int callId, char digit)
        {
            // Digits that arrive with no running processor are dropped.
            if (handler != null)
            {
                handler.IncomingDtmf(digit.ToString());
            }
        }

        private void onCallEnded(int lineId, int callId, bool completedElsewhere)
        {
            // ensure DB save is not in progress
            new DbSynchronizedHandler().Run(_lnMain, () => OnCallEnded(lineId, callId, completedElsewhere));
        }

        /// <summary>
        /// Closes out a call in either direction. It tears down any processor and stores its serial
        /// number, keeps the video window geometry, links the caller and the duration, trims the
        /// last-calls list, and saves when one of the branches set saveDb.
        /// </summary>
        private void OnCallEnded(int lineId, int callId, bool completedElsewhere)
        {
            CloseBalloon();
            _window.Activate();
            TransferringCall = false;

            StopMeasureCallLength();

            bool saveDb = false;

            if (handler != null)
            {
                // handler and DtmfVm are created together in the StartDtmfCommunication methods,
                // so DtmfVm is set whenever a started processor is still here.
                handler.ProgresChanged -= DtmfVm.OnProgressChanged;
                SetDoneHandler(null);
                // The serial number is stored only when the processor finished without an error.
                // Its state is dropped whether or not it succeeded.
                if (call != null && handler.Finished && !handler.Error)
                {
                    if (handler.DtmfData != null)
                    {
                        // Example with an offset of 2: data "991234A7" has its 'A' at index 6 and
                        // gives "1234". For data "9A12" the 'A' at index 1 lies before the offset,
                        // so no serial is stored.
                        int snNumOffset = call.lift_tel_num.lift_alarm_call_resp_type == GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA_EXT ? cCPConstants.SerialNrOffsetExt : 0;
                        // The serial number is the tone data from snNumOffset up to the first "A",
                        // or to the end when there is no "A". For CPC_RADIAX calls the offset is
                        // SerialNrOffsetExt; for all other types it is 0. Data that ends or has its
                        // "A" before the offset holds no serial.
                        if (handler.DtmfData.Length >= snNumOffset && !(handler.DtmfData.Contains("A") && handler.DtmfData.IndexOf("A") < snNumOffset))
                            call.sn_number = (handler.DtmfData.Contains("A") ? handler.DtmfData.Substring(snNumOffset, (handler.DtmfData.IndexOf("A")) - snNumOffset) : handler.DtmfData.Substring(snNumOffset));

                    }
                    saveDb = true;
                }
                handler.Dispose();
                handler = null;
                DtmfVm.Dispose();
                DtmfVm = null;
                // Returns from the tone page to the call page.
                SetState(MainWindowState.Call);
            }

            int videoWindowX = 0, videoWindowY = 0;
            // The video window position and size are saved without the window frame, so
            // SolveIncomingVideoWindow can add the frame back for the next call.
            if (pjsipLibCS.Phone.GetVideoWindowPosition(callId, ref videoWindowX, ref videoWindowY))
            {
                VideoWindowX = videoWindowX - WBorder;
                VideoWindowY = videoWindowY - HBorder;
            }

            int videoWindowWidth = 0, videoWindowHeight = 0;
            if (pjsipLibCS.Phone.GetVideoWindowSize(callId, ref videoWindowWidth, ref videoWindowHeight))
            {
                // The size is stored as reported, with no frame adjustment. Only the position is
                // adjusted.
                VideoWindowHeight = videoWindowHeight;
                VideoWindowWidth = videoWindowWidth;
            }
            
            if (call != null && callingTelNum != null)
            {
                call.lift_tel_num = callingTelNum;
                // last_alarm_call uses the local clock, while the call's time_stamp uses the
                // server estimate.
                callingTelNum.last_alarm_call = DateTime.Now;
                saveDb = true;
            }


            if (call != null && callingLift != null)
            {
                call.lift = callingLift;
                saveDb = true;
            }

            // A call back ends with the call, whether or not it connected.
            callBack = null;
            if (call != null && call.call_state == GenALARM_CALL_STATE.DB_TRANSFERRED)
            {
                CallStatePr = CallState.Transferred;
            }
            else
            {
                CallStatePr = CallState.None;
            }

            // save Call Duration
            if (call != null)
            {
                // The duration is written to the incoming alarm call when there is one, and to the
                // outgoing call record otherwise.
                call.duration = Convert.ToInt32(CallLength.TotalSeconds);
            }
            else
            {
                if (_outgoingCall != null)
                {
                    _outgoingCall.duration = Convert.ToInt32(CallLength.TotalSeconds);
                }
            }

            // RemoveOldLastCalls still reads callingTelNum, callingUser and callingLift. Those
            // fields are cleared only when the next call rings.
            if (call_last != null)
            {
                SetLastCallEntity(call, call_last);

                RemoveOldLastCalls();
            }

            if (saveDb)
            {
                SaveDb();
            }

            // The per-call entities are cleared only after they were saved, so the next call
            // starts fresh.
            call = null;
            _outgoingCall = null;
            call_last = null;
            _callId = -1;
        }

        private void onCallWasNotAccepted(int lineId, int callId, bool completedElsewhere)
        {
            // ensure DB save is not in progress
            new DbSynchronizedHandler().Run(_lnMain, () => OnCallWasNotAccepted(lineId, callId, completedElsewhere));
        }

        private void OnCallWasNotAccepted(int lineId, int callId, bool completedElsewhere)
        {
            // A call picked up elsewhere is stored as answered with a note; otherwise only the old
            // last-call entries are trimmed.
            CallStatePr = CallState.NotAccepted;
            // A call back that was never answered leaves its missed alarm unchanged.
            callBack = null;
            CloseBalloon();
            _window.Activate();

            // The non-short-circuit & still checks call for null before the branch body uses it.
            if (call != null & completedElsewhere)
            {
                // Taken by someone else, the call no longer counts as missed here. Its note
                // explains where it went.
                CallStatePr = CallState.CompletedElsewhere;
                call.call_state = GenALARM_CALL_STATE.DB_ANSWERED;
                call.completed_elsewhere = 1;
                CallVm.Note = SharedStrings.Resources.CallCompletedElsewhereNote;
                call.note = SharedStrings.Resources.CallCompletedElsewhereNote;
                call.lift_tel_num = callingTelNum;
                MissedCalls--;
                // An unmatched number gets a tel number and a lift here too, as in OnCallStarted.
                if (callingUser == null && callingTelNum == null)
                {
                    callingTelNum = CreateNewLift(call.tel_num, ref callingLift);
                }

                if (callingTelNum != null)
                {
                    callingTelNum.last_alarm_call = DateTime.Now;
                }

                if (call_last != null)
                {
                    SetLastCallEntity(call, call_last);

                    RemoveOldLastCalls();
                }
                
            }
            else
            {
                RemoveOldLastCalls();
            }
            // The model is saved in both branches, including when only trimming happened.
            SaveDb();
        }

        /// <summary>
        /// Hands the downloaded image to the call view and returns to the call page.
        /// </summary>
        internal void ImgDownloadDone(FileInfo cameraImgFile)
        {
            CallVm.CameraImgFile = cameraImgFile;
            SetState(MainWindowState.Call);
        }

        private void onLineRegistered(int lineId, string regState, int regCode, pclibCS.External.ELnBool result)
        {
            OnLineRegistered(lineId, regState, regCode, result);
        }

        private void OnLineRegistered(int lineId, string regState, int regCode, pclibCS.External.ELnBool result)
        {
            // pjsip calls this on each registration attempt. _registered follows the latest
            // result; _registrationState decides what happens next.
            _registered = (result == pclibCS.External.ELnBool.LN_TRUE);
            // After logout, only _registered follows the result. No timer is started and nothing
            // is shown.
            if (LoggedUser != null)
            {
                if (result == pclibCS.External.ELnBool.LN_FALSE)
                {
                    _registrationState = RegisterState.Unregistered;
                    // For a server line, a failed registration shows an error and disconnects once
                    // a 100 ms timer fires. For a local line, the client stays up in direct-call
                    // mode with line 0.
                    if (LoggedUser.sip_use_local == 0)
                    {
                        // _timer is shared with StartPhone. Whichever handler was attached when
                        // the timer was created is the one that runs, and each tick sets _timer
                        // back to null.
                        if (_timer == null)
                        {
                            _timer = new DispatcherTimer();
                            _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                            _timer.Tick += new EventHandler(timer_Tick);
                        }
                        _timer.Start();
                        _regCode = regCode;
                        _regState = regState;
                        logger.Error("Line was not registered, regCode :  {0}\n regState : \n {1}", regCode, regState);
                    }
                    else
                    {
                        DirectCallsOnly = true;
                        _lineId = 0;
                    }
                }
                else if (_registrationState == RegisterState.Unregistered)
                {
                    // A success while Unregistered, after an earlier failure, registers the line
                    // once more after 100 ms. The state is marked Registered first, so the next
                    // success takes the final branch and enables the devices.
                    DispatcherTimer tmr = new DispatcherTimer();
                    tmr.Tick += (x, y) =>
                    {
                        tmr.Stop();
                        _registrationState = RegisterState.Registered;
                        RegisterLine(LoggedUser, LoggedUser.sip_use_local == 1);
                    };
                    tmr.Interval = new TimeSpan(0, 0, 0, 0, 100);
                    tmr.Start();
                }
                else
                {
                    // Reached for the first success after login (FirstTrying) and for a success
                    // after a repeated registration.
                    _registrationState = RegisterState.Registered;
                    DirectCallsOnly = false;
                    if (LoggedUser.sip_use_local == 0)
                    {
                        // Audio devices are enabled from a timer (timer_Tick1). For local lines
                        // this happens in LnMain_StartPhone instead.
                        StartPhone();
                    }
                }
            }
        }

        /// <summary>
        /// Enables the audio devices 100 ms later through timer_Tick1.
        /// </summary>
        private void StartPhone()
        {
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
                _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                _timer.Tick += new EventHandler(timer_Tick1);
            }
            _timer.Start();
        }

        /// <summary>
        /// Applies the result of the start-of-call processor on the UI thread. It resolves the lift
        /// from the tone data, links it to the alarm call and unmutes the mic. It then fills the
        /// lift view with shaft and position and returns to the call page or goes to the image
        /// page.
        /// </summary>
        private void OnHandlerDone(CallProcessorBase proc, bool error, string errorMsg, String data)
        {
            // must be invoked on UI thread (showing of modal dialog)
            _window.Dispatcher.BeginInvoke(new Action<string>(dt =>
            {
                // The call may end before the dispatcher runs this. With no alarm call left there
                // is nothing to update, and the mic and page stay as they are.
                if (call == null)
                {
                    return;
                }

                // The lift on the same tel number whose id matches the tone data is preferred.
                // When none matches, the single lift on that number is used, if there is exactly
                // one.
                callingLift = EntityMgr
                    .GetRepository<LIFT>()
                    .Items
                    .FirstOrDefault(x => x.tel_num == call.lift_tel_num && proc.CompareLiftIdWithDtmfData(x.lift_id, call.lift_tel_num.lift_alarm_call_resp_type));
                
                if (callingLift == null)
                {
                    IEnumerable<LIFT> liftOnTelNums = null;
                    callingLift = GetSingleLiftOnTelnum(ref liftOnTelNums);
                }

                call.lift = callingLift;
                
                SolveMic(_callId);
                if (callingLift != null)
                {
                    // A lift-detail view replaces an empty view or a list of several lifts, so the
                    // casts that follow always get a LiftDetailViewModel.
                    if (CallVm.DataVm == null || CallVm.DataVm is CallingLiftsViewModel)
                    {
                        CallVm.DataVm = new LiftDetailViewModel(callingTelNum, callingLift, EntityMgr, this);
                    }
                    ((LiftDetailViewModel)CallVm.DataVm).DtmfData = dt;
                    ((LiftDetailViewModel)CallVm.DataVm).LiftInstance = callingLift;
                    CallVm.CallerData = callingLift;
                    // Shaft number and audio unit position come from the lift view after it
                    // received the tone data.
                    call.shaft_number = ((LiftDetailViewModel)CallVm.DataVm).ShaftNumber;
                    if (((LiftDetailViewModel)CallVm.DataVm).Position.HasValue)
                    {
                        call.audio_unit_position = ((LiftDetailViewModel)CallVm.DataVm).Position.Value;
                    }
                    // A shaft number of -1 means none is known. AddNewCallEntity sets -1 as the
                    // default.
                    if (call.shaft_number > -1)
                    {
                        call.shaft = GetShaft(call.lift, call.shaft_number);
                    }
                    callingLift.rescue_active = 1;

                    // When the lift sends camera images, the download page is shown, and it
                    // returns to the call page through ImgDownloadDone.
                    if (callingLift.download_cam_image == 1)
                    {
                        ImgDownVm = new ImgDownloadViewModel(this, callingLift);
                        SetState(MainWindowState.ImgDownload);
                        return;
                    }
                }
                SetState(MainWindowState.Call);
            }), data);
        }

        /// <summary>
        /// For outgoing calls the tone data is not used. The mic is unmuted and the call page is
        /// shown, unless the call has already ended.
        /// </summary>
        private void OnHandlerDoneForOutgoing(CallProcessorBase proc, bool error, string errorMsg, String data)
        {
            // must be invoked on UI thread (showing of modal dialog)
            _window.Dispatcher.BeginInvoke(new Action<string>(dt =>
            {
                if (_outgoingCall == null)
                {
                    return;
                }

                SolveMic(_callId);
                SetState(MainWindowState.Call);
            }), data);
        }

        private void timer_Tick1(object sender, EventArgs e)
        {
            _timer.Stop();
            // The timer is dropped after one tick, so the next StartPhone or failed registration
            // builds a new one with its own handler.
            _timer = null;
            if (pjsipLibCS.Phone.IsActive)
            {
                // Device setters only reach pjsip once this flag is set. Before that they only
                // store the chosen names.
                _setAudioDeviceEnabled = true;
                // Assigning the stored names through the setters now applies them to pjsip, with
                // the Wave mapper fallback for missing or failing devices.
                SelectedRecordDev = _repository.AudioRepository.AudioSettings.RecordName;
                SelectedPlaybackDev = _repository.AudioRepository.AudioSettings.PlaybackName;
                SelectedRingingDev = _repository.AudioRepository.AudioSettings.PlaybackRingingName;
                _audioDevices.Enable = true;
            }
        }

        /// <summary>
        /// Runs 100 ms after a failed server registration. It disconnects first, then shows the
        /// registration code and the cleaned state text.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer = null;
            logger.Error(SharedStrings.Resources.SIPLineRegFail);
            CheckIfDisconnect();
            String regCodeStr = _regCode.ToString();
            String regStateStr = AvoidInvalidChars(_regState);
            // 503 gets a localised explanation instead of the raw registration state text.
            if (_regCode == 503)
            {
                regCodeStr = String.Format("{0} ({1})", _regCode, SharedStrings.Resources.SipRegCode_503);
                regStateStr = String.Format("{0}", SharedStrings.Resources.SipRegCode_503_Sugg);
            }
            ShowErrWindow(SharedStrings.Resources.SIPLineRegFail, String.Format(SharedStrings.Resources.SIPLineRegFailSugg, regCodeStr, regStateStr));
        }

        private string AvoidInvalidChars(string input)
        {
            if (input == null)
                return input;

            // Example: "Not\tFound é" becomes "NotFound ", because the tab and the accented letter
            // are dropped.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < input.Length; i++)
            {
                // Only printable ASCII (space to '~') is kept, so the pjsip status text cannot put
                // control or non-ASCII characters into the dialog.
                if (input[i] >= ' ' && input[i] <= '~')
                {
                    sb.Append(input[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Incoming SIP messages are accepted and ignored.
        /// </summary>
        public void onIncomingMessage(int callId, string from, string to, string text)
        {
        }

        /// <summary>
        /// Brings pjsip's video window to the top when it appears.
        /// </summary>
        public void OnIncomingVideoWindowShown(int callId, IntPtr windowHandle)
        {
            pjsipLibCS.External.EntryPoints.BringWindowToTop(windowHandle);
        }

        /// <summary>
        /// Disposes of the child view models and the device watcher, unregisters the line and stops
        /// the phone, then disconnects from the server if still connected.
        /// </summary>
        protected override void OnDispose()
        {
            if (CallVm != null)
            {
                CallVm.Dispose();
            }
            if (DtmfVm != null)
            {
                DtmfVm.Dispose();
            }
            if (ConnectVm != null)
            {
                ConnectVm.Dispose();
            }
            if (ContactsVm != null)
            {
                ContactsVm.Dispose();
            }
            if (ImgDownVm != null)
            {
                ImgDownVm.Dispose();
            }

            if (_audioDevices != null)
            {
                _audioDevices.Dispose();
            }

            if (_registered)
            {
                pjsipLibCS.Phone.UnregisterLine(_lineId);
                _registered = false;
            }
            if (pjsipLibCS.Phone.IsActive)
            {
                pjsipLibCS.Phone.Stop();
            }

            if (_lnMain.IsConnected)
            {
                _lnMain.Disconnect();
            }
        }   

        /// <summary>
        /// The new row is saved in the repository. SaveDb later writes it to the server.
        /// </summary>
        private LIFT_TEL_NUM CreateNewTelNum(String pclip)
        {
            var repo = EntityMgr.GetRepository<LIFT_TEL_NUM>();
            var entity = repo.New();
            entity.tel_num = pclip;

            repo.Save(entity);

            return entity;
        }

        /// <summary>
        /// Creates a lift for an unmatched number, with a fixed initial password, local
        /// authorization and rescue active, and gives the logged user access to it. It returns the
        /// new tel number and hands back the lift through newlift.
        /// </summary>
        private LIFT_TEL_NUM CreateNewLift(String pclip, ref LIFT newlift)
        {
            var telNumEntity = CreateNewTelNum(pclip);
            var repo = EntityMgr.GetRepository<LIFT>();
            var entity = repo.New();
            // The new lift is named after the last 15 characters of the calling number.
            entity.name = GetStringFromRight(pclip, 15);
            entity.tel_num = telNumEntity;
            entity.password = "2n";
            entity.lift_auth_type = GenLIFT_AUTHORIZATION_TYPE.DB_LOCAL;
            entity.rescue_active = 1;
            repo.Save(entity);

            entity.users.Add(LoggedUser);
            newlift = entity;
            return telNumEntity;
        }

        private bool CompareTwoClips(String dbClip, String incomingClip, int countFromEnd)
        {
            String globOp = dbClip.Length > countFromEnd ? dbClip.Substring(dbClip.Length - countFromEnd, countFromEnd) : dbClip;
            // Only the last countFromEnd digits of each number are compared, so prefixes such as
            // country codes do not stop a match. With countFromEnd 9, "00420123456789" and
            // "123456789" both reduce to "123456789" and match.
            String callOp = incomingClip.Length > countFromEnd ? incomingClip.Substring(incomingClip.Length - countFromEnd, countFromEnd) : incomingClip;

            return globOp.Equals(callOp);
        }

        /// <summary>
        /// Returns the string unchanged up to max_len. A 20-character number with max_len 15 keeps
        /// characters 5 to 19.
        /// </summary>
        private String GetStringFromRight(String inputString, int max_len)
        {
            if (inputString.Length <= max_len)
            {
                return inputString;
            }
            return inputString.Substring(inputString.Length - max_len, max_len);
        }

        private LIFT GetSingleLiftOnTelnum(ref IEnumerable<LIFT> liftsOnTelnum)
        {
            // Always sets liftsOnTelnum, even when it returns null. Returns a lift only when
            // exactly one uses the tel number.
            liftsOnTelnum = EntityMgr.GetRepository<LIFT>().Items.Where(x => x.tel_num == callingTelNum);
            if (liftsOnTelnum.Count() == 1)
            {
                return liftsOnTelnum.First();
            }
            return null;
        }

        /// <summary>
        /// Marks the lift as under rescue. When the call view shows lift details, it points that
        /// view at this lift.
        /// </summary>
        private void SetCallingLift(LIFT lift)
        {
            callingLift = lift;
            callingLift.rescue_active = 1;
            if(CallVm.DataVm is LiftDetailViewModel)
            {
                ((LiftDetailViewModel)CallVm.DataVm).LiftInstance = callingLift;
                CallVm.CallerData = lift;
            }
        }

        private SHAFT GetShaft(LIFT lift, int shaftNumber)
        {
            // Returns null when the lift has no shaft with that number.
            return EntityMgr.GetRepository<SHAFT>().Items.Where(x => x.number == shaftNumber && x.lift == lift).FirstOrDefault();
        }

        public string GetMapApiKey(bool reinit = true)
        {
            // When no "default" map is found, the lookup is tried once more before it returns "".
            var map = EntityMgr.GetRepository<MAP>().Items.FirstOrDefault(r => r.name == "default");
            if (map == null && reinit)
            {
                return GetMapApiKey(false);
            }
            else if (map == null)
            {
                return "";
            }

            return map.key;
        }

        public MAP GetMapConfig(bool reinit = true)
        {
            // Tries once more, then returns null when there is still no "default" map.
            var map = EntityMgr.GetRepository<MAP>().Items.FirstOrDefault(r => r.name == "default");
            if (map == null && reinit)
            {
                return GetMapConfig(false);
            }
            return map;
        }

        #region Last Calls 
        /// <summary>
        /// Creates and saves the ALARM_CALL for a ringing call from the caller fields that
        /// OnIncomingCall has just filled. time_stamp uses the server clock estimate.
        /// </summary>
        private void AddNewCallEntity(String pclip)
        {
            IEntityRepository<ALARM_CALL> repo = EntityMgr.GetRepository<ALARM_CALL>();

            call = repo.New();
            call.tel_num = pclip;
            call.lift_tel_num = callingTelNum;
            call.time_stamp = getRemoteTime();
            call.user = LoggedUser;
            call.lift = callingLift;
            call.calling_user = callingUser;
            // A call that is neither from a known lift nor from a known user starts as STATE_IN.
            // OnIncomingCall may later change it to STATE_CGNAB.
            if (callingLift == null || callingUser == null)
            {
                call.call_state = GenALARM_CALL_STATE.DB_UNKNOWN;
            }
            call.shaft_number = -1;

            repo.Save(call);
        }

        /// <summary>
        /// Creates the last-calls copy of the alarm call and saves it in its repository.
        /// </summary>
        private ALARM_CALL_LAST AddNewLastCallEntity(ALARM_CALL alarm_call)
        {
            IEntityRepository<ALARM_CALL_LAST> repo = EntityMgr.GetRepository<ALARM_CALL_LAST>();
            var result = repo.New();

            SetLastCallEntity(alarm_call, result);

            repo.Save(result);
            return result;
        }

        /// <summary>
        /// Copies every field that the last-calls list shows. It is called again whenever the alarm
        /// call changes, so both rows stay equal.
        /// </summary>
        private static void SetLastCallEntity(ALARM_CALL alarm_call, ALARM_CALL_LAST call_last)
        {
            call_last.tel_num = alarm_call.tel_num;
            call_last.lift_tel_num = alarm_call.lift_tel_num;
            call_last.time_stamp = alarm_call.time_stamp;
            call_last.user = alarm_call.user;
            call_last.lift = alarm_call.lift;
            call_last.calling_user = alarm_call.calling_user;
            call_last.shaft_number = alarm_call.shaft_number;
            call_last.audio_unit_position = alarm_call.audio_unit_position;
            call_last.shaft = alarm_call.shaft;
            call_last.call_state = alarm_call.call_state;
            call_last.note = alarm_call.note;
            call_last.sn_number = alarm_call.sn_number;
            call_last.duration = alarm_call.duration;
            call_last.internal_call = alarm_call.internal_call;
            call_last.completed_elsewhere = alarm_call.completed_elsewhere;
        }

        /// <summary>
        /// Trims the last-calls table for the current caller. An unmatched number keeps no row. A
        /// user loses its oldest row when it has more than 3. A known lift keeps 3 rows and drops
        /// rows without a lift. A shared number keeps 3 rows per lift.
        /// </summary>
        private void RemoveOldLastCalls()
        {
            // While disconnected, the repository is not touched.
            if (LnMain.State == LnMain.MainState.DISCONNECTED) return;

            var repo = EntityMgr.GetRepository<ALARM_CALL_LAST>();

            if (repo == null) return;
            if (call_last == null) return;

            // Calls from unknown numbers are not kept in the last-calls list.
            if (callingTelNum == null)
            {
                repo.Delete(call_last);
            }
            else if (callingUser != null)
            {
                // Example: a user with 5 rows on this number loses only the oldest one, leaving 4.
                var allEvents = repo.Items.Where(x => x.calling_user == callingUser && x.lift_tel_num == callingTelNum).OrderBy(x => x.time_stamp);
                int count = allEvents.Count();
                // For a user, one entry at most (the oldest) is deleted per call, so the list
                // grows back to 3 only as new calls arrive.
                if (count > 3)
                {
                    var del = allEvents.FirstOrDefault();
                    repo.Delete(del);
                }
            }
            else if (callingLift != null)
            {
                var allCalls = repo.Items;

                var allEvents = allCalls.Where(x => x.lift == callingLift && x.lift_tel_num == callingTelNum).OrderBy(x => x.time_stamp);

                // Keeps 3 entries per lift: with 5 entries, count is 2, and ElementAt(1) then
                // ElementAt(0) are deleted, newest of the old ones first, so that index i stays
                // valid.
                int count = allEvents.Count() - 3 /*max messages count*/;
                if (count > 0)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        repo.Delete(allEvents.ElementAt(i));
                    }
                }

                // Entries on this number that have no lift are all removed once the lift is known.
                var removeOld = allCalls.Where(x => x.lift == null && x.lift_tel_num == callingTelNum).OrderBy(x => x.time_stamp);

                // These rows have no lift, so the per-lift count above did not include them.
                foreach (var del in removeOld)
                {
                    repo.Delete(del);
                }
            }
            else
            {
                var allEvents = repo.Items.Where(x => x.lift_tel_num == callingTelNum).OrderBy(x => x.time_stamp);
                int liftCount = EntityMgr.GetRepository<LIFT>().Items.Where(x => x.tel_num == callingTelNum).Count();
                // When no single lift is known, each lift on the number allows 3 entries. For
                // example, 2 lifts and 8 entries give count = 8 - 6 = 2 deletions.
                int count = allEvents.Count() - liftCount * 3 /*max messages count for one lift*/;

                if (count > 0)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        repo.Delete(allEvents.ElementAt(i));
                    }
                }

            }
        }

        #endregion Last Calls

        #region  Phone

        /// <summary>
        /// Maps the stored transport to pjsip's. Any other value gives UDP.
        /// </summary>
        private pjsipLibCS.External.TransportType GetTransportType(GenCP_TRANSPORT_TYPE type)
        {
            switch (type)
            {
                case GenCP_TRANSPORT_TYPE.DB_UDP:
                    return pjsipLibCS.External.TransportType.UDP;
                case GenCP_TRANSPORT_TYPE.DB_TCP:
                    return pjsipLibCS.External.TransportType.TCP;
                case GenCP_TRANSPORT_TYPE.DB_TLS:
                    return pjsipLibCS.External.TransportType.TLS;
            }
            return pjsipLibCS.External.TransportType.UDP;
        }

        /// <summary>
        /// Maps the stored RTP mode to pjsip's. Any other value gives Fixed.
        /// </summary>
        private pjsipLibCS.External.RtpType GetRtpType(GenCP_RTP_TYPE type)
        {
            switch (type)
            {
                case GenCP_RTP_TYPE.DB_FIRST_AVIALABLE:
                    return pjsipLibCS.External.RtpType.FirstAvialable;
                case GenCP_RTP_TYPE.DB_AUTO:
                    return pjsipLibCS.External.RtpType.Auto;
                case GenCP_RTP_TYPE.DB_FIXED:
                    return pjsipLibCS.External.RtpType.Fixed;
            }
            return pjsipLibCS.External.RtpType.Fixed;
        }

        /// <summary>
        /// Writes the certificate text with Encoding.Default, overwriting any earlier file, and
        /// returns the full path handed to pjsip.
        /// </summary>
        private string GetCertificateFileName(string cert)
        {   
            string filename = Path.Combine(_userConfigPath, _certFileName);

            File.WriteAllText(filename, cert, Encoding.Default);
            
            return filename;
        }

        // Using NAudio Lib
        private String[] GetAudioDeviceFullNames()
        {
            // Lists the friendly names of active render and capture endpoints through NAudio's
            // CoreAudio enumerator.
            var enumerator = new MMDeviceEnumerator();
            MMDeviceCollection endPoints = enumerator.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active);
            String[] names = new String[endPoints.Count];
            int cnt = 0;
            foreach (var endpoint in endPoints)
            {
                names[cnt++] = endpoint.FriendlyName;
            }

            return names;
        }

        // Get FullName of Audio Device from CoreAudio; inactive devices give null
        private string GetFullDeviceName(string shortName, List<CoreAudioDevice> coreAudioDevices)
        {
            bool active = false;

            // "Wave mapper" stands for the Windows default device and is always treated as active.
            if (shortName == _defaultInputAudioDeviceName || shortName == _defaultOutputAudioDeviceName)
            {
                // Windows default device
                return shortName;
            }

            // Audio Switcher:
            CoreAudioDevice dev;
            try
            {
                // Devices are matched by prefix, because pjsip gives shortened names. When nothing
                // matches, dev is null and the NullReferenceException is caught.
                dev = coreAudioDevices.Find(x =>
                {
                    return x.FullName.StartsWith(shortName);
                });
                active = dev.State == AudioSwitcher.AudioApi.DeviceState.Active;
            }
            catch (NullReferenceException)
            {
                dev = null;
            }
            var result = dev != null ? dev.FullName : shortName;

            // Returns null for a device that is not active. FillAudioDevices skips entries whose
            // name is null or empty.
            return active ? result : null;
        }

        // Updates devices in pj
        private void RefreshPjDevices()
        {
            uint newDevice = 0;
            if(!pjsipLibCS.Phone.RefreshAudioDevices(ref newDevice))
            {
                logger.Error($"Refresh ERROR; new device count: {newDevice}");
            }
            else
            {
                logger.Debug($"new device count: {newDevice}");
            }

            FillAudioDevices();
        }

        /// <summary>
        /// Rebuilds both lists from pjsip's devices under their full CoreAudio names, then raises
        /// the lists and all three selected indexes so bound controls reselect by name. It needs
        /// _audioDevices, which exists only after the Authenticated state.
        /// </summary>
        public void FillAudioDevices()
        {
            PlaybackDevices.Clear();
            RecordDevices.Clear();

            var coreAudioDevices = _audioDevices.GetDevices();

            AudioDevice[] audioDevices = null;
            if (pjsipLibCS.Phone.GetAudioLines(ref audioDevices) && audioDevices != null)
            {
                for (int i = 0; i < audioDevices.Count(); i++)
                {
                    var audioDevice = audioDevices[i];
                    // The pjsip name is replaced by the full CoreAudio name. List entries are then
                    // compared by this full name.
                    audioDevice.Name = GetFullDeviceName(audioDevice.Name, coreAudioDevices);

                    // do not add disabled/inactive devices
                    if (String.IsNullOrEmpty(audioDevice.Name))
                    {
                        continue;
                    }

                    if (audioDevice.IsRecord)
                    {
                        RecordDevices.Add(audioDevice);
                        logger.Info($"input device added; id:{audioDevice.Idx}, name:\"{audioDevice.Name}\"");
                    }

                    if (audioDevice.IsPlayback)
                    {
                        PlaybackDevices.Add(audioDevice);
                        logger.Info($"output device added; id:{audioDevice.Idx}, name:\"{audioDevice.Name}\"");
                    }

                    if (!audioDevice.IsPlayback && !audioDevice.IsRecord)
                    {
                        logger.Error($"unknown device ignored; id:{audioDevice.Idx}, name:\"{audioDevice.Name}\"");
                    }
                }
            }

            OnPropertyChanged("PlaybackDevices");
            OnPropertyChanged("RecordDevices");
            OnPropertyChanged("SelectedPlaybackDevIndex");
            OnPropertyChanged("SelectedRecordDevIndex");
            OnPropertyChanged("SelectedRingingDevIndex");
        }

        private bool IsAudioDeviceNotAvailable()
        {
            // True when no device is available for playing and recording.
            return !AudioDeviceInfo.IsAvailablePlayRecAudioDevice();
        }

        /// <summary>
        /// The flag is passed from IsAudioDeviceNotAvailable, so the error is shown only when no
        /// device was found.
        /// </summary>
        private void ShowNoAudioDeviceMessage(bool showErrorMessage = true)
        {
            if (showErrorMessage)
            {
                ShowErrWindow(SharedStrings.Resources.ErrorCallsAudioError, SharedStrings.Resources.SIPStartFailSuggNoAudioDevice);
            }
        }

        /// <summary>
        /// Closes the tray balloon when balloons are on or one was shown. The proxy ignores a
        /// missing tray icon.
        /// </summary>
        private void CloseBalloon()
        {
            if (ShowBalloon || _balloon != null)
            {
                this.trayIcon.CloseBalloon();
            }

            _balloon = null;
        }

        private void SolveIncomingVideoWindow()
        {
            // The frame is added back to the stored position, so pjsip gets the window coordinates
            // it reported before.
            pjsipLibCS.Phone.SetVideoWindowPosition(VideoWindowX + WBorder, VideoWindowY + HBorder);
            pjsipLibCS.Phone.SetVideoWindowSize(VideoWindowWidth, VideoWindowHeight);
        }

        private bool SetPhoneAudioDevices(AudioDeviceType audioDevType = AudioDeviceType.All)
        {
            var result = true;
            // Both parts are applied for All. The result is false if either one fails.
            if (audioDevType == AudioDeviceType.All || audioDevType == AudioDeviceType.Ringing)
            {
                result &= SetPhoneRingingDevice();
            }

            if (audioDevType == AudioDeviceType.All || audioDevType == AudioDeviceType.Voice || audioDevType == AudioDeviceType.Recording)
            {
                result &= SetPhoneVoiceDevices();
            }
            return result;
        }

        private bool SetPhoneRingingDevice()
        {
            var ringing = GetSelectedAudioDevice(AudioDeviceType.Ringing);

            // When no ringing device is selected, index 0 is passed.
            int ringingDevIdx = ringing == null ? 0 : ringing.Idx;

            var result = pjsipLibCS.Phone.SetRingingDevice(ringingDevIdx);
            if (!result)
            {   
                logger.Error($"Failed to set up ringing audio device (idx:{ringingDevIdx} name:\"{ringing?.Name}\")");
            }
            else
            {
                logger.Debug($"Successful ringing audio setup (idx:{ringingDevIdx}) name:\"{ringing?.Name}\")");
            }
            return result;
        }

        /// <summary>
        /// Starts or stops a test ring on the ringing device. The ringing setter stops the test
        /// before it changes the device.
        /// </summary>
        public void RingingDevTest(bool start)
        {
            pjsipLibCS.Phone.RingingDevTest(start);
        }
        private bool SetPhoneVoiceDevices()
        {
            var result = true;
            var rec = GetSelectedAudioDevice(AudioDeviceType.Recording);
            // A device that is missing from the lists maps to index 0.
            int recIdx = rec == null ? 0 : rec.Idx;
            var play = GetSelectedAudioDevice(AudioDeviceType.Voice);
            int playIdx = play == null ? 0 : play.Idx;

            var details = $" (rec:{recIdx}, play:{playIdx}) R:\"{rec?.Name}\" P:\"{play?.Name}\"";

            int currentRecIdx = -1; int currentPlayIdx = -1;
            // If this read fails, both current indexes stay -1, which never equals an index of 0
            // or more, so the set below is attempted.
            if (!pjsipLibCS.Phone.GetAudioDevices(ref currentRecIdx, ref currentPlayIdx))
            {
                logger.Warn($"Failed to get phone audio devices (rec:{currentRecIdx}, play:{currentPlayIdx})");
            }
            else
            {
                logger.Debug($"Successful phone audio get (rec:{currentRecIdx}, play:{currentPlayIdx})");
            }

            // pjsip is asked to switch devices only when the record or playback index actually
            // differs from the current one.
            if (recIdx != currentRecIdx || playIdx != currentPlayIdx)
            {
                result = pjsipLibCS.Phone.SetAudioDevices(recIdx, playIdx);
                if (!result)
                {
                    logger.Error($"Failed to set up phone audio devices {details}");
                }
                else
                {
                    logger.Debug($"Successful phone audio setup {details}");
                }
            }
            else
            {
                logger.Debug($"Current phone audio setup is not changed {details}");
            }

            return result;
        }

        #region Auto PickUp

        private void StartAutoPickUp()
        {
            // Auto pick-up runs only for incoming calls and only when the timer was prepared at
            // start-up.
            if (_autoPickUp < 0 || _pickUpTimer == null || !_incoming)
            {
                return;
            }
            _pickUpTimer.Start();
            logger.Info($"AutoPickup after {_autoPickUp} sec(s)");
        }

        /// <summary>
        /// cancelled only chooses the log line. The timer stops in both cases, and stopping a timer
        /// that is not running does nothing.
        /// </summary>
        private void StopAutoPickup(bool cancelled)
        {
            if (_pickUpTimer == null || !_pickUpTimer.IsEnabled)
            {
                return;
            }
            _pickUpTimer.Stop();
            if (cancelled)
            {
                logger.Info("AutoPickup is cancelled");
            }
        }
        #endregion Auto PickUp

        /// <summary>
        /// FirstTrying after login, Unregistered after a failure, Registered after a handled
        /// success.
        /// </summary>
        enum RegisterState
        {
            Unregistered = 0,
            FirstTrying = 1,
            Registered = 2
        }
        #endregion

        #region Sound

        /// <summary>
        /// Unmutes the call's mic and sends the stored mic volume again.
        /// </summary>
        private void SolveMic(int callId)
        {
            EnableMic(callId);
            pjsipLibCS.Phone.SetMicVolume(MicVolume);
        }

        private void SolveSpeaker()
        {
            pjsipLibCS.Phone.SetSpeakerVolume(SpeakerVolume);
        }

        private void EnableMic(int callId)
        {
            pjsipLibCS.Phone.UnmuteMic(callId);
        }

        #region Call length
        private void ClearCallLength()
        {
            CallLength = new TimeSpan();
        }

        /// <summary>
        /// _callStart uses the local clock. Only the difference is shown, so clock jumps show up in
        /// the length.
        /// </summary>
        private void StartMeasureCallLength()
        {
            CallLength = new TimeSpan();
            _callStart = DateTime.Now;
            _callLengthTimer.Start();
        }

        private void StopMeasureCallLength()
        {
            _callLengthTimer.Stop();
        }

        private void _callLengthTimer_Tick(object sender, EventArgs e)
        {
            CallLength = DateTime.Now - _callStart;
        }
        #endregion Call length
        
        #endregion Sound

        #region Events
        /// <summary>
        /// A user disconnect only refreshes IsConnected. The disconnect commands have already run
        /// the cleanup before they close the session.
        /// </summary>
        private void _lnMain_DisconnectedByUser()
        {
            OnPropertyChanged("IsConnected");
            
        }

        /// <summary>
        /// Returns the client to the connect page and releases everything tied to the session: the
        /// call, the child view models, the entity data, the SIP line and phone, the device lists
        /// and the map control.
        /// </summary>
        private void LnMain_DisconnectedByHost()
        {
            Action action = () =>
                {
                    if (_registered && _callId > -1)
                    {
                        StopAutoPickup(true);
                        logger.Info("Hangup current call");
                        pjsipLibCS.Phone.HangupCall(_callId);
                    }

                    logger.Info("Disconnected by the host");
                    OnPropertyChanged("IsConnected");

                    SetState(MainWindowState.Connect);
                    CloseBalloon();
                    if (ContactsVm != null)
                    {
                        ContactsVm.Dispose();
                        ContactsVm = null;
                    }
                    if (CallVm != null)
                    {
                        CallVm.Dispose();
                        CallVm = null;
                    }

                    // Cleared because the entity data behind it is reset next.
                    callingTelNum = null;


                    if (EntityMgr != null)
                    {
                        EntityMgr.Reset();
                    }
                    if (_registered)
                    {
                        pjsipLibCS.Phone.UnregisterLine(_lineId);
                        _registered = false;
                    }
                    if (pjsipLibCS.Phone.IsActive)
                    {
                        pjsipLibCS.Phone.Stop();
                    }

                    if (_audioDevices != null)
                    {
                        _audioDevices.Enable = false;
                    }

                    PlaybackDevices.Clear();
                    RecordDevices.Clear();

                    StaticMapControl.Release();

                    // for next connection
                    loggedUser = null;
                };
            
            // The call is hung up before the cleanup. The action checks _registered again and may
            // hang up a second time.
            if (_registered && _callId > -1)
            {
                pjsipLibCS.Phone.HangupCall(_callId);
            }

            action();
        }

        /// <summary>
        /// Starts pjsip for the logged user, fills the devices, checks the dispatcher role and
        /// registers the line. Each failure shows an error, disconnects and returns false. init is
        /// true only for the start at login.
        /// </summary>
        private bool LnMain_StartPhone(bool init)
        {
            // This local holds the first LINES_CFG row for the certificate. It is separate from
            // the linesCfg field that ClipLength reads.
            var linesCfg = EntityMgr.GetRepository<LINES_CFG>().Items.FirstOrDefault();

            // The certificate text from the first LINES_CFG row is written to cert.pem in the user
            // config folder. Its path is passed to pjsip; it is null when there is no row.
            string certificateFile = linesCfg == null ? null : GetCertificateFileName(linesCfg.certificate);                
            int optCode;
            // The SIP port from the connect data wins when it is non-zero. When it is 0, the port
            // stored for the logged user is used.
            if (!pjsipLibCS.Phone.Start(
                    _window.Dispatcher,
                    _connectData.SipPort == 0 ? loggedUser.sip_port : _connectData.SipPort,
                    0,
                    1,
                    _userAgent,
                    certificateFile,
                    GetTransportType(loggedUser.sip_transport_type),
                    GetRtpType(loggedUser.sip_rtp_type),
                    _callbacks,
                    (LoggedUser.sip_use_local > 0),
                    out optCode
                    ))
            {
                // Code 420006 gets the "no audio device" suggestion. Any other code is shown as a
                // number in the general start failure text.
                string optCodeStr = (optCode == 420006) ? SharedStrings.Resources.SIPStartFailSuggNoAudioDevice : string.Format(SharedStrings.Resources.SIPStartFailSugg, optCode);
                ShowErrWindow(SharedStrings.Resources.SIPStartFail, optCodeStr);
                CheckIfDisconnect();
                return false;
            }
            else
            {
                // Devices are listed and the stored names assigned while the device flag is still
                // off, so only names and fallbacks are stored. pjsip receives them later in
                // timer_Tick1.
                FillAudioDevices();
                ShowNoAudioDeviceMessage(IsAudioDeviceNotAvailable());
                SelectedRecordDev = _repository.AudioRepository.AudioSettings.RecordName;
                SelectedPlaybackDev = _repository.AudioRepository.AudioSettings.PlaybackName;
                SelectedRingingDev = _repository.AudioRepository.AudioSettings.PlaybackRingingName;
            }

            bool use_local = false;
            DirectCallsOnly = false;
            // A user whose role is not a dispatcher is refused here, after the phone has started
            // but before any line is registered, and is then disconnected.
            if (LoggedUser.role.is_dispatcher == 0)
            {
                ShowErrWindow(SharedStrings.Resources.SIPLineRegFail, SharedStrings.Resources.SIPLineRegFailSugg);
                CheckIfDisconnect();
                return false;
            }
            if (LoggedUser.sip_use_local == 1)
            {
                use_local = true;
            }

            if (!RegisterLine(LoggedUser, use_local))
            {
                return false;
            }

            // Stored volumes are applied as soon as the line is registered.
            pjsipLibCS.Phone.SetMicVolume(MicVolume);
            pjsipLibCS.Phone.SetSpeakerVolume(SpeakerVolume);

            if (init)
            {
                var time = EntityMgr.GetRepository<TIME>().Items.FirstOrDefault();
                // The server time is recorded together with the local time it was read at.
                // getRemoteTime adds the local time elapsed since then. When no TIME row exists,
                // the local clock is used.
                _localTime = DateTime.Now;
                _remoteTime = time != null ? time.time : _localTime;

                UserLogged?.Invoke();
            }
            // A local line waits for no successful registration, so its devices are enabled from
            // here.
            if (use_local)
            {
                DirectCallsOnly = true;
                StartPhone();
            }

            return true;
        }
        
        /// <summary>
        /// Handles the result of a connect. It shows errors for a disconnect, failed authentication
        /// or a protocol version mismatch. On success it fetches the server's version file before
        /// it loads anything.
        /// </summary>
        private void LnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
        {
            IsInterruptButtonVisible = false;
            if (state == LnMain.MainState.DISCONNECTED)
            {
                // A connect that the user interrupted ends without an error dialog.
                if (!LnMain.ConnectionWasInterrupted)
                {
                    logger.Error("Not connected to the device");
                    ShowErrWindow(string.Format(SharedStrings.Resources.ConnectingToError, LnApp.LnMain.FormatHostString()), SharedStrings.Resources.ConnectingToSuggestion.Replace(@"\n", "\n"));
                }
            }
            else if (state == LnMain.MainState.ERROR_AUTH_FAIL)
            {
                logger.Error("Not authenticated to the device.");
                if (errorString == SharedStrings.Resources.AuthorizationHostError)
                {
                    ShowErrWindow(SharedStrings.Resources.AuthorizationError, SharedStrings.Resources.AuthorizationHostError);
                }
                else if (errorString == "license")
                {
                    ShowErrWindow(SharedStrings.Resources.AuthorizationLicError,SharedStrings.Resources.AuthorizationLicSuggestion);
                }
                else
                {
                    ShowErrWindow(SharedStrings.Resources.AuthorizationError, SharedStrings.Resources.AuthorizationSuggestion);
                }

                // A phone left running from an earlier session is stopped when authentication
                // fails.
                if (pjsipLibCS.Phone.IsActive)
                {
                    pjsipLibCS.Phone.Stop();
                }
             }
            else if (state == LnMain.MainState.CONNECTED)
            {
                logger.Info("Authenticated to the device.");
                // Empty temp file that receives the version file. Every path in the callback below
                // deletes it, except a failed download.
                string tmp = System.IO.Path.GetTempFileName();
                // The server's database version is read from a temp file. Only Version5 (or a
                // disabled check) lets the client load the model. Any other version disconnects
                // and shows both versions.
                Sequence cptr = new Sequence(true, (TransactionCollBase a) =>
                {
                    string dbVersion = SharedStrings.Resources.Unknown;
                    if (a.Success)
                    {
                        var tmpData = System.IO.File.ReadAllLines(tmp);
                        if (tmpData.Length > 0)
                        {
                            dbVersion = tmpData[0];
                        }

                        if (LnMain.DisableVersionCheck || dbVersion == L8Version.L8Version.Version5)
                        {
                            _setAudioDeviceEnabled = false;
                            DpProtocol.GetInstance().DbVersionMatched();

                            // The model is built only once and re-initialized on each login.
                            if (EntityMgr == null)
                            {
                                EntityMgr = new ServerModel(LnApp.LnMain.Mapper);
                            }

                            EntityMgr.Init();

                            var users = EntityMgr.GetRepository<USER>().Items;
                            var loggedUsers = new ObservableEnumerable<USER>(users
                                .Where(u =>
                                {
                                    return u.username == ConnectVm.Connect.UserName;
                                }));
                            loggedUsers.AddDependency(users);
                            // LoggedUser follows the first user whose name matches the login name.
                            // Each change re-runs the setter, which starts or stops the phone.
                            loggedUserAa = new AutoAggregation<USER>(loggedUsers,
                                e => e.FirstOrDefault(),
                                u => LoggedUser = u);

                            // The first LINES_CFG row sets linesCfg through this handler, and
                            // ClipLength uses it from then on.
                            EntityMgr.GetRepository<LINES_CFG>().Items.CollectionChanged += lines_cfg_CollectionChanged;

                            // Reading Items forces these repositories to load now, so later
                            // lookups during calls find the data.
                            var tmp_shafts = EntityMgr.GetRepository<SHAFT>().Items; /*PERSISTENTLY INITIALIZE*/
                            var tmp_check = EntityMgr.GetRepository<CHECKING_CALL>().Items; /*PERSISTENTLY INITIALIZE*/
                            var tmp_call = EntityMgr.GetRepository<ALARM_CALL>().Items; /*PERSISTENTLY INITIALIZE*/
                            var tmp_call_last = EntityMgr.GetRepository<ALARM_CALL_LAST>().Items; /*PERSISTENTLY INITIALIZE*/
                            var tmp_lift = EntityMgr.GetRepository<LIFT>().Items; /*PERSISTENTLY INITIALIZE*/
                            var tmp_lincfg = EntityMgr.GetRepository<LINES_CFG>().Items; /*PERSISTENTLY INITIALIZE*/
                            var lift_group = EntityMgr.GetRepository<LIFT_GROUP>().Items; /*PERSISTENTLY INITIALIZE*/
                            var times = EntityMgr.GetRepository<TIME>().Items; /*PERSISTENTLY INITIALIZE*/
                            var maps = EntityMgr.GetRepository<MAP>().Items; /*PERSISTENTLY INITIALIZE*/

                            // Entering Authenticated creates the device watcher. The phone itself
                            // is started by the LoggedUser setter.
                            SetState(MainWindowState.Authenticated);

                            OnPropertyChanged("IsConnected");
                            OnPropertyChanged("CurrentUser");
                            System.IO.File.Delete(tmp);
                            return;
                        }
                        else
                        {
                            System.IO.File.Delete(tmp);
                        }
                    }
                    ((ConnectView)_repository.Pages.Get(MainWindowState.Connect)).CanSavePassword = false;
                    CheckIfDisconnect();
                    ErrorWindow.ShowDialogStaticAsync(_window, SharedStrings.Resources.AppNameCommunicator,
                        SharedStrings.Resources.IncompatibleOpponentVersion,
                        string.Format(SharedStrings.Resources.IncompatibleOpponentCommunicatorVersionSuggestion, dbVersion, L8Version.L8Version.Version5));
                }, null, null, null);
                // act_version.ver is received into the temp file, and the sequence then calls the
                // callback above.
                cptr.Add(new RecvFile("act_version.ver", tmp));
                cptr.Start();                
            }
            else if (state == LnMain.MainState.ERROR_VERSION_FAILED)
            {
                var errWnd = new ErrorWindow();
                errWnd.ShowDialog(_window,LnApp.AppName, SharedStrings.Resources.ProtocolVersionError, SharedStrings.Resources.ProtocolVersionErrorSugg);
            }
        }       

        private void _lnMain_ConnectingStarted()
        {
            // The interrupt button shows only while a TCP connect is in progress.
            IsInterruptButtonVisible =  _lnMain.LoginContext.Type == LnConnectType.Tcp;
        }


        #endregion

        #region Commands
        /// <summary>
        /// Only Disconnect has a CanExecute, which follows the connection state. The language
        /// commands pass culture names to SetLang.
        /// </summary>
        private void SetCommands()
        {
            this._AboutCmd = new RelayCommand((param) =>
            {
                this.ShowAbout();
            }, "About");

            this._DisconnectCmd = new RelayCommand((param) =>
            {
                this.Disconnect();
            }, (param) =>
            {
                return this.CanDisconnect();
            }, "Disconnect");

            this._ExitCmd = new RelayCommand((param) =>
            {
                this.CheckIfExit();
            }, "Exit");

            this._CzechCmd = new RelayCommand((param) =>
            {
                this.SetLang("cs-CZ");
            }, "LangCz");
            this._DeutschCmd = new RelayCommand((param) =>
            {
                this.SetLang("de-DE");
            }, "LangDe");
            this._EnglishCmd = new RelayCommand((param) =>
            {
                this.SetLang("en-US");
            }, "LangEn");
            this._FrenchCmd = new RelayCommand((param) =>
            {
                this.SetLang("fr-FR");
            }, "LangFr");
            this._ItalianCmd = new RelayCommand((param) =>
            {
                this.SetLang("it-IT");
            }, "LangIt");
            this._SpanishCmd = new RelayCommand((param) =>
            {
                this.SetLang("es-ES");
            }, "LangEs");
            this._RussianCmd = new RelayCommand((param) =>
            {
                this.SetLang("ru-RU");
            }, "LangRu");

            this._HelpCmd = new RelayCommand((param) =>
            {
                this.ShowHelp();
            }, "Help");
            this._InterruptConnectionCmd = new RelayCommand(x => {_lnMain.InterruptConnection(); }, "InterruptConnection");
        }

        private void SetLang(Object val)
        {
            // Selecting the current language does nothing. Otherwise the new culture is stored,
            // and the app restarts through Restarter.exe only if the user confirms.
            if (val == null || this._repository.MainWindow.CultureInfo == val.ToString())
            {
                return;
            }
            // The new culture is kept even when the user declines the restart, so it takes effect
            // at the next start.
            this._repository.MainWindow.CultureInfo = val.ToString();
            OnPropertyChanged("CurrentCulture");
            bool? result = new ConfirmWindow(false).ShowDialog(this._window, SharedStrings.Resources.AppNameCommunicator, SharedStrings.Resources.LanguageChangeTitle,
                SharedStrings.Resources.LanguageChangeMessage + "\n" + SharedStrings.Resources.LanguageChangeSolution);
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            try
            {
                // Restarter.exe gets this process id and the quoted executable path. CheckIfExit
                // then disconnects and shuts this copy down.
                Process.Start(new ProcessStartInfo(Path.GetDirectoryName(System.Windows.Application.ResourceAssembly.Location) + @"\Restarter.exe", Process.GetCurrentProcess().Id.ToString() + " \"" + System.Windows.Application.ResourceAssembly.Location + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
                this.CheckIfExit();
            }
            catch { }
            
        }

        private void ShowHelp()
        {
            // The first two letters of the culture in title case, for example "cs-CZ" gives "Cs",
            // choose the help language.
            string language = new CultureInfo("en-US", false).TextInfo.ToTitleCase(_repository.MainWindow.CultureInfo.Substring(0, 2));
            bool res = AppLib.Utils.ShowHelp("Communicator", language, "help");
            if (!res)
            {
                ErrorWindow wnd = new ErrorWindow();
                wnd.ShowDialog(_window, SharedStrings.Resources.AppNameCommunicator, SharedStrings.Resources.Android_Configuration_NoHelp, "");
            }
        }

        /// <summary>
        /// Reuses the splash screen as the about box, with its links and close button shown, as a
        /// modal dialog centred on the main window.
        /// </summary>
        private bool ShowAbout()
        {
            SplashScreen dialog = new SplashScreen(false);
            dialog.eulaLink.Visibility = dialog.licenseLink.Visibility = dialog.CloseButton.Visibility = Visibility.Visible;
            dialog.Owner = _window;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.WindowStyle = WindowStyle.SingleBorderWindow;
            dialog.ShowDialog();

            return true;
        }

        private bool CanConnect()
        {
            return !LnApp.LnMain.IsConnected;
        }

        private bool CanDisconnect()
        {
            return LnApp.LnMain.IsConnected;
        }

        /// <summary>
        /// Disconnects first so the session is cleaned up before Shutdown.
        /// </summary>
        private void CheckIfExit()
        {
            this.CheckIfDisconnect();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Does nothing when not connected. Otherwise the same cleanup as a host disconnect is run
        /// before the session is closed.
        /// </summary>
        private void CheckIfDisconnect()
        {   
            if (!this._lnMain.IsConnected)
            {
                return;
            }
            this.ShowNavigationBar = false;
            this.LnMain_DisconnectedByHost();
            this._lnMain.Disconnect();
        }

        /// <summary>
        /// Asks for confirmation, then waits for any end-of-call tone exchange. Afterwards it runs
        /// the same cleanup as a host disconnect and closes the session.
        /// </summary>
        private void Disconnect()
        {
            Action action = () =>
            {
                this.LnMain_DisconnectedByHost();
                this._lnMain.Disconnect();
            };
            
            if (!this._lnMain.IsConnected)
            {
                return;
            }
            
            this.ShowNavigationBar = false;
            
            var result = (new ConfirmWindow(false)).ShowDialog(System.Windows.Application.Current.MainWindow, SharedStrings.Resources.Logout, SharedStrings.Resources.LogoutQuestion);

            if (result == null || result.Value == false)
            {
                return;
            }

            // Logout also waits for any custom end-of-call tone exchange before it disconnects.
            StartCPCBeforeHangupCall(action);
        }

        #endregion

        private void lines_cfg_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only an Add event sets the config, to its first new item. Any other change
                // resets linesCfg to null, and ClipLength then falls back to 9.
                linesCfg = e.NewItems != null && e.NewItems.Count > 0 ? (LINES_CFG)e.NewItems[0] : null;
            }
            else
            {
                linesCfg = null;
            }
        }

        private int WBorder
        {
            get
            {
                // The frame border sizes convert between pjsip's video window position and the
                // stored window position.
                return (int)SystemParameters.ResizeFrameVerticalBorderWidth;
            }
        }
        private int HBorder
        {
            get
            {
                // Caption height plus the horizontal frame border, the vertical offset between the
                // stored position and pjsip's video window position.
                return (int)(SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight);
            }
        }

        // logging
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        #region settings

        /// <summary>
        /// These values live in the shared ConfigData, which MainWindowView saves when the window
        /// closes.
        /// </summary>
        public bool ShowBalloon
        {
            get => AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.ShowBalloon;
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.ShowBalloon = value;
                OnPropertyChanged(nameof(ShowBalloon));
            }
        }

        public bool AlwaysOnTop
        {
            get => AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.AlwaysOnTop;
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.AlwaysOnTop = value;
                OnPropertyChanged(nameof(AlwaysOnTop));
            }
        }

        /// <summary>
        /// The video window settings are written in OnCallEnded from pjsip's window and read back
        /// by SolveIncomingVideoWindow for the next call.
        /// </summary>
        public int VideoWindowX
        {
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowX = value;
                OnPropertyChanged(nameof(VideoWindowX));
            }
            get { return AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowX; }
        }
        
        public int VideoWindowY
        {
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowY = value;
                OnPropertyChanged(nameof(VideoWindowY));
            }
            get { return AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowY; }
        }
        
        public int VideoWindowWidth
        {
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowWidth = value;
                OnPropertyChanged(nameof(VideoWindowWidth));
            }
            get { return AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowWidth; }
        }
        
        public int VideoWindowHeight
        {
            set
            {
                AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowHeight = value;
                OnPropertyChanged(nameof(VideoWindowHeight));
            }
            get { return AppLib.Settings.AppConfigProvider<ConfigData>.GetConfigData.VideoWindowHeight; }
        }

        #endregion

        private class DbSynchronizedHandler
        {
            public void Run(LnMain lnMain, Action action)
            {
                // Call events that arrive while the server model is saving are held back. A 100 ms
                // timer polls until IsSaving clears, then runs the action once, so entities are
                // never changed during a save.
                if (lnMain.IsSaving)
                {
                    // The timer keeps ticking every 100 ms until the save ends. The action runs on
                    // the dispatcher thread in both branches only if Run was itself called there.
                    var tmr = new DispatcherTimer();
                    tmr.Interval = new TimeSpan(0, 0, 0, 0, 100);
                    tmr.Tick += (a, b) =>
                    {
                        if (!lnMain.IsSaving)
                        {
                            tmr.Stop();
                            action();
                        }
                    };
                    tmr.Start();
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Wraps the tray icon so that balloon calls do nothing when App could not create the icon.
        /// </summary>
        private class TaskbarIconProxy
        {
            private TaskbarIcon _icon;
            public TaskbarIconProxy(TaskbarIcon icon)
            {
                _icon = icon;
            }

            public void CloseBalloon()
            {
                if (_icon != null)
                {
                    _icon.CloseBalloon();
                }
            }

            public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
            {
                if (_icon != null)
                {
                    _icon.ShowCustomBalloon(balloon, animation, timeout);
                }
            }
        }
    }
}
