/*
 * Keeps an observable list of alarm calls for display, filtered to the logged-in user's lifts, and
 * exports a chosen set of them to a semicolon-separated file. At construction it copies in the
 * current recent-call repository and subscribes to its changes. The archive command later clears
 * the list, reloads it from the archive repository and subscribes to that repository too. The
 * initial fill and both change handlers apply the same lift filter and skip any call already
 * listed with the same time stamp and telephone number. Disposal detaches whichever handlers were
 * attached and disposes every listed call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;

using AppLib;
using AppLib.ModalDialogs;
using ServerViewModelLib;
using serverModelLib;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class AlarmCallViewModel : ViewModelBase
    {
        /// <summary>
        /// Source of the recent calls; stays null when no entity manager exists at construction.
        /// </summary>
        private IEntityRepository<ALARM_CALL_LAST> _alarmCallRepo;
        /// <summary>
        /// Null until the archive is loaded. While it is null the archive command is enabled, so
        /// the archive loads at most once through the command.
        /// </summary>
        private IEntityRepository<ALARM_CALL> _alarmCallBackupRepo;

        private ObservableCollection<AlarmCall> _calls;
        public ObservableCollection<AlarmCall> Calls { get { return _calls; } }

        private RelayCommand _loadArchivedCallsCmd;

        
        /// <summary>
        /// Column separator for Export; a null value becomes an empty field between two separators.
        /// </summary>
        private string _separator = ";";

        public AlarmCallViewModel()
        {
            _calls = new ObservableCollection<AlarmCall>();

            // Without a manager the list stays empty and no live updates arrive.
            if (EntityManagerProxy.Manager != null)
            {
                _alarmCallRepo = EntityManagerProxy.Manager.GetRepository<ALARM_CALL_LAST>();
                _alarmCallRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(AlarmCallRepoItems_CollectionChanged); 

                if (_alarmCallRepo.Items.Count > 0) {
                    FillTable();
                }
            }

            // The command always asks for confirmation first, and is disabled once the archive
            // repository is set.
            _loadArchivedCallsCmd = new RelayCommand(p => { LoadArchivedCalls(true); }, p => CanLoadArchivedCalls());
        }

        // LoadArchiveCalls command
        public bool CanLoadArchivedCalls()
        {
            return _alarmCallBackupRepo == null;
        }

        public void LoadArchivedCalls(bool showDialog)
        {
            // Callers passing false skip confirmation. A declined dialog returns before the list
            // or the repositories change.
            if (showDialog)
            {
                ConfirmWindow confirmWindow = new ConfirmWindow();
                if (!confirmWindow.ShowDialog(Application.Current.MainWindow,
                    SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsTitle,
                    SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsMessage,
                    SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsQuestion).Value) return;
            }

            // The recent calls are removed so the list shows the archive. The recent-call handler
            // stays attached, so new recent calls are still appended afterwards, deduplicated
            // against the archive rows.
            _calls.Clear();

            _alarmCallBackupRepo = EntityManagerProxy.Manager.GetRepository<ALARM_CALL>();

            foreach (var alarmCall in _alarmCallBackupRepo.Items)
            {
                // A user with at least one lift group sees only calls whose lift_tel_num equals
                // the tel_num of one of their lifts, and calls without a lift number are hidden
                // from them. A user with no lift groups sees every call. Unlike the handlers, this
                // loop adds rows without a duplicate check.
                if (LoggedUser.User.LiftGroups.Count > 0 &&
                    (alarmCall.lift_tel_num == null || !LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(alarmCall.lift_tel_num)))) continue;

                _calls.Add(new AlarmCall(alarmCall));
            }

            _alarmCallBackupRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(AlarmCallBackupRepoItems_CollectionChanged);
        }

        private void AlarmCallBackupRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions to the archive are applied; archive removals and other changes leave
            // the list as it is.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ALARM_CALL call in e.NewItems)
                {
                    if (LoggedUser.User.LiftGroups.Count > 0 &&
                        (call.lift_tel_num == null || !LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num)))) continue;

                    // The duplicate key is the pair of time stamp and caller number, so a second
                    // call with the same pair is ignored even if its other fields differ.
                    if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
                    {
                        _calls.Add(new AlarmCall(call));
                    }
                }
            }
        }


        /// <summary>
        /// Each wrapped call is disposed with the view model, and the repository handlers are
        /// detached.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (_alarmCallRepo != null)
                _alarmCallRepo.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(AlarmCallRepoItems_CollectionChanged);
            if (_alarmCallBackupRepo != null)
                _alarmCallBackupRepo.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(AlarmCallBackupRepoItems_CollectionChanged);

            if (_calls != null)
            {
                foreach (var call in _calls)
                {
                    call.Dispose();
                }
            }
        }

        private void FillTable()
        {
            
            // Runs only when the repository already holds items at construction; later additions
            // arrive through the handler below.
            foreach (ALARM_CALL_LAST call in _alarmCallRepo.Items)
            {
                if (LoggedUser.User.LiftGroups.Count > 0 &&
                    (call.lift_tel_num == null || !LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num)))) continue;

                if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
                {
                    _calls.Add(new AlarmCall(call));
                }
            }
        }

        private void AlarmCallRepoItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ALARM_CALL_LAST call in e.NewItems)
                {
                    if (LoggedUser.User.LiftGroups.Count > 0 &&
                        (call.lift_tel_num == null || !LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num)))) continue;

                    if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
                    {
                        _calls.Add(new AlarmCall(call));
                    }
                }
            }

            // Removals are matched by equality against each listed call's
            // AlarmCallEntity.alarmCallBackupEntity, and SingleOrDefault throws if more than one
            // listed call matches. Actions other than Add and Remove, such as Reset, are ignored.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ALARM_CALL_LAST call in e.OldItems)
                {
                    AlarmCall ent = _calls.SingleOrDefault(x => call.Equals(x.AlarmCallEntity.alarmCallBackupEntity));
                    if (ent != null)
                        _calls.Remove(ent);
                }
            }
        }

        public void Export(IEnumerable<AlarmCall> sourceData)
        {
            List<string> result = new List<string>();

            foreach (AlarmCall call in sourceData)
            {
                StringBuilder lineHeaders = new StringBuilder();
                StringBuilder lineDataRows = new StringBuilder();

                // The header is built only while nothing has been collected, that is for the first
                // call. An empty sourceData therefore yields a file with no lines at all, not even
                // a header.
                if (result.Count == 0)
                {
                    lineHeaders.Append(string.Join(_separator, new string[]{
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
                }

                // A row always joins ten values with nine separators, so it is never empty, and
                // the check below adds the header just before the first row. The "g" format writes
                // the short date and short time in the current culture.
                lineDataRows.Append(string.Join(_separator, new string[]{
                            SharedStrings.LocalizationResourceManager.Manager.GetString(call.CallState.ToString()),
                            call.TimeStamp.ToString(@"g"),
                            call.TelNum,
                            call.Lift != null ? call.Lift.address : null,
                            call.ShaftNumberConverted,
                            call.AudioUnitPositionConverted,
                            call.SN,
                            call.Lift != null ? call.Lift.name : null,
                            call.User != null ? call.User.username : null,
                            call.Note
                }));

                if (result.Count == 0 && lineHeaders.Length > 0)
                {
                    result.Add(lineHeaders.ToString());
                }

                if (lineDataRows.Length > 0)
                {
                    result.Add(lineDataRows.ToString());
                }
            }
            
            try
            {
                
                // The lines go to a temporary file before the dialog opens. The file is copied to
                // the chosen path, overwriting any existing file, only when the user confirms, and
                // the temporary file is then deleted whether or not they did.
                string tempPath = System.IO.Path.GetTempFileName();
                // Encoding.Default, not an explicit Unicode encoding, decides the bytes written.
                System.IO.File.WriteAllLines(tempPath, result, Encoding.Default);

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // Suggested name is export-, the localized export title, then today's date as
                // day-month-year; the dialog adds the filter's extension.
                saveFileDialog.FileName = string.Format(@"export-{0}-{1}", SharedStrings.Resources.ExportAlarmCalls, DateTime.Now.ToString("dd-MM-yyyy"));
                saveFileDialog.ValidateNames = true;
                saveFileDialog.OverwritePrompt = true;

                // Produces the filter "CSV (.csv)|*.csv", so only .csv files are offered.
                saveFileDialog.Filter = string.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");

                if (saveFileDialog.ShowDialog().Value)
                {
                    System.IO.File.Copy(tempPath, saveFileDialog.FileName, true);
                }

                System.IO.File.Delete(tempPath);
            }
            catch (Exception ex)
            {
                // Any failure while writing, in the dialog or while copying is reported with the
                // exception message and not rethrown.
                ErrorWindow errorWindow = new ErrorWindow();
                errorWindow.ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.ExportErrorHeader, SharedStrings.Resources.ExportErrorMessage, ex.Message);
            }
        }

        public RelayCommand LoadArchivedCallsCmd
        {
            get { return this._loadArchivedCallsCmd; }
        }
    }
}
