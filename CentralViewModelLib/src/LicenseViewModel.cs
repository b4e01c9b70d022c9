/*
 * Shows license data from a LicenseRepository and writes license files to the device. The context
 * menu command only raises SaveToDeviceEvent; the actual write happens when SaveToDevice is called
 * with a file name, and the result is reported in an error or information dialog. GetFile checks a
 * license file and reads its lines. Repository changes refresh AllowedImsiNumbers.
 */
using AppLib;
using AppLib.ModalDialogs;
using CentralModelLib.Repository;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace CentralViewModelLib
{
    public class LicenseViewModel : ViewModelBase
    {
        #region fields

        private LicenseRepository _repo;

        private Window _window;

        /// <summary>
        /// A null or empty value from the repository is shown as the "not limited" text.
        /// </summary>
        public string AllowedImsiNumbers {
            get
            {
                return string.IsNullOrEmpty(_repo.License.AllowedImsiNumbers) ?
                    SharedStrings.Resources.LicenseNotLimited : _repo.License.AllowedImsiNumbers;
            }
        }
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        #endregion fields

        #region Events

        public event Action SaveToDeviceEvent;

        #endregion Events

        #region Constructor
        /// <param name="window"></param>
        /// <param name="repo"></param>
        public LicenseViewModel(Window window, LicenseRepository repo)
        {
            // make sure repository isn't null
            if (repo == null)
                throw new ArgumentNullException("repo cannot be null");

            _repo = repo;

            _window = window;

            ContextMenuItems = new ObservableCollection<ContextMenuItem>();

            ContextMenuItems.Add(new ContextMenuItem { Content = SharedStrings.Resources.LicenseWriteToDevice, StringIcon = "\uE11C",
                Command = new RelayCommand(param => Save(), "WriteLicense") });

            _repo.RepoChanged += new EventHandler<RepositoryResultEventArgs>(repo_RepoChanged);
        }
        #endregion Constructor

        /// <summary>
        /// Starts a device load with a callback that ignores the result.
        /// </summary>
        private void LoadFromDevice()
        {
            _repo.LoadFromDevice((object o, RepositoryResultEventArgs e) =>
            {
            });
        }

        /// <summary>
        /// Fills lines only when the check returns Ok, so the caller's array is otherwise left as
        /// it was; serialNumber is set by the repository check.
        /// </summary>
        public CheckLicenseResult GetFile(string fileName, ref string[] lines, ref string serialNumber)
        {
            CheckLicenseResult result = _repo.CheckLicenceFile(fileName, ref serialNumber);
            if (result == CheckLicenseResult.Ok)
                lines = _repo.GetLicenceFile(fileName);
            return result;
        }

        public void SaveToDevice(string fileName)
        {
            // The dialogs are owned by the window passed to the constructor.
            _repo.SaveToDevice(fileName, (object o, RepositoryResultEventArgs e) =>
            {
                if (!e.Success)
                    ErrorWindow.ShowDialogStatic(_window, LnApp.AppName, (string)SharedStrings.Resources.LicenseWasNotSaved,
                                        (string)SharedStrings.Resources.LicenseWasNotSavedSugg);
                else
                {
                    InformationWindow window = new InformationWindow();
                    window.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.LicenseWasSaved, SharedStrings.Resources.LicenseWasSavedSugg);
                }
            });
        }

        /// <summary>
        /// When nothing is subscribed to SaveToDeviceEvent, the command does nothing.
        /// </summary>
        private void Save()
        {
            if (SaveToDeviceEvent != null)
            {
                SaveToDeviceEvent();
            }
        }

        private void repo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            OnPropertyChanged("AllowedImsiNumbers");
        }
    }
}
