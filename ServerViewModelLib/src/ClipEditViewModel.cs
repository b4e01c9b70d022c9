/*
 * Edits the phone number of a lift clip in a dialog and reports the outcome through the MVVM Light
 * messenger. The constructor builds one group entry per group of the logged-in user and takes the
 * number, lift and checking-call processor repositories from the entity manager. Validation
 * through IDataErrorInfo stores its result in _error, which also enables or disables the OK
 * command. On OK, an existing number with the same text is reused or a new one is saved, then a
 * ClipResponse is sent according to ReqType. ReqType and LastLiftTelNumber are read only when OK
 * runs, so they must be set before then.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AppLib;
using AppLib.ModalDialogs;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib {
    public class ClipEditViewModel : ViewModelBase, IDataErrorInfo {
        #region Data
        private readonly IEntityRepository<LIFT_TEL_NUM> _liftEntityRepo;
        private readonly IEntityRepository<LIFT> _liftRepo;
        private readonly IEntityRepository<CHECKING_CALL_PROCESSOR> _checkCallProcRepo;

        private readonly RelayCommand _okCmd;

        /// <summary>
        /// Holds the same collection object the repository exposes, not a copy, so the duplicate
        /// lookup in ConfirmLiftTelNum searches the repository's current items.
        /// </summary>
        private readonly ObservableCollection<LIFT_TEL_NUM> _liftTelNumbers;
       
        private readonly ObservableCollection<GroupsForIntercoms> _groups;
        private string _liftTelNumString;
        
        #endregion Data

        #region Constructor

        /// <summary>
        /// Each GroupsForIntercoms entry is given both the user's group and the edited lift.
        /// </summary>
        public ClipEditViewModel(Lift data) {
            _groups = new ObservableCollection<GroupsForIntercoms>();
            foreach (var group in LoggedUser.User.LiftGroups)
            {
                _groups.Add(new GroupsForIntercoms(group, data));
            }

            // The repositories and _liftTelNumbers are assigned only when the entity manager
            // exists; otherwise they stay null.
            if (EntityManagerProxy.Manager != null) {
                _liftEntityRepo = EntityManagerProxy.Manager.GetRepository<LIFT_TEL_NUM>();
                _liftTelNumbers = _liftEntityRepo.Items;

                _liftRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
                _checkCallProcRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>();
            }

            // The command parameter is ignored; OK is enabled while the last validation left no
            // error.
            _okCmd = new RelayCommand(p => ConfirmLiftTelNum(), P => CanConfirmLiftTelNum());

        }
        #endregion Constructor



        #region Functions

        /// <summary>
        /// Depends on _error as left by the most recent indexer call, not on a fresh validation.
        /// </summary>
        private bool CanConfirmLiftTelNum() {
            return String.IsNullOrEmpty(_error);
                }

        /// <summary>
        /// Runs the group check, then finds or creates the number record, then sends the message
        /// matching ReqType.
        /// </summary>
        private void ConfirmLiftTelNum() {
            if (LoggedUser.User.LiftGroups.Count > 0) {
                  // Requiring a checked group here keeps the later First(x => x.IsChecked) calls
                  // from throwing when the user has groups.
                  if (!_groups.Any(x => x.IsChecked)) {
                      new ErrorWindow().ShowDialog(Application.Current.MainWindow,
                      Resources.Server_ClipEditViewModel_ConfirmTitle,
                      Resources.Server_ClipEditViewModel_ConfirmMessage,
                      Resources.Server_ClipEditViewModel_ConfirmSolution);
                      return;
                  }
            }

            // String == is an exact, case-sensitive match, so the text "100" reuses a record whose
            // tel_num is "100" instead of creating a duplicate.
            var item = _liftTelNumbers.FirstOrDefault(x=>x.tel_num == _liftTelNumString);
            LIFT_TEL_NUM newLiftTelNum = null;
            if (item == null) {

                newLiftTelNum = _liftEntityRepo.New();
                newLiftTelNum.tel_num = _liftTelNumString;


                // A new number inherits the alarm response type and checking periodicity of the
                // number it replaces.
                if (LastLiftTelNumber != null)
                {
                    newLiftTelNum.lift_alarm_call_resp_type = LastLiftTelNumber.lift_alarm_call_resp_type;
                    newLiftTelNum.checking_call_periodicity = LastLiftTelNumber.checking_call_periodicity;
                    // The processor name is copied only if a processor with that name still
                    // exists; otherwise the new number gets null.
                    var proc = _checkCallProcRepo.Items.FirstOrDefault(x => x.name == LastLiftTelNumber.lift_checking_call_resp_type);
                    newLiftTelNum.lift_checking_call_resp_type = proc == null ? null : proc.name;
                }
                // Saved before the message is sent, so the receiver gets the stored record.
                _liftEntityRepo.Save(newLiftTelNum);
            } else {
                newLiftTelNum = item;
            }
            // Create sends the number with the first checked group, or with a null group when the
            // user has no groups.
            if (ReqType == ClipMessageType.Create) {
                Messenger.Default.Send(new ClipResponse
                    {
                        Data = newLiftTelNum,
                        Message = ClipMessageType.Create,
                        Group = LoggedUser.User.LiftGroups.Count > 0 ? _groups.First(x => x.IsChecked).Group : null
                    });
            }
            else if (ReqType == ClipMessageType.Edit)
            {
                // Edit reports a new number only when the text differs from the previous number;
                // for example, changing "100" to "200" sends the "200" record and then checks
                // whether "100" can be removed.
                if (LastLiftTelNumber != null && LastLiftTelNumber.tel_num != _liftTelNumString)
                {
                    Messenger.Default.Send(new ClipResponse
                        {
                            Data = newLiftTelNum, 
                            Group = LoggedUser.User.LiftGroups.Count > 0 ? _groups.First(x => x.IsChecked).Group : null,
                            Message = ClipMessageType.Edit
                        });

                    //smazani nepouziteho cliska
                    DeleteUnassignedClip();
                }
                else
                {
                    // An unchanged number, or no previous number, sends Data null with no group.
                    Messenger.Default.Send(new ClipResponse
                    {
                        Data = null,
                        Message = ClipMessageType.Edit
                    });
                }
            }
        }

        /// <summary>
        /// Deletes LastLiftTelNumber unless some lift's non-null tel_num Equals it; the lifts are
        /// scanned with a parallel LINQ query.
        /// </summary>
        private void DeleteUnassignedClip()
        {
            if(!_liftRepo.Items.AsParallel().Where(x => x.tel_num != null).Any(x => x.tel_num.Equals(LastLiftTelNumber))) {
                _liftEntityRepo.Delete(LastLiftTelNumber);
            }
        }

        #region IDataErrorInfo Members

        public string Error {
            get {
                return _error;
            }
        }

        /// <summary>
        /// Clears _error on every call and validates only LiftTelNumString: null or empty gives the
        /// minimum message with 1, and more than 49 characters gives the maximum message with 49 (a
        /// 50-character number fails). Any other column name returns null.
        /// </summary>
        public string this[string columnName] {
            get {
                _error = null;

             if (columnName == "LiftTelNumString") {
                    if (String.IsNullOrEmpty(_liftTelNumString)) {
                        _error= string.Format(Resources.DbCacheValEMin, 1);
                    } else if(_liftTelNumString.Length > 49) {
                        _error = string.Format(Resources.DbCacheValEMax, 49);
                    } 
             }
                return _error;}
        }
        #endregion IDataErrorInfo Members
        #endregion Functions

        #region Properties

        public RelayCommand OkCmd { get { return _okCmd; } }
        public ObservableCollection<LIFT_TEL_NUM> LiftTelNumbers { get { return _liftTelNumbers; } }
        public ObservableCollection<GroupsForIntercoms> Groups { get { return _groups; } }
        public LIFT_TEL_NUM LastLiftTelNumber { get; set; }
        public string LiftTelNumString {
            get { return _liftTelNumString; }
            // IsGroupChangeEnabled is raised as well, because it is computed from this text.
            set { if (value != _liftTelNumString) {
                    _liftTelNumString = value;
                    OnPropertyChanged("LiftTelNumString");
                    OnPropertyChanged("IsGroupChangeEnabled");
                } } }

        /// <summary>
        /// True when there is no previous number or the text differs from it; with previous "100"
        /// and text "100" it is false.
        /// </summary>
        public bool IsGroupChangeEnabled {
            get {
                return LastLiftTelNumber == null || _liftTelNumString != LastLiftTelNumber.tel_num;
            }
        }
        public ClipMessageType ReqType { get; set; }
        private string _error;
        #endregion Properties
    }
}
