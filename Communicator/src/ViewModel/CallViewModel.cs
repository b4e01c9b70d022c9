/*
 * Backs the call screen for one call: it holds the caller, the call record and its note, the
 * camera image file and the dispatcher list, and exposes commands that delegate to
 * MainWindowViewModel. Every state flag reads mainVm.CallStatePr live, and when mainVm reports a
 * CallStatePr change, the flags are re-raised and WPF is told to requery command availability.
 * SaveData copies Note into the record, and into the last-call entity for incoming calls, before
 * going back or placing a call. Disposing deletes the camera image file and detaches from mainVm.
 */
using AppLib;
using serverModelLib.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Communicator.ViewModel
{
    public class CallViewModel : AppLib.ViewModelBase
    {
        #region public properties for binding

        private readonly MainWindowViewModel mainVm;
        public MainWindowViewModel MainVm { get { return mainVm; } }

        private string phoneNr;
        public string PhoneNr
        {
            get { return phoneNr; }
            set
            {
                if (phoneNr == value) return;
                phoneNr = value;
                OnPropertyChanged("PhoneNr");
            }
        }

        private bool isOutgoingCall = false;
        /// <summary>
        /// The runtime type of CallerData selects the text: a user's first and last name, a single
        /// lift name, a list of lift names, or the unknown-caller text for anything else, null
        /// included.
        /// </summary>
        public string CallerString
        {
            get
            {
                if (_callerData is USER)
                {
                    USER user = _callerData as USER;
                    return string.Format(SharedStrings.Resources.UserCalling, user.firstname, user.surname);
                }
                else if (_callerData is LIFT)
                {
                    LIFT lift = _callerData as LIFT;
                    return string.Format(SharedStrings.Resources.LiftsCalling, lift.name);
                }
                else if (_callerData is IEnumerable<LIFT>)
                {
                    IEnumerable<LIFT> lifts = _callerData as IEnumerable<LIFT>;

                    StringBuilder sb = new StringBuilder();
                    foreach (var lift in lifts)
                    {
                        sb.Append(lift.name);
                        sb.Append(", ");
                    }

                    string s = sb.ToString();
                    // Strips the trailing ", ": lifts A and B build "A, B, ", which becomes "A,
                    // B". An empty list gives "", returned unchanged.
                    if (s.Length > 1)
                        return s.Substring(0, s.Length - 2);
                    else return s;
                }
                else
                {
                    return SharedStrings.Resources.UnknownCaller;
                }
            }
        }

        public bool IsOutgoingCall
        {
            get { return isOutgoingCall; }
            set
            {
                if (isOutgoingCall == value) return;
                isOutgoingCall = value;
                OnPropertyChanged("IsOutgoingCall");
                OnPropertyChanged("IsNoteEnabled");
                // AcceptCmd and CallCmd depend on the direction, so their CanExecute is requeried.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private object _callerData = null;
        public object CallerData
        {
            get { return _callerData; }
            set
            {
                if (_callerData == value) return;
                _callerData = value;
                OnPropertyChanged("CallerData");
                OnPropertyChanged("CallerString");
            }
        }

        private object data = null;
        public object Data
        {
            get { return data; }
            set
            {
                if (data == value) return;
                data = value;
                OnPropertyChanged("Data");
            }
        }


        public bool IsRingingIncomingCall
        {
            // True only while ringing and not an outgoing call.
            get { return mainVm.CallStatePr == CallState.Ringing && IsOutgoingCall == false; }
        }
        public bool IsRingingOrCalling
        {
            get { return mainVm.CallStatePr == CallState.Ringing || mainVm.CallStatePr == CallState.Calling; }
        }
        public bool IsAfterCall
        {
            get
            {
                // Same set of states as BackCmd's CanExecute: the call is over or was never
                // started.
                return mainVm.CallStatePr == CallState.None ||
                    mainVm.CallStatePr == CallState.NotAccepted ||
                    mainVm.CallStatePr == CallState.Transferred ||
                    mainVm.CallStatePr == CallState.CompletedElsewhere;
            }
        }
        public bool IsAlarmCalling
        {
            get { return IsOutgoingCall == false && mainVm.CallStatePr == CallState.Calling; }
        }

        /// <summary>
        /// For incoming calls SaveData casts this to ALARM_CALL_LAST and writes the note into it as
        /// well.
        /// </summary>
        public object LastCallEntity;

        private object dataVm = null;
        public object DataVm
        {
            get { return dataVm; }
            set
            {
                if (dataVm == value) return;
                dataVm = value;
                OnPropertyChanged("DataVm");
            }
        }


        private string _note = null;
        public string Note
        {
            get { return _note; }
            set
            {
                // Raises on every assignment, with no equality check, unlike the other setters.
                _note = value;
                OnPropertyChanged("Note");
            }
        }

        public CallState CallStatePr { get { return mainVm.CallStatePr; } }


        public string ImgPath
        {
            get
            {
                // Null when no camera image is present, so an image binding shows nothing.
                if (cameraImgFile == null)
                    return null;
                else
                    return cameraImgFile.FullName;
            }

        }
        private FileInfo cameraImgFile;
        public FileInfo CameraImgFile
        {
            get { return cameraImgFile; }
            set
            {
                if (cameraImgFile == value) return;
                cameraImgFile = value;
                OnPropertyChanged("CameraImgFile");
                OnPropertyChanged("ImgPath");
            }
        }

        #endregion public properties for dp

        public ICommand AcceptCmd { get; private set; }
        public ICommand RefuseCmd { get; private set; }
        public ICommand BackCmd { get; private set; }

        public ICommand DtmfCmd { get; private set; }
        public ICommand CallCmd { get; private set; }

        public ICommand TransferCallCmd { get; private set; }

        public AvailableDispatchersViewModel AvailableDispatchers { get; private set; }

        public CallViewModel(MainWindowViewModel mainVm)
        {
            this.mainVm = mainVm;
            mainVm.PropertyChanged += mainVmPropertyChanged;

            // Accepting is offered only for a ringing incoming call. Refusing is offered while
            // ringing or calling, and DTMF only during an active call.
            AcceptCmd = new RelayCommand(p =>
            {
                mainVm.AcceptCall();
            }, p => !IsOutgoingCall && CallStatePr == CallState.Ringing, "Accept");

            RefuseCmd = new RelayCommand(p =>
            {
                mainVm.RefuseCall();
            }, p => CallStatePr == CallState.Ringing || CallStatePr == CallState.Calling, "Refuse");

            DtmfCmd = new RelayCommand(p =>
            {
                mainVm.SendDtmf((string)p);
            }, p => CallStatePr == CallState.Calling, "Dtmf");

            BackCmd = new RelayCommand(p =>
            {
                goBack();
            }, p =>
            {
                return CallStatePr == CallState.None ||
                   CallStatePr == CallState.NotAccepted ||
                   CallStatePr == CallState.Transferred ||
                    CallStatePr == CallState.CompletedElsewhere;
            }, "Back");

            CallCmd = new RelayCommand(p =>
            {
                // The note is saved before dialling so it is already on the record. After an
                // incoming call that was not accepted, the current alarm call from mainVm is
                // passed along; otherwise null is passed.
                SaveData();
                if (CallStatePr == CallState.NotAccepted && !IsOutgoingCall)
                    mainVm.MakeCall(CallerData, DataVm, PhoneNr, mainVm.AlarmCall);
                else
                    mainVm.MakeCall(CallerData, DataVm, PhoneNr, null);

            }, p => CallStatePr == CallState.None, "Call");


            TransferCallCmd = new RelayCommand(p =>
            {
                // Disabled while mainVm reports a transfer in progress.
                TransferCall();
            }, a => { return !mainVm.TransferringCall; }, "TransferCall");


            Note = this.IsOutgoingCall ? SharedStrings.Resources.AlarmCall : null;
            // The dispatcher list is built from the CONNECTION repository and the logged-in user.
            // Its Cmd is TransferCallCmd, so choosing a dispatcher starts the transfer.
            this.AvailableDispatchers = new AvailableDispatchersViewModel(
                mainVm.EntityMgr.GetRepository<CONNECTION>().Items, mainVm.LoggedUser) { Cmd = TransferCallCmd };

        }

        private void goBack()
        {
            // Order matters: the note is copied into the entities first, then the database is
            // saved, and only then does the window return to the authenticated state.
            SaveData();

            mainVm.SaveDb();

            mainVm.SetState(MainWindowState.Authenticated);
        }

        private void mainVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CallStatePr")
            {
                OnPropertyChanged(e.PropertyName);
                OnPropertyChanged("IsRingingIncomingCall");
                OnPropertyChanged("IsRingingOrCalling");
                OnPropertyChanged("IsAfterCall");
                OnPropertyChanged("IsAlarmCalling");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public void SaveData()
        {
            // Expects Data to match the direction, OUTGOING_CALL or ALARM_CALL, and LastCallEntity
            // to be an ALARM_CALL_LAST for incoming calls.
            if (isOutgoingCall)
            {
                OUTGOING_CALL call = Data as OUTGOING_CALL;
                call.note = Note;
            }
            else
            {
                ALARM_CALL call = Data as ALARM_CALL;
                call.note = Note;

                ALARM_CALL_LAST callLast = LastCallEntity as ALARM_CALL_LAST;
                callLast.note = Note;
            }
        }

        protected override void OnDispose()
        {
            if (CameraImgFile != null)
            {
                // The image file is deleted from disk. Setting the property to null raises
                // CameraImgFile and ImgPath so the view drops the path.
                CameraImgFile.Delete();
                CameraImgFile = null;
            }
            mainVm.PropertyChanged -= mainVmPropertyChanged;
        }

        public void TransferCall()
        {
            // With no dispatcher selected, nothing is transferred, but commands are still
            // requeried.
            if (AvailableDispatchers.SelectedConnection != null)
            {
                mainVm.TransferCall(AvailableDispatchers.SelectedConnection.Contact);
            }
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
