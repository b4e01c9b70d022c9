/*
 * Builds and maintains the two-level navigation menu of the main window, and exposes it to data
 * binding along with the current selection and a connect/disconnect toggle. BuildMainMenu reads
 * two inputs to decide which top-level groups MenuItems holds: the ServiceMode flag and
 * LnMain.IsConnected. LnMain disconnect events rebuild the menu. Nothing in this class rebuilds it
 * on connect or when ServiceMode changes, so a caller must invoke BuildMainMenu. Navigate and
 * GetPage search the second level by HeaderKey, and selecting a second-level item raises
 * SelectedItemChanged with the new and old keys.
 */
using AppLib;
using CentralModelLib;
using CentralModelLib.Repository;
using CentralViewLib;
using CentralViewLib.Cfg;
using CentralViewLib.DeviceInfo;
using SharedStrings;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ServisMan
{
    public class MainMenuViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        LnMain _lnMain;
        MainWindowRepository _repository;

        /// <summary>
        /// The current top-level groups are held so that later BuildMainMenu calls can remove the
        /// exact instances they added earlier.
        /// </summary>
        private NewMenuItem configNewMenuItem;
        private NewMenuItem diNewMenuItem;
        private NewMenuItem ssNewMenuItem;
        private bool _serviceMode;

        /// <summary>
        /// Only BuildMainMenu reads this, so setting it changes nothing until the next
        /// BuildMainMenu call. The constructor's first build always runs with it false.
        /// </summary>
        public bool ServiceMode
        {
            get { return _serviceMode; }
            set { _serviceMode = value; }
        }

        public MainMenuViewModel(LnMain lnMain, MainWindowRepository repository, Action<object> Connect, Action<object> Disconnect)
        {
            _lnMain = lnMain;

            // A disconnect started by the host and one started by the user go to the same handler,
            // which rebuilds the menu for the disconnected state.
            _lnMain.DisconnectedByHost += new AppLib.LnMain.DisconnectedHandler(_lnMain_DisconnectedByUser);
            _lnMain.DisconnectedByUser += new AppLib.LnMain.DisconnectedHandler(_lnMain_DisconnectedByUser);
            _lnMain.ConnectingCompleted += new AppLib.LnMain.ConnectingCompletedHandler(_lnMain_ConnectingCompleted);

            _menuItems = new ObservableCollection<NewMenuItem>();
            _repository = repository;
            // The first build runs before any caller could set ServiceMode, so it uses the
            // non-service layout. No PropertyChanged subscriber can exist yet, so assigning the
            // commands afterwards changes nothing for bindings.
            BuildMainMenu();

            this._ConnectCmd    = new RelayCommand(Connect);
            this._DisconnectCmd = new RelayCommand(Disconnect);
        }

        private void _lnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
        {
        }

        private void _lnMain_DisconnectedByUser()
        {
            BuildMainMenu();
        }

        /// <summary>
        /// Looks for the first second-level item whose HeaderKey matches and selects it under its
        /// parent, so SelectedItemChanged reports its HeaderKey. Returns null if nothing matches.
        /// </summary>
        public Page Navigate(string headerKey)
        {
            foreach (NewMenuItem mip in _menuItems)
            {
                foreach (NewMenuItem ml in mip.Items)
                {
                    if (ml.HeaderKey == headerKey)
                    {
                        // Level 1 is set before level 2, so SelectedItemChanged handlers already
                        // see the parent group selected.
                        SelectedMenuItemLevel1 = mip;
                        SelectedMenuItemLevel2 = ml;
                        return ml.Page;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same search as Navigate but leaves the selection and SelectedItemChanged
        /// untouched. Top-level items are never matched, only their children.
        /// </summary>
        public Page GetPage(string headerKey)
        {
            foreach (NewMenuItem mip in _menuItems)
            {
                foreach (NewMenuItem ml in mip.Items)
                {
                    if (ml.HeaderKey == headerKey)
                        return ml.Page;
                }
            }

            return null;
        }

        private NewMenuItem _SelectedMenuItemLevel1;
        private NewMenuItem _SelectedMenuItemLevel2;

        public event Action<string, string> SelectedItemChanged;

        public NewMenuItem SelectedMenuItemLevel1
        {
            get { return _SelectedMenuItemLevel1; }
            set { _SelectedMenuItemLevel1 = value; OnPropertyChanged("SelectedMenuItemLevel1"); }
        }

        public NewMenuItem SelectedMenuItemLevel2
        {
            get { return _SelectedMenuItemLevel2; }
            set
            {
                // The old value is kept so the event can report both keys. For example, moving
                // from MainMenuParametres to MainMenuDeviceInfo invokes handlers with
                // ("MainMenuDeviceInfo", "MainMenuParametres"). Either key is null when its item
                // is null, and the event fires even when the same item is set again.
                var temp = _SelectedMenuItemLevel2;
                _SelectedMenuItemLevel2 = value;
                OnPropertyChanged("SelectedMenuItemLevel2");

                if (SelectedItemChanged != null)
                    SelectedItemChanged.Invoke(SelectedMenuItemLevel2?.HeaderKey, temp?.HeaderKey);
            }
        }

        private RelayCommand _ConnectCmd;
        private RelayCommand _DisconnectCmd;

        /// <summary>
        /// On every read this chooses between the two commands passed to the constructor, using
        /// LnMain's live state rather than the IsConnected property below.
        /// </summary>
        public RelayCommand ConnectDisconnectTextCmd
        {
            get { return IsConnectedFunc() ? _DisconnectCmd : _ConnectCmd; }
        }

        public string ConnectDisconnectText
        {
            get { return IsConnectedFunc() ? Resources.MainMenuDisconnectDevice : Resources.MainMenuConnectDevice; }
        }

        public string ConnectDisconnectStringIcon
        {
            get { return IsConnectedFunc() ? "\uE112" : "\uE111"; }
        }

        /// <summary>
        /// This is a stored flag set from outside; nothing in this class reads it or keeps it in
        /// step with LnMain.IsConnected.
        /// </summary>
        private bool _IsConnected;
        public bool IsConnected
        {
            get
            {
                return _IsConnected;
            }
            set
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        private object _dataContextMenuItems;
        public object DataContextMenuItems
        {
            get { return _dataContextMenuItems; }
            set
            {
                // The comparison is by reference, so PropertyChanged fires only when a different
                // object is assigned.
                if (_dataContextMenuItems != value)
                {
                    _dataContextMenuItems = value;
                    OnPropertyChanged("DataContextMenuItems");
                }

            }
        }

        /// <summary>
        /// Safe to call repeatedly. The configuration item is added only once because
        /// AddConfigMenuItems checks for null first. Device and message items are recreated on each
        /// connected call, in place of those of an earlier connected call.
        /// </summary>
        public void BuildMainMenu()
        {
            // These three properties have no stored value and are derived from LnMain, so bindings
            // refresh them only when notified.
            OnPropertyChanged("ConnectDisconnectTextCmd");
            OnPropertyChanged("ConnectDisconnectText");
            OnPropertyChanged("ConnectDisconnectStringIcon");

            if (_serviceMode)
            {
                // In service mode while connected, the configuration group is taken out and the
                // device group is rebuilt holding only the firmware upgrade page.
                if (_lnMain.IsConnected)
                {
                    if (configNewMenuItem != null)
                        _menuItems.Remove(configNewMenuItem);
                    configNewMenuItem = null;

                    // Remove on an absent or null item returns false without changing the
                    // collection, so the first connected build needs no null check.
                    _menuItems.Remove(diNewMenuItem);
                    diNewMenuItem = new NewMenuItem(Resources.MainMenuDevice, "MainMenuDevice", null);
                    diNewMenuItem.Items.Clear();
                    diNewMenuItem.Items.Add(new NewMenuItem(Resources.MainMenu2UpgradeFw, "MainMenuUpgradeFw", typeof(UpgradeFwView)));
                    _menuItems.Add(diNewMenuItem);
                }
                else
                {
                    // In service mode while disconnected, the device group goes and the
                    // configuration group returns, appended after whatever groups remain.
                    if (diNewMenuItem != null)
                        _menuItems.Remove(diNewMenuItem);
                    diNewMenuItem = null;
                    AddConfigMenuItems();
                }
            }
            else
            {
                // Outside service mode the configuration group is ensured on every build; since it
                // is added at the first build, it precedes the groups appended below.
                AddConfigMenuItems();

                // When connected, the old message and device groups are removed and fresh ones
                // appended. After the first connected build the menu order is therefore
                // configuration, user messages, device.
                if (_lnMain.IsConnected)
                {
                    _menuItems.Remove(ssNewMenuItem);
                    _menuItems.Remove(diNewMenuItem);
                    ssNewMenuItem = new NewMenuItem(Resources.MainMenuUserMsgs, "MainMenuUserMsgs", null);
                    ssNewMenuItem.Items.Add(new NewMenuItem(Resources.MainMenu2Vm, "MainMenuSmallStudio", typeof(SmallStudio)));

                    if (ssNewMenuItem.Items.Count > 0)
                        _menuItems.Add(ssNewMenuItem);

                    diNewMenuItem = new NewMenuItem(Resources.MainMenuDevice, "MainMenuDevice", null);
                    diNewMenuItem.Items.Add(new NewMenuItem(Resources.MainMenu2DeviceInfo, "MainMenuDeviceInfo", typeof(DeviceInfoView)));
                    diNewMenuItem.Items.Add(new NewMenuItem(Resources.MainMenu2UpgradeFw, "MainMenuUpgradeFw", typeof(UpgradeFwView)));

                    if (diNewMenuItem.Items.Count > 0)
                        _menuItems.Add(diNewMenuItem);
                }
                else
                {
                    if (diNewMenuItem != null)
                        _menuItems.Remove(diNewMenuItem);

                    // The user-message repository's Delete runs only when a message group was
                    // shown, which is after a connected build outside service mode.
                    if (ssNewMenuItem != null)
                    {
                        _menuItems.Remove(ssNewMenuItem);
                        _repository.UserMsgRepository.Delete();
                    }

                    ssNewMenuItem = null;
                    diNewMenuItem = null;
                }
            }
        }

        private void AddConfigMenuItems()
        {
            // The null check keeps repeated builds from adding a second configuration group. Only
            // the service-mode connected branch resets the field to null, which lets it be
            // recreated later.
            if (configNewMenuItem == null)
            {
                configNewMenuItem = new NewMenuItem(Resources.MainMenuConfiguration, "MainMenuConfiguration", null);
                configNewMenuItem.Items.Add(new NewMenuItem(Resources.MainMenu2Parametres, "MainMenuParametres", typeof(ConfigurationEditor)));

                if (configNewMenuItem.Items.Count > 0)
                    _menuItems.Add(configNewMenuItem);
            }
        }

        private ObservableCollection<NewMenuItem> _menuItems;
        public ObservableCollection<NewMenuItem> MenuItems
        {
            get { return _menuItems; }
        }

        private bool IsConnectedFunc()
        {
            return _lnMain.IsConnected;
        }

        public event Action<object> ContextMenuPressed;
        /// <summary>
        /// Relays the argument to ContextMenuPressed subscribers and does nothing when none are
        /// attached.
        /// </summary>
        public void OnContextMenuPressed(object obj)
        {
            if (ContextMenuPressed != null)
                ContextMenuPressed(obj);
        }


        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
