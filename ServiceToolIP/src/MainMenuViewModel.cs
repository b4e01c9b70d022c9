/*
 * Keeps a two-level navigation menu of groups whose sub-items carry a page type, and rebuilds it
 * from the connection state that LnMain reports. Each group is held in a field while it is in
 * MenuItems, so a later build can remove it, reuse it or recreate it. Choosing a second-level
 * item, directly or through Navigate, raises SelectedItemChanged with the new and old header keys.
 * The connect/disconnect command, label and icon are worked out from LnMain on every read, and
 * each BuildMainMenu call raises change notifications for them so bindings read them again.
 * Service mode cuts the connected menu down to a Device group that offers only the firmware
 * upgrade.
 */
using AppLib;
using CentralViewModelLib.RealTime;
using pclibCS;
using ServiceToolIP;
using ServiceToolIP.View;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace ServiceToolIP
{
	public class MainMenuViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Its IsConnected value decides the shape of every menu build and the connect/disconnect
        /// bindings, and its disconnect events start a rebuild.
        /// </summary>
        private LnMain _lnMain;
        private MainWindowRepository _repository;
        /// <summary>
        /// Each group field is null while its group is not in _menuItems; protocolLogsNewMenuItem
        /// holds a sub-item of the Logs group, not a top-level group.
        /// </summary>
        private NewMenuItem vmNewMenuItem, configNewMenuItem, diNewMenuItem, 
                                        logsNewMenuItem, protocolLogsNewMenuItem;
        /// <summary>
        /// Both events start with an empty delegate, so they can be raised when nothing has
        /// subscribed.
        /// </summary>
        public event Action<string, string> SelectedItemChanged = delegate { };
        public event Action<object> ContextMenuPressed = delegate { };

        /// <summary>
        /// The setter neither notifies nor rebuilds, so a change shows only at the next
        /// BuildMainMenu call or the next read of ShowRealtimeData.
        /// </summary>
        private bool _serviceMode = false;
        public bool ServiceMode
        {
            get { return _serviceMode; }
            set { _serviceMode = value; }
        }

        /// <summary>
        /// _menuItems is created before BuildMainMenu because the build adds groups to it; Connect
        /// and Disconnect become the actions of the two commands that ConnectDisconnectTextCmd
        /// chooses between.
        /// </summary>
        public MainMenuViewModel(LnMain lnMain, MainWindowRepository repository, Action<object> Connect, Action<object> Disconnect)
        {
            _lnMain = lnMain;
            // A drop by the host and a disconnect by the user reach the same handler, so both
            // rebuild the menu the same way.
            _lnMain.DisconnectedByHost += _lnMain_DisconnectedByUser;
            _lnMain.DisconnectedByUser += _lnMain_DisconnectedByUser;
            _lnMain.ConnectingCompleted += _lnMain_ConnectingCompleted;
            _menuItems = new ObservableCollection<NewMenuItem>();
            _repository = repository;
            BuildMainMenu();
            _ConnectCmd = new RelayCommand(Connect, "Connect");
            _DisconnectCmd = new RelayCommand(Disconnect, "Disconnect");
        }

        private void _lnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
        {
        }

        private void _lnMain_DisconnectedByUser()
        {
            BuildMainMenu();
        }

        /// <summary>
        /// Searches only second-level items in collection order, and the first header-key match
        /// wins. Level1 is set before Level2, so SelectedItemChanged fires once the group is
        /// already selected; when nothing matches, it returns null and leaves the selection as it
        /// was.
        /// </summary>
        public Page Navigate(string headerKey)
        {
            foreach (var item in _menuItems)
            {
                foreach (var item2 in item.Items)
                {
                    if (item2.HeaderKey == headerKey)
                    {
                        SelectedMenuItemLevel1 = item;
                        SelectedMenuItemLevel2 = item2;
                        return item2.Page;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same search as Navigate but leaves both selections unchanged.
        /// </summary>
        public Page GetPage( string headerKey )
        {
            foreach (NewMenuItem menuItem in _menuItems)
            {
                foreach (NewMenuItem subItem in menuItem.Items)
                {
                    if (subItem.HeaderKey == headerKey)
                    {
                        return subItem.Page;
                    }
                }
            }
            return null;
        }

        private NewMenuItem _SelectedMenuItemLevel1;
        public NewMenuItem SelectedMenuItemLevel1
        {
            get { return _SelectedMenuItemLevel1; }
            set 
            {
                _SelectedMenuItemLevel1 = value;
                OnPropertyChanged("SelectedMenuItemLevel1");
            }
        }

        private NewMenuItem _SelectedMenuItemLevel2;
        public NewMenuItem SelectedMenuItemLevel2
        {
            get { return _SelectedMenuItemLevel2; }
            set 
            {
                // The old item is kept before the overwrite so the event can pass the (new, old)
                // header keys, where a null item gives a null key; the event fires even when the
                // same item is set again.
                NewMenuItem oldText = _SelectedMenuItemLevel2;
                _SelectedMenuItemLevel2 = value;
                OnPropertyChanged("SelectedMenuItemLevel2");
                SelectedItemChanged?.Invoke(SelectedMenuItemLevel2 == null ? null : SelectedMenuItemLevel2.HeaderKey, oldText == null ? null : oldText.HeaderKey);
            }
        }


        private RelayCommand _ConnectCmd;
        private RelayCommand _DisconnectCmd;
        /// <summary>
        /// Chosen on every get from LnMain's live state, so bindings see a change only when
        /// BuildMainMenu raises its notification.
        /// </summary>
        public RelayCommand ConnectDisconnectTextCmd
        {
            get
            {
                if (IsConnectedFunc())
                {
                    return _DisconnectCmd; ;
                }
                return _ConnectCmd;     
            }
        }

        public string ConnectDisconnectText
        {
            get
            {
                if (IsConnectedFunc())
                {
                    return SharedStrings.Resources.MainMenuDisconnectDevice;
                }
                return SharedStrings.Resources.MainMenuConnectDevice;
            }
        }

        /// <summary>
        /// Returns one of two icon-font glyph strings, chosen by the same connection test as the
        /// command and the label.
        /// </summary>
        public string ConnectDisconnectStringIcon
        {
            get
            {
                if (IsConnectedFunc())
                {
                    return "\xE112";
                }
                return "\xE111";
            }
        }


        private bool _IsConnected;
        /// <summary>
        /// Set from outside and separate from LnMain.IsConnected; changing it does not raise
        /// ShowRealtimeData, which is notified only by BuildMainMenu.
        /// </summary>
        public bool IsConnected 
        {
            get { return _IsConnected; }
            set 
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }
        /// <summary>
        /// True only when IsConnected is set and service mode is off; for example, a connected
        /// session in service mode gives false.
        /// </summary>
        public bool ShowRealtimeData
        {
            get { return IsConnected && !ServiceMode; }
        }

        private RealTimeDataViewModel _RealTimeData;
        public RealTimeDataViewModel RealTimeData
        {
            get { return _RealTimeData; }
            set
            {
                _RealTimeData = value;
                OnPropertyChanged("RealTimeData");
            }
        }

        private object _dataContextMenuItems;
        public object DataContextMenuItems
        {
            get { return _dataContextMenuItems; }
            set
            {
                // Compares by reference, so setting the same object again raises no notification.
                if (_dataContextMenuItems != value)
                {
                    _dataContextMenuItems = value;
                    OnPropertyChanged("DataContextMenuItems");
                }
            }
        }

        /// <summary>
        /// In normal mode, starting disconnected gives Config then Logs. A connect leaves both in
        /// place and appends UserMsgs and Device, giving Config, Logs, UserMsgs, Device, because
        /// the Logs group already exists and is not added again. A disconnect removes the last two.
        /// </summary>
        public void BuildMainMenu()
        {
            OnPropertyChanged("ConnectDisconnectTextCmd");
            OnPropertyChanged("ConnectDisconnectText");
            OnPropertyChanged("ConnectDisconnectStringIcon");
            OnPropertyChanged("ShowRealtimeData");

            // Service mode returns early, so none of the normal-mode steps below run.
            if (_serviceMode)
            {
                if (_lnMain.IsConnected)
                {
                    if (configNewMenuItem != null)
                    {
                        _menuItems.Remove(configNewMenuItem);
                    }
                    if (logsNewMenuItem != null)
                    {
                        _menuItems.Remove(logsNewMenuItem);
                    }
                    if (vmNewMenuItem != null)
                    {
                        _menuItems.Remove(vmNewMenuItem);
                    }
                    // Clearing the fields makes AddConfigMenuItems and AddLogsMenuItems build
                    // fresh groups at the next disconnected build.
                    vmNewMenuItem = null;
                    configNewMenuItem = null;
                    logsNewMenuItem = null;
                    // The Device group is recreated on every connected build rather than reused; the
                    // one of an earlier build goes first.
                    _menuItems.Remove(diNewMenuItem);
                    diNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuDevice, "MainMenuDevice", null);

                    diNewMenuItem.Items.Clear();

                    diNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenu2UpgradeFw, "MainMenu2UpgradeFw", typeof(CentralViewLib.UpgradeFwView)));

                    _menuItems.Add(diNewMenuItem);


                }
                else
                {
                    // A disconnected service-mode build ends with Config then Logs, created anew
                    // if a connected build had removed them.
                    if (diNewMenuItem != null)
                    {
                        _menuItems.Remove(diNewMenuItem);
                    }
                    diNewMenuItem = null;

                    AddConfigMenuItems();

                    AddLogsMenuItems();

                }
                return;
            }


            // Runs in both states but does nothing once the group exists, so Configuration keeps
            // its first position.
            AddConfigMenuItems();

            if (_lnMain.IsConnected)
            {
                // The groups of an earlier connected build go before they are created again.
                _menuItems.Remove(vmNewMenuItem);
                _menuItems.Remove(diNewMenuItem);

                vmNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuUserMsgs, "MainMenuUserMsgs", null);

                vmNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenu2Vm, "MainMenu2Vm", typeof(CentralViewLib.SmallStudio)));

                if (vmNewMenuItem.Items.Count > 0)
                {
                    _menuItems.Add(vmNewMenuItem); 
                }

                diNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuDevice, "MainMenuDevice", null);

                diNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenu2DeviceInfo, "MainMenu2DeviceInfo", typeof(CentralViewLib.DeviceInfo.DeviceInfoView)));
                diNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenu2UpgradeFw, "MainMenu2UpgradeFw", typeof(CentralViewLib.UpgradeFwView)));

                if (diNewMenuItem.Items.Count > 0)
                {
                    _menuItems.Add(diNewMenuItem);
                }
            }
            else
            {
                // The groups that need a connection go; the null fields make the next connected
                // build create them again.
                if (diNewMenuItem != null)
                {
                    _menuItems.Remove(diNewMenuItem);
                }
                if (vmNewMenuItem != null)
                {
                    _menuItems.Remove(vmNewMenuItem);
                }
                vmNewMenuItem = null;
                diNewMenuItem = null;
            }



            // Runs after the other groups so that, the first time it is created, the Logs group
            // comes after them.
            AddLogsMenuItems();
        }

        /// <summary>
        /// The Logs group is created once and keeps its position; only its protocol-logs sub-item
        /// follows the connection state. The first block ensures logsNewMenuItem is set before the
        /// code below uses it.
        /// </summary>
        private void AddLogsMenuItems()
        {
            if (logsNewMenuItem == null)
            {
                logsNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuLogs, "MainMenuLogs", null);
                logsNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenuLogs, "MainMenu2Logs", typeof(CentralViewLib.LnLogs.LogView)));
                
                if (logsNewMenuItem.Items.Count > 0)
                {
                    _menuItems.Add(logsNewMenuItem);
                }
            }

            if (_lnMain.IsConnected)
            {
                // The new item is stored in protocolLogsNewMenuItem in the same statement so the
                // disconnected branch can find it later; the one of an earlier build goes first.
                logsNewMenuItem.Items.Remove(protocolLogsNewMenuItem);
                logsNewMenuItem.Items.Add(protocolLogsNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuProtocolLogs, "MainMenu2ProtocolLogs", typeof(ProtocolLogs)));
            }
            else
            {
                // The null check skips the removal when no protocol-logs item was added since the
                // last disconnect.
                if (protocolLogsNewMenuItem != null)
                {
                    logsNewMenuItem.Items.Remove(protocolLogsNewMenuItem);
                    protocolLogsNewMenuItem = null;
                }
            }
        }

        /// <summary>
        /// Creates the Configuration group with its two pages only while the field is null, so
        /// repeated calls add it once.
        /// </summary>
        private void AddConfigMenuItems()
        {
            if (configNewMenuItem == null)
            {
                configNewMenuItem = new NewMenuItem(SharedStrings.Resources.MainMenuConfiguration, "MainMenuConfiguration", null);

                configNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.MainMenu2Parametres, "MainMenu2Parametres", typeof(CentralViewLib.Cfg.ConfigurationEditor)));
                configNewMenuItem.Items.Add(new NewMenuItem(SharedStrings.Resources.Notifications, "MainMenuNotifications", typeof(CentralViewLib.Notifications.NotificationsView)));

                if (configNewMenuItem.Items.Count > 0)
                {
                    _menuItems.Add(configNewMenuItem);
                }
            }
        }

        private ObservableCollection<NewMenuItem> _menuItems;
        public ObservableCollection<NewMenuItem> MenuItems
        {
            get { return _menuItems; }
        }

        /// <summary>
        /// Reads LnMain directly, unlike the IsConnected property, which holds whatever was last
        /// set on it.
        /// </summary>
        private bool IsConnectedFunc()
        {
            return _lnMain.IsConnected;
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Public so that callers, and BuildMainMenu, can raise notifications for computed
        /// properties that have no setter.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Passes the argument on to ContextMenuPressed subscribers unchanged.
        /// </summary>
        public void OnContextMenuPressed(object obj)
        {
            ContextMenuPressed?.Invoke(obj);
        }
    }
}
