/*
 * Shows bus log rows in a list and offers three context-menu commands: read logs from the
 * connected device, load them from a file, and save them to a file. Each command only asks the
 * repository to act, and the visible Logs list is rebuilt whenever the repository raises
 * RepoChanged with success. Row view models fill their twenty string columns by reflection,
 * matching each IndexProperty attribute to a position in the row's Values. A failed file load or
 * save is reported in an error dialog, and cancelling a file dialog does nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Microsoft.Win32;

using AppLib;
using CentralModelLib.Repository;
using CentralModelLib.Model;
using AppLib.ModalDialogs;

namespace CentralViewModelLib.LnBusLogs
{
    /// <summary>
    /// One display row; each property's IndexProperty number is the position in the row's Values
    /// that it is read from, so changing an attribute number changes which value that column shows.
    /// </summary>
    public class LnBusLogsRowViewModel
    {
        [IndexProperty(0)]
        public string unit { get; set; }
        [IndexProperty(1)]
        public string line { get; set; }
        [IndexProperty(2)]
        public string addr { get; set; }
        [IndexProperty(3)]
        public string txpkt { get; set; }
        [IndexProperty(4)]
        public string txbytes { get; set; }
        [IndexProperty(5)]
        public string rxpkt { get; set; }
        [IndexProperty(6)]
        public string rxbytes { get; set; }
        [IndexProperty(7)]
        public string E_crc { get; set; }
        [IndexProperty(8)]
        public string E_bufovf { get; set; }
        [IndexProperty(9)]
        public string E_break { get; set; }
        [IndexProperty(10)]
        public string E_frame { get; set; }
        [IndexProperty(11)]
        public string E_noise { get; set; }
        [IndexProperty(12)]
        public string E_overrun { get; set; }
        [IndexProperty(13)]
        public string txreq { get; set; }
        [IndexProperty(14)]
        public string rxreq { get; set; }
        [IndexProperty(15)]
        public string  E_txreq { get; set; }
        [IndexProperty(16)]
        public string E_txretry { get; set; }
        [IndexProperty(17)]
        public string E_drop_req { get; set; }
        [IndexProperty(18)]
        public string E_drop_resp { get; set; }
        [IndexProperty(19)]
        public string E_drop_ack { get; set; }

        /// <summary>
        /// Walks every public property and, for each IndexProperty attribute on it, assigns
        /// row.Values at that index. For example, addr receives Values[2] and E_drop_ack receives
        /// Values[19], so Values must reach index 19; properties without the attribute are left
        /// unset.
        /// </summary>
        public LnBusLogsRowViewModel(LnBusLogRow row)
        {
            System.Reflection.PropertyInfo[] pi = this.GetType().GetProperties();
            for (int i = 0; i < pi.Length; i++)
            {
                foreach (object o in pi[i].GetCustomAttributes(false))
                {
                    if (o is IndexPropertyAttribute)
                    {
                        pi[i].SetValue(this, row.Values[((IndexPropertyAttribute)o).Index], null);
                    }
                }
            }       
        }        
    }

    public class LnBusLogsViewModel : ViewModelBase
    {
        #region Fields

        #endregion

        #region Properties

        private LnBusLogsRepository _repo;
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }
        public ObservableCollection<LnBusLogsRowViewModel> Logs { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// window parents the file and error dialogs, lnMain decides whether the read command is
        /// enabled, and repo does all loading and saving.
        /// </summary>
        public LnBusLogsViewModel(Window window, LnMain lnMain, LnBusLogsRepository repo)
            : base()
        {
            this.ContextMenuItems = new ObservableCollection<ContextMenuItem>();
            this.ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = SharedStrings.Resources.MainMenuReadLogs,
                StringIcon = "\uE118",
                Command = new RelayCommand(a =>
                {
                    // Enabled only while lnMain reports a connection; Logs is filled through
                    // RepoChanged, not by this call.
                    repo.LoadFromDevice(null);
                    
                }, b => lnMain.IsConnected, "ReadLogs")
            });
            this.ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = SharedStrings.Resources.MainMenuOpenLogs,
                StringIcon = "\uE1A5",
                Command = new RelayCommand(a =>
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = SharedStrings.Resources.MainMenuLnBusLogsSaveFilter;
                    // ShowDialog returns true only when the user confirms a file, so cancelling
                    // leaves the logs as they are.
                    if (ofd.ShowDialog(window) == true)
                    {
                        // A false result from the repository shows an error whose suggestion text
                        // includes the chosen file name.
                        if (!repo.LoadFromFile(ofd.FileName))
                        {
                            ErrorWindow.ShowDialogStatic(window, LnApp.AppName,
                                SharedStrings.Resources.MainMenuLnBusLogsOpenError,
                                string.Format(SharedStrings.Resources.MainMenuLnBusLogsOpenErrorSugg,
                                    ofd.FileName));
                        }
                    }
                }, "OpenLogs")
            });
            this.ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = SharedStrings.Resources.MainMenuSaveLogs,
                StringIcon = "\uE105",
                Command = new RelayCommand(a =>
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = SharedStrings.Resources.MainMenuLnBusLogsSaveFilter;
                    if (sfd.ShowDialog(window) == true)
                    {
                        // A failed save shows an error dialog; unlike the open case, the file name
                        // is not put into the message.
                        if (!repo.SaveToFile(sfd.FileName))
                        {
                            ErrorWindow.ShowDialogStatic(window, LnApp.AppName,
                                SharedStrings.Resources.MainMenuLnBusLogsSaveError,
                                SharedStrings.Resources.MainMenuLnBusLogsSaveErrorSugg);
                        }
                    }
                }, "LogsSaveToFile")
            });
                        
            this.Logs = new ObservableCollection<LnBusLogsRowViewModel>();
            repo.RepoChanged += repo_RepoChanged;
            this._repo = repo;
        }

        #endregion

        #region Methods
        /// <summary>
        /// On success the list is cleared and refilled from the repository rows starting at index
        /// 1, so the first row is never shown; an unsuccessful event leaves the current list
        /// unchanged.
        /// </summary>
        void repo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            if (e.Success)
            {
                this.Logs.Clear();
                for (int i = 1; i < _repo.Rows.Count; i++ )
                    this.Logs.Add(new LnBusLogsRowViewModel(_repo.Rows[i]));
            }
        }
        #endregion
    }
}
