/*
 * Presents a connected device's details (firmware, hardware, serial number, MAC address, voice
 * menu language, external data unit) read straight from the repository's DeviceInfo, and offers
 * commands to set, reset and read the device clock, change the password and restart the device.
 * Saving the time writes the seconds since UnixEpoch to a file named "time" in the program config
 * folder and hands that path to the repository; SetTimeDone then shows the written value as
 * ActualDeviceTime. Successful RepoChanged events refresh the actual time and both password
 * fields. Most commands are enabled only while the repository is not processing.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using pclibCS.External;
using AppLib;
using AppLib.ModalDialogs;
using Settings = AppLib.Settings;
using CentralModelLib.Repository;

namespace CentralViewModelLib.DeviceInfo
{
    public class DeviceInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// The epoch has Local kind, so subtracting it from a local time counts seconds from local
        /// midnight of 1970-01-01, not from UTC.
        /// </summary>
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
        readonly DeviceInfoRepository _repository;
        /// <summary>
        /// Keeps the exact value written to the file, so SetTimeDone can show it as
        /// ActualDeviceTime once the repository reports back.
        /// </summary>
        DateTime _tmpTime;
        Window _window;
        SynchCommand _SaveTimeToDeviceCmd;
        SynchCommand _GetTimeFromDevice;
        /// <summary>
        /// ActualDeviceTime is the clock value taken from the repository or confirmed by a save;
        /// DeviceTime is the value the user edits and SaveTime writes.
        /// </summary>
        DateTime? _actualDeviceTime;
        DateTime? _deviceTime;

        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        public ICommand SaveTimeToDevice
        {
            get { return _SaveTimeToDeviceCmd; }
        }

        public ICommand ResetTimeCmd { get; private set; }

        public ICommand GetTimeFromDevice
        {
            get { return _GetTimeFromDevice; }
        }

        public DateTime? ActualDeviceTime
        {
            get { return _actualDeviceTime; }
            set
            {
                // Nullable comparison treats two nulls as equal, so clearing an already empty
                // value raises no notification.
                if (_actualDeviceTime == value)
                {
                    return;
                }
                _actualDeviceTime = value;
                OnPropertyChanged("ActualDeviceTime");
            }
        }

        public DateTime? DeviceTime
        {
            get { return _deviceTime; }
            set
            {
                if (_deviceTime == value)
                {
                    return;
                }
                _deviceTime = value;
                OnPropertyChanged("DeviceTime");
            }
        }

        public pclibCS.External.ELnVersion FwVersion
        {
            get { return _repository.DeviceInfo.FwVersion; }
        }

        public string HwVersion
        {
            get { return _repository.DeviceInfo.HwVersion; }
        }

        public string SerialNumber
        {
            get { return _repository.DeviceInfo.SerialNumber; }
        }

        public string VoiceMenuLanguage
        {
            get { return _repository.DeviceInfo.VoiceMenuLanguage; }
        }

        public RelayCommand SaveNewPassword { get; private set; }

        public RelayCommand RestartDevice { get; private set; }

        /// <summary>
        /// Stored in the repository's DeviceInfo rather than here, so the SaveNewPassword check and
        /// the repository's save read the same text.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _repository.DeviceInfo.NewPassword;
            }

            set
            {
                _repository.DeviceInfo.NewPassword = value; 
                OnPropertyChanged("NewPassword");
            }
        }

        public string CurrentPassword
        {
            get
            {
                return _repository.DeviceInfo.CurrentPassword;
            }
            
            set
            {
                _repository.DeviceInfo.CurrentPassword = value;
                OnPropertyChanged("CurrentPassword");
            }
        }

        public string MacAddress
        {
            get { return _repository.DeviceInfo.MacAddress; }
        }

        public Boolean IsExtDataUnit
        {
            get { return _repository.DeviceInfo.IsExtDataUnit; }
        }

        public String ExtDataUnitType
        {
            get { 
                // Only Rs232 and Ethernet have display names; any other value falls through to the
                // Unknown text.
                switch (_repository.DeviceInfo.ExtDataUnitType) { 
                    case pclibCS.External.DataUnits.Rs232: 
                        return SharedStrings.Resources.DeviceInfoExtDataUnitRs232Name;
                    case pclibCS.External.DataUnits.Ethernet: 
                        return SharedStrings.Resources.DeviceInfoExtDataUnitEthName;
                }
                return SharedStrings.Resources.Unknown;
            }
        }

        public string FwVersionStr 
        {
            get { return _repository.DeviceInfo.FwVersion.ToLongVersionString(); }
        }

        #region "Constructor"
        public DeviceInfoViewModel(Window window, DeviceInfoRepository repository)
        {
            // Only the repository is checked; window is used as given as the owner of every
            // dialog.
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            // The CanExecute lambdas read the _repository field, which is assigned further down,
            // so it must be set before WPF first queries them.
            _SaveTimeToDeviceCmd = new SynchCommand((param) =>
            {
                SaveTime();
            }, (a) =>
            {
                return !_repository.IsProcessing();
            }, "SaveTimeToDevice");

            _GetTimeFromDevice = new SynchCommand((param) =>
            {
                LoadTime();
            }, (a) =>
            {
                return !_repository.IsProcessing();
            }, "GetTimeFromDevice");

            // Uses the current local time and then the same SaveTime path, including its file
            // write and SetTimeDone callback.
            ResetTimeCmd = new RelayCommand((p) =>
            {
                DeviceTime = DateTime.Now;
                SaveTime();
            }, (a) =>
            {
                return !_repository.IsProcessing();
            }, "ResetTime");


            SaveNewPassword = new RelayCommand(
                (p) =>
                {
                    repository.SavePasswordToDevice((object a, RepositoryResultEventArgs b) =>
                    {
                        if (b.Success)
                        {
                            SuccessWindow.ShowDialogStatic(window, LnApp.AppName, SharedStrings.Resources.DeviceInfoPasswordChangedSuccessfully);
                        }
                        else
                        {
                            ErrorWindow.ShowDialogStatic(window, LnApp.AppName, SharedStrings.Resources.DeviceInfoPasswordChangedUnsuccessfully);
                        }
                    });
                }, (p) => {
                    // Enabled only for a new password of at least two characters that differs from
                    // the current one, and only when the typed current password hashes the same as
                    // the login password; "a" fails, and "ab" with current "ab" fails.
                    return (!String.IsNullOrEmpty(NewPassword) &&
                            NewPassword.Length > 1 && 
                           (CurrentPassword != NewPassword) &&
                           Externals.ComputeHash(CurrentPassword) == Externals.ComputeHash(LnApp.LnMain.LoginContext.Password));
                }, "SaveNewPassword");

            ContextMenuItems = new ObservableCollection<ContextMenuItem>();

            _repository = repository;

            _repository.RepoChanged += new EventHandler<RepositoryResultEventArgs>(infoRepoChanged);
            // DateTime.Now already has Local kind, so ToLocalTime leaves the value unchanged.
            DeviceTime = DateTime.Now.ToLocalTime();

            _window = window;

            // Restarts only after the user confirms; a successful restart shows nothing, and a
            // failed one shows the restart error texts.
            RestartDevice = new RelayCommand((x) =>
            {
                if (new AppLib.ModalDialogs.ConfirmWindow().ShowDialog(window,
                                                         LnApp.AppName,
                                                         SharedStrings.Resources.SystemRestartQuestion) == true)
                {
                    repository.RestartDevice((object a, RepositoryResultEventArgs b) =>
                    {
                        if (b.Success == false)
                        {
                            SuccessWindow.ShowDialogStatic(window, LnApp.AppName, SharedStrings.Resources.DeviceInfoRestartDeviceError, SharedStrings.Resources.DeviceInfoRestartDeviceErrorSucc);
                        }
                    });
                }
            }, (y) =>
            {
                // Enabled for firmware branch number 30 or higher; branch 29 keeps the command
                // disabled whatever the branch version.
                return (_repository.DeviceInfo.FwVersion.dev_version_branch_num >= 30 &&
                        _repository.DeviceInfo.FwVersion.dev_version_branch_ver >= 0);
            }, "RestartDevice");
        }
        #endregion


        #region "Time"
        private void SaveTime()
        {
            // A missing DeviceTime throws out of the command instead of showing a dialog.
            if (!DeviceTime.HasValue)
            {
                throw new ArgumentNullException("DeviceTime");
            }

            // The same file path is used on every save, so each save overwrites the previous
            // timestamp.
            string tmpFile = Path.Combine(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "time");

            try
            {
                using (StreamWriter w = new StreamWriter(tmpFile))
                {
                    // Example: a DeviceTime of 1970-01-02 00:00 local writes 86400.
                    _tmpTime = _deviceTime.Value;
                    w.Write((_tmpTime - UnixEpoch).TotalSeconds);
                }
            }
            catch (Exception e)
            {
                var window = new AppLib.ModalDialogs.ErrorWindow();
                window.ShowDialog(_window, LnApp.AppName, e.ToString());
                return;
            }

            // The repository reads the time from this file; SetTimeDone runs when it reports the
            // result.
            _repository.SaveTimeToDevice(SetTimeDone, tmpFile);
        }

        private void LoadTime()
        {
            // The callback ignores the result and only resets the command; ActualDeviceTime is
            // updated from the repository in infoRepoChanged.
            _repository.LoadTimeFromDevice((object snder, RepositoryResultEventArgs res) =>
            {
                _GetTimeFromDevice.Reset();
            });
        }

        private void SetTimeDone(object sender, RepositoryResultEventArgs value)
        {
            // A failed save shows no message, but the command is still reset and WPF is asked to
            // re-evaluate CanExecute so the buttons re-enable.
            if (value.Success)
            {
                ActualDeviceTime = _tmpTime;
                SuccessWindow.ShowDialogStaticAsync(_window, LnApp.AppName, SharedStrings.Resources.DeviceInfoTimeSetSuccessfully);
            }
            _SaveTimeToDeviceCmd.Reset();
            CommandManager.InvalidateRequerySuggested();
        }

        private DateTime? TimeStampToTime(String timestamp)
        {
            // Example: "3600" gives 01:00 on 1970-01-01 local; text Double.TryParse rejects under
            // the current culture gives null.
            Double value = 0;
            if (Double.TryParse(timestamp, out value) == true)
                return (UnixEpoch.AddSeconds(value));

            return (null);
        }

        private void infoRepoChanged(object sender, RepositoryResultEventArgs e)
        {
            // Failed results leave every property as it is.
            if (e.Success == false)
                return;

            // Values are taken only when the sender is a DeviceInfoRepository; because both
            // password setters write into _repository.DeviceInfo, copying from the same repository
            // writes the values back and raises PropertyChanged.
            var repo = sender as CentralModelLib.Repository.DeviceInfoRepository;
            if (repo != null)
            {
                ActualDeviceTime = repo.DeviceInfo.ActualDeviceTime;
                NewPassword = repo.DeviceInfo.NewPassword;
                CurrentPassword = repo.DeviceInfo.CurrentPassword;
            }
        }
        #endregion
    }
}
