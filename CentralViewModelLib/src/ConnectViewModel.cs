/*
 * Drives a connect screen where the user picks either a TCP device from an editable tree of groups
 * and devices, or an attached USB device, and then starts a login. The TCP tree lives in the
 * repository as TcpHiearchicalItem models, and the view-facing TcpTreeItemViewModel wrappers are
 * kept in step by the repository events hooked in SetEvents. Passwords go to the view through
 * PasswordChanged and UsbPasswordChanged and come back through SetPassword and SetUsbPassword,
 * with loading flags suppressing the echo. While USB is the chosen type, a DispatcherTimer polls
 * the attached USB devices every two seconds. Connect copies the chosen target and credentials
 * into LnApp.LnMain.LoginContext and calls its Connect; device passwords are stored per Windows
 * user with ProtectedData as Base64 text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using AppLib;
using AppLib.Connect;
using CentralModelLib.Repository;
using pclibCS;
using pclibCS.Connect;
using pclibCS.External;


namespace CentralViewModelLib
{
    /// <summary>
    /// Call SetEvents after construction so the TCP tree and USB list get filled, and call
    /// DisposeEvents when finished with the view model, which also stops USB polling.
    /// </summary>
    public class ConnectViewModel : ViewModelBase
    {
        #region Private Members

        readonly ConnectTcpRepository _tcpRepository;
        readonly ConnectRepository _repository;
        private readonly ConnectUsbRepository _usbRepository;
        readonly ConfigurationRepository _configRepository;
        readonly Window _window;
        /// <summary>
        /// Built in the constructor but not started; StartUsbDetection and StopUsbDetection turn it
        /// on and off as the connect type changes.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer _timer;
        UsbListItemViewModel _selectedUsbListItem;
        /// <summary>
        /// True only while _usbRepository_Loaded pushes the stored USB password to the view, so
        /// that SetUsbPassword ignores the view echoing it back.
        /// </summary>
        bool _usbRepositoryLoading;
        /// <summary>
        /// True only while OnSetPassword raises PasswordChanged, so that SetPassword ignores the
        /// view echoing the pushed value back.
        /// </summary>
        bool _tcpPasswordLoading;
        /// <summary>
        /// Holds only the top-level wrappers; nested wrappers sit in the Items of their parent
        /// wrapper.
        /// </summary>
        readonly ObservableCollection<TcpTreeItemViewModel> _TcpTreeItems;
        /// <summary>
        /// The multi-selection, which is separate from SelectedTcpTreeItem; CanConnect requires
        /// exactly one entry here, and Delete and CanDelete work on all of them.
        /// </summary>
        readonly ObservableCollection<TcpTreeItemViewModel> _SelectedTcpTreeItems = new ObservableCollection<TcpTreeItemViewModel>();
        /// <summary>
        /// Used only for the IsConnecting check in Connect; the connection itself goes through
        /// LnApp.LnMain.
        /// </summary>
        readonly LnMain _lnMain;

        #region Commands
        
        readonly RelayCommand _connectCmd;
        RelayCommand _addNewGroupCmd;
        RelayCommand _addNewDeviceCmd;
        RelayCommand _deleteCmd;
        RelayCommand _backCmd;
        
        #endregion

        /// <summary>
        /// Receives the selected device wrapper's Password getter value, or null when a group or
        /// nothing is selected.
        /// </summary>
        public event Action<string> PasswordChanged;
        public event Action<string> UsbPasswordChanged;
        #endregion

        #region Tcp Properties

        public ObservableCollection<TcpTreeItemViewModel> TcpTreeItems
        {
            get { return _TcpTreeItems; }
        }

        #region IsUsbSelected
        /// <summary>
        /// IsUsbSelected and IsTcpSelected read and write the same _connect.Type, so setting one
        /// changes the other. This setter also starts or stops USB polling.
        /// </summary>
        public bool IsUsbSelected
        {
            get
            {
                return _repository._connect.Type == ConnectType.Usb;
            }
            set
            {
                _repository._connect.Type = value ? ConnectType.Usb : ConnectType.Tcp; ;
                OnIsSelectedChanged();
            }
        }
        #endregion

        #region IsTcpSelected
        /// <summary>
        /// The setter pushes the selected item's password to the view again and leaves the timer
        /// alone; ticks do nothing while TCP is selected because _timer_Tick checks IsUsbSelected.
        /// </summary>
        public bool IsTcpSelected
        {
            get
            {
                return _repository._connect.Type == ConnectType.Tcp;
            }
            set
            {
                _repository._connect.Type = value ? ConnectType.Tcp : ConnectType.Usb; 
                ReloadPassword();
            }
        }
        #endregion

        public ObservableCollection<TcpTreeItemViewModel> SelectedTcpTreeItems
        {
            get { return _SelectedTcpTreeItems; }
        }

        #region SelectedTcpTreeItem
        TcpTreeItemViewModel _SelectedTcpTreeItem;
        /// <summary>
        /// The setter saves the name of a device into SelectedItemName, which lets InitItems select
        /// it again after a reload. Null and groups leave the saved name unchanged. IsItemSelected
        /// is assigned before IsDeviceItemSelected because the second reads the first.
        /// </summary>
        public TcpTreeItemViewModel SelectedTcpTreeItem
        {
            get { return _SelectedTcpTreeItem; }
            set
            {
                _SelectedTcpTreeItem = value;
                if (value != null && !(value is TcpTreeGroupItemViewModel))
                {
                    _tcpRepository.ConnectTcp.SelectedItemName = value.Name;
                }
                OnPropertyChanged("SelectedTcpTreeItem");
                IsItemSelected = value != null;
                IsDeviceItemSelected = IsItemSelected && value is TcpTreeDeviceItemViewModel;
                OnPropertyChanged("IsTcpSavePassword");
                OnSetPassword(value);
            }
        }
        #endregion
        #endregion

        #region Usb Properties

        #region IsUsbSavePasswordEnabled
        /// <summary>
        /// Disabled when two or more USB devices are attached; the IsUsbSavePassword getter reports
        /// false in the same case.
        /// </summary>
        public bool IsUsbSavePasswordEnabled
        {
            get
            {
                return UsbDevices.Count <= 1;
            }
        }
        #endregion

        #region IsUsbSavePassword
        /// <summary>
        /// Reports false when there is no USB repository or when more than one device is attached,
        /// whatever the stored flag says. Connect relies on this and clears the stored USB password
        /// in those cases.
        /// </summary>
        public bool IsUsbSavePassword
        {

            get
            {
                if (_usbRepository == null || UsbDevices.Count > 1)
                {
                    return false;
                }
                return _usbRepository.ConnectUsb.IsSavePassword; 
            }
            set
            {
                if (_usbRepository.ConnectUsb.IsSavePassword != value)
                {
                    _usbRepository.ConnectUsb.IsSavePassword = value;
                    OnPropertyChanged("IsUsbSavePassword");
                }
            }
        }
        #endregion
        #endregion

        #region TCP Properties
        #region IsTcpSavePassword
        /// <summary>
        /// Reports false unless a device item is selected. The setter goes through the same cast,
        /// so it only applies while a device is selected.
        /// </summary>
        public bool IsTcpSavePassword
        {
            get
            {
                if (!(SelectedTcpTreeItem is TcpTreeDeviceItemViewModel))
                {
                    return false;
                }
                return (SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword; 
            }
            set
            {
                if ((SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword != value)
                {
                    (SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword = value;
                    OnPropertyChanged("IsTcpSavePassword");
                }
            }
        }
        #endregion
        #endregion

        #region General Propterties

        #region ActivateMonitor
        /// <summary>
        /// Raises the change notification only when the value actually changes.
        /// </summary>
        public bool ActivateMonitor
        {
            get
            {
                return _repository._connect.ActivateMonitor;
            }
            set
            {
                if (_repository._connect.ActivateMonitor == value)
                {
                    return;
                }
                _repository._connect.ActivateMonitor = value;
                OnPropertyChanged("ActivateMonitor");
            }
        }
        #endregion

        #region AddressHistory
        /// <summary>
        /// Returns the repository's list itself; Connect adds entries to it through AddHistoryItem.
        /// </summary>
        public List<AddressHistoryItem> AddressHistory
        {
            get
            {
                return _tcpRepository.ConnectTcp.AddressHistory;
            }
        }
        #endregion

        #region IsItemSelected
        bool _isItemSelected;

        public bool IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }
        #endregion

        #region IsDeviceItemSelected
        bool _isDeviceItemSelected;

        public bool IsDeviceItemSelected
        {
            get { return _isDeviceItemSelected; }
            set
            {
                _isDeviceItemSelected = value;
                OnPropertyChanged("IsDeviceItemSelected");
            }
        }
        #endregion

        #region UsbUsername
        public string UsbUsername
        {
            get 
            {
                if (_usbRepository == null)
                {
                    return null;
                }
                return _usbRepository.ConnectUsb.Username; 
            }
            set 
            {
                if (_usbRepository != null)
                {
                    _usbRepository.ConnectUsb.Username = value;
                }
                OnPropertyChanged("UsbUsername");
    
            }
        }
        #endregion

        #region IsMoreUsbDevices
        public bool IsMoreUsbDevices
        {
            get
            {
                return UsbDevices.Count > 1;
            }
        }
        #endregion

        #region UsbDevices
        public ObservableCollection<UsbListItemViewModel> UsbDevices { get; private set; }
        #endregion

        #region SelectedUsbListItem
        public UsbListItemViewModel SelectedUsbListItem
        {
            get { return _selectedUsbListItem; }
            set
            {
                _selectedUsbListItem = value;
                OnPropertyChanged("SelectedUsbListItem");
            }
        } 
        #endregion
        #endregion

        #region Public Properties

        #region IsAdvancedSettingsChecked
        /// <summary>
        /// Reads false when there is no TCP repository, and the setter ignores assignments in that
        /// case.
        /// </summary>
        public bool IsAdvancedSettingsChecked
        {
            get
            {
                return _tcpRepository != null && _tcpRepository.ConnectTcp.AdvancedSettings;
            }
            set
            {
                if (_tcpRepository != null)
                {
                    _tcpRepository.ConnectTcp.AdvancedSettings = value;
                    OnPropertyChanged("IsAdvancedSettingsChecked");
                }
            }
        }
        #endregion

        #region NewDeviceAdded
        string _addNewDeviceString;
        public string AddNewDeviceString
        {
            get { return _addNewDeviceString; }
            set
            {
                _addNewDeviceString = value;
                OnPropertyChanged("AddNewDeviceString");
            }
        }
        #endregion

        public string PasswordToolTip { get; set; }
        public string IpAddressToolTip { get; set; }
        public string PortToolTip { get; set; }
        public string ConnToolTip { get; set; }
        public string HeaderString { get; set; }
        public bool IsTcpUsernameVisible { get; set; }
        public bool IsActivateMonitoringVisible { get; set; }
        #endregion

        /// <summary>
        /// Moves the dragged items in the model tree only; the wrappers follow through whatever
        /// events the repository raises. Each item is first detached from its parent's Items, or
        /// from the root list. With "inside" it becomes a child of target, or a root item when
        /// target is null. Any other location makes it a sibling of target: it goes into target's
        /// parent, or into the root list when target is top-level or null. Items are appended at
        /// the end of the list. For example, dropping a device "before" a top-level group appends
        /// it to the root list.
        /// </summary>
        public void SetNewParent(TcpTreeItemViewModel target, List<Object> items, string location)
        {
            TcpHiearchicalItem tcpParent = target != null ? target._Item : null;

            foreach (var tcpItem in items.Cast<TcpTreeItemViewModel>().Select(tree => tree._Item))
            {
                if (tcpItem.Parent != null)
                {
                    tcpItem.Parent.Items.Remove(tcpItem);
                }
                else
                {
                    _tcpRepository.ConnectTcp.Items.Remove(tcpItem);
                }

                if (location == "inside")
                {
                    if (tcpParent != null)
                    {
                        tcpItem.Parent = tcpParent;
                        tcpParent.Items.Add(tcpItem);
                    }
                    else
                    {
                        tcpItem.Parent = null;
                        _tcpRepository.ConnectTcp.Items.Add(tcpItem);
                    }
                }
                else
                {
                    if (tcpParent != null && tcpParent.Parent != null)
                    {
                        tcpItem.Parent = tcpParent.Parent;
                        tcpParent.Parent.Items.Add(tcpItem);
                    }
                    else
                    {
                        tcpItem.Parent = null;
                        _tcpRepository.ConnectTcp.Items.Add(tcpItem);
                    }

                }
            }

        }

        #region Commands

        public ICommand ConnectCmd
        {
            get { return _connectCmd; }
        }

        public ICommand AddNewGroupCmd
        {
            get { return _addNewGroupCmd; }
        }

        public ICommand AddNewDeviceCmd
        {
            get { return _addNewDeviceCmd; }
        }

        public ICommand DeleteCmd
        {
            get { return _deleteCmd; }
        }

        public RelayCommand BackCmd { get { return _backCmd; } set { _backCmd = value; } }
        #endregion

        /// <summary>
        /// Only connectRepository is required; the other repositories may be null, and several
        /// members check for that. Connect and Delete are guarded by CanConnect and CanDelete,
        /// while the two add commands have no guard. The timer interval is two seconds.
        /// </summary>
        public ConnectViewModel(Window window, LnMain lnMain, ConnectRepository connectRepository, ConnectTcpRepository tcpRepository, ConnectUsbRepository usbRepository, ConfigurationRepository configRepository)
        {
            if (connectRepository == null)
            {
                throw new ArgumentNullException("connectRepository");
            }

            _usbRepositoryLoading = false;
            _TcpTreeItems = new ObservableCollection<TcpTreeItemViewModel>();
            UsbDevices = new ObservableCollection<UsbListItemViewModel>();
            _tcpRepository = tcpRepository;
            _repository = connectRepository;
            _usbRepository = usbRepository;
            _configRepository = configRepository;
            IsTcpUsernameVisible = true;
            IsActivateMonitoringVisible = false;
            _connectCmd = new RelayCommand(Connect, CanConnect, "Connect");
            _deleteCmd = new RelayCommand(Delete, CanDelete, "Delete"); ;
            _addNewGroupCmd = new RelayCommand(AddNewGroup, "AddNewGroup"); ;
            _addNewDeviceCmd = new RelayCommand(AddNewDevice, "AddNewDevice"); ;
            _timer = new System.Windows.Threading.DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 2);
            _timer.Tick += _timer_Tick;
            _window = window;

            _lnMain = lnMain;
            AddNewDeviceString = SharedStrings.Resources.ConnectViewNewDevice;
            IpAddressToolTip = SharedStrings.Resources.AppLib_ConnectView_ConnAddressTip;
            PortToolTip = SharedStrings.Resources.AppLib_ConnectView_ConnPortTip;
            ConnToolTip = SharedStrings.Resources.AppLib_ConnectView_ConnBtnTip;

        }

        /// <summary>
        /// Every call adds another handler to each event, so pair each call with one DisposeEvents
        /// call.
        /// </summary>
        public void SetEvents()
        {
            if (_tcpRepository != null)
            {
                _tcpRepository.ItemRemoved += _tcpRepository_ItemRemoved;
                _tcpRepository.NewDeviceItemAdded += _tcpRepository_NewDeviceItemAdded;
                _tcpRepository.NewGroupItemAdded += _tcpRepository_NewGroupItemAdded;
                _tcpRepository.Loaded += _tcpRepository_Loaded;
            }

            if (_usbRepository != null)
            {
                _usbRepository.Loaded += _usbRepository_Loaded;
            }
        }

        /// <summary>
        /// Removes the handlers added by SetEvents and stops the USB timer, which might otherwise
        /// keep ticking.
        /// </summary>
        public void DisposeEvents()
        {
            if (_tcpRepository != null)
            {
                _tcpRepository.ItemRemoved -= _tcpRepository_ItemRemoved;
                _tcpRepository.NewDeviceItemAdded -= _tcpRepository_NewDeviceItemAdded;
                _tcpRepository.NewGroupItemAdded -= _tcpRepository_NewGroupItemAdded;
                _tcpRepository.Loaded -= _tcpRepository_Loaded;
            }

            if (_usbRepository != null)
            {
                _usbRepository.Loaded -= _usbRepository_Loaded;
            }

            StopUsbDetection();
        }

        /// <summary>
        /// Called by the view when the user edits the TCP password. The guard stops the value
        /// pushed by OnSetPassword from being encrypted back over the stored password. Edits made
        /// while a group is selected are dropped.
        /// </summary>
        public void SetPassword(string pwd)
        {
            if (_tcpPasswordLoading)
            {
                return;
            }
            if (SelectedTcpTreeItem is TcpTreeDeviceItemViewModel)
            {
                (SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Password = pwd;
            }
        }

        /// <summary>
        /// Ignored while _usbRepository_Loaded is pushing the stored password to the view.
        /// </summary>
        public void SetUsbPassword(string pwd)
        {
            if (_usbRepositoryLoading)
            {
                return;
            }
            _usbRepository.ConnectUsb.Password = pwd;
        }

        private void ReloadPassword()
        {
            OnSetPassword(SelectedTcpTreeItem);
        }

        /// <summary>
        /// Starting runs one tick right away, so the device list fills without waiting for the
        /// first interval.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            if (IsUsbSelected)
            {
                StartUsbDetection();
            }
            else
            {
                StopUsbDetection();
            }
        }

        private void OnUsbPasswordChanged(string value)
        {
            if (UsbPasswordChanged != null)
            {
                UsbPasswordChanged(value);
            }
        }
        /// <summary>
        /// The flag is raised around the push so the view's echo is ignored. Polling is then
        /// started or stopped to match the connect type that was just loaded.
        /// </summary>
        void _usbRepository_Loaded()
        {
            _usbRepositoryLoading = true;
            OnUsbPasswordChanged(_usbRepository.ConnectUsb.Password);
            OnIsSelectedChanged();
            _usbRepositoryLoading = false;
        }

        /// <summary>
        /// Walks the model tree depth-first and wraps parents before their children, which
        /// AddNewItem needs because it looks up the parent wrapper. Each item whose name equals the
        /// saved SelectedItemName becomes the selection, so with duplicate names the last one
        /// visited wins.
        /// </summary>
        void InitItems(List<TcpHiearchicalItem> items)
        {
            foreach (var item in items)
            {
                var tcpTreeItem = AddNewItem(item);
                if (tcpTreeItem.Name == _tcpRepository.ConnectTcp.SelectedItemName)
                {
                    SelectedTcpTreeItem = tcpTreeItem;
                    if (!SelectedTcpTreeItems.Contains(SelectedTcpTreeItem))
                    {
                        SelectedTcpTreeItems.Add(SelectedTcpTreeItem);
                    }
                }
                if (item.Items.Count > 0)
                {
                    InitItems(item.Items);
                }
            }
        }


        /// <summary>
        /// Does nothing without subscribers. The try/finally resets the loading flag even if a
        /// handler throws, so later edits are not ignored.
        /// </summary>
        private void OnSetPassword(TcpTreeItemViewModel value)
        {
            if (PasswordChanged != null)
            {
                _tcpPasswordLoading = true;
                try
                {
                    PasswordChanged(value is TcpTreeDeviceItemViewModel ? (value as TcpTreeDeviceItemViewModel).Password : null);
                }
                finally
                {
                    _tcpPasswordLoading = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole wrapper tree from the repository. When no item matched the saved
        /// name, the first top-level item is selected.
        /// </summary>
        void _tcpRepository_Loaded()
        {
            _TcpTreeItems.Clear();
            InitItems(_tcpRepository.ConnectTcp.Items);
            if (SelectedTcpTreeItem == null)
            {
                SelectedTcpTreeItem = TcpTreeItems[0];
            }
        }

        void _tcpRepository_NewGroupItemAdded(TcpHiearchicalItem obj)
        {
            AddNewItem(obj);
        }

        /// <summary>
        /// Picks the wrapper type from the model's Type. A child is attached to the wrapper of its
        /// model parent, which must already be in the tree because GetItem searches the whole tree
        /// for it.
        /// </summary>
        TcpTreeItemViewModel AddNewItem(TcpHiearchicalItem obj)
        {
            TcpTreeItemViewModel item;
            if (obj.Type == TcpHiearchicalItemType.Group)
            {
                item = new TcpTreeGroupItemViewModel(obj, null);

            }
            else
            {
                item = new TcpTreeDeviceItemViewModel(obj, null);
            }

            if (obj.Parent == null)
            {
                _TcpTreeItems.Add(item);
            }
            else
            {
                item.Parent = GetItem(_TcpTreeItems, obj.Parent);
                item.Parent.Items.Add(item);
            }
            return item;
        }

        #region GetItem
        /// <summary>
        /// Depth-first search that compares models with Equals and returns the first matching
        /// wrapper, or null. A hit found in a subtree ends the loop through the check at the top of
        /// the next pass. For example, with tree A{B{C}}, searching for C checks A, then B, then
        /// finds C, and the result is passed back up through each level.
        /// </summary>
        TcpTreeItemViewModel GetItem(ObservableCollection<TcpTreeItemViewModel> items, TcpHiearchicalItem tcpItem)
        {
            TcpTreeItemViewModel found = null;
            foreach (var i in items)
            {
                if (found != null)
                {
                    break;
                }
                if (i._Item.Equals(tcpItem))
                {
                    found = i;
                    break;
                }
                if (i.Items.Count > 0)
                {
                    found = GetItem(i.Items, tcpItem);
                }
            }
            return found;
        }

        #endregion
        void _tcpRepository_NewDeviceItemAdded(TcpHiearchicalItem obj)
        {
            AddNewItem(obj);
        }

        /// <summary>
        /// Removing a wrapper from its root or parent list takes its whole subtree with it; models
        /// that have no wrapper are ignored.
        /// </summary>
        void _tcpRepository_ItemRemoved(TcpHiearchicalItem obj)
        {
            var item = GetItem(_TcpTreeItems, obj);
            if (item != null)
            {
                if (item.Parent == null)
                {
                    _TcpTreeItems.Remove(item);
                }
                else
                {
                    item.Parent.Items.Remove(item);
                }
            }
        }

        /// <summary>
        /// USB mode is always allowed. TCP mode needs the repository not to be processing, a device
        /// as SelectedTcpTreeItem, and exactly one entry in the multi-selection. The &amp;&amp;
        /// operators bind tighter than ||.
        /// </summary>
        bool CanConnect(object val)
        {
            return (!IsTcpSelected || !_repository.IsProcessing() && SelectedTcpTreeItem != null && SelectedTcpTreeItem is TcpTreeDeviceItemViewModel && SelectedTcpTreeItems.Count == 1);
        }

        /// <summary>
        /// False for an empty selection and whenever any selected item is a default item.
        /// </summary>
        bool CanDelete(object val)
        {
            if (SelectedTcpTreeItems.Count == 0)
            {
                return false;
            }
            return !SelectedTcpTreeItems.Any(c => c.IsDefault);
        }

        /// <summary>
        /// The steps run in order. Unsaved configuration changes need confirmation, the call
        /// returns if a connection is already in progress, and then either the TCP or the USB
        /// branch fills LoginContext and connects.
        /// </summary>
        void Connect(object val)
        {
            if (_configRepository != null && _configRepository.Dirty)
            {
                var result = new AppLib.ModalDialogs.ConfirmWindow().ShowDialog(Application.Current.MainWindow, LnApp.AppName, SharedStrings.Resources.ConfigurationEditorProceed, SharedStrings.Resources.DoYouWantToContinue);
                if (result == false)
                {
                    if (_window != null)
                    {
                        _window.Focus();
                    }
                    return; 
                }
            }

            if (_lnMain.IsConnecting)
            {
                return;
            }
            if (IsTcpSelected)
            {
                // Runs before the checks below, so the address goes into the history even when the
                // attempt is then rejected.
                _tcpRepository.AddHistoryItem((SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Address);
                var item = (TcpTreeDeviceItemViewModel)SelectedTcpTreeItem;
                _tcpRepository.ConnectTcp.SelectedItemName = item.Name;

                // Checks the address and the decrypted password, and the username only when its
                // field is shown.
                if (string.IsNullOrEmpty(item.Address) || string.IsNullOrEmpty((SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).GetPassword()) || (IsTcpUsernameVisible && string.IsNullOrEmpty((SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Username)))
                {
                    new AppLib.ModalDialogs.ErrorWindow().ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.LoginError, SharedStrings.Resources.LoginErrorSug);
                    if (_window != null)
                    {
                        _window.Focus();
                    }
                    return;
                }

                LnApp.LnMain.LoginContext.Address = item.Address;
                LnApp.LnMain.LoginContext.Port = item.Port;
                LnApp.LnMain.LoginContext.Type = LnConnectType.Tcp;
                LnApp.LnMain.LoginContext.Password = (SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).GetPassword();
                // With the username field hidden, the fixed name "Admin" is used.
                LnApp.LnMain.LoginContext.Username = IsTcpUsernameVisible ? item.Username : "Admin";
                LnApp.LnMain.LoginContext.Name = item.Name;

                // Runs after LoginContext has its copy. Setting string.Empty stores an encrypted
                // empty string, so GetPassword returns "" next time and the check above asks the
                // user to enter the password again.
                if (!IsTcpSavePassword)
                {
                    (SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Password = string.Empty;
                }
                LnApp.LnMain.Connect(ELnDpClientType.user, new AppLib.Timers.WpfDispatcher(_window.Dispatcher));
                return;
            }

            // Password and username are set before the device count is checked, so they are
            // already in LoginContext if the count check then fails.
            LnApp.LnMain.LoginContext.Password = _usbRepository.ConnectUsb.GetPassword();
            if (!IsUsbSavePassword)
            {
                _usbRepository.ConnectUsb.Password = string.Empty;
            }
            LnApp.LnMain.LoginContext.Username = UsbUsername;
            LnApp.LnMain.LoginContext.Type = LnConnectType.Usb;

            if (UsbDevices.Count == 0)
            {
                var window = new AppLib.ModalDialogs.ErrorWindow();
                // Replace turns the literal backslash-n pairs in the resource text into real line
                // breaks.
                window.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.ConnectViewNoUsbConnected, SharedStrings.Resources.ConnectViewNoUsbConnectedSuggestion.Replace("\\n", "\n"));
                return;
            }
            // With exactly one device it is used regardless of SelectedUsbListItem.
            if (UsbDevices.Count == 1)
            {
                // Prefixes the port name with the Win32 device namespace, so "COM3" becomes
                // \\.\COM3.
                LnApp.LnMain.LoginContext.Address = @"\\.\" + UsbDevices[0].PortName;

                LnApp.LnMain.Connect(ELnDpClientType.user, new AppLib.Timers.WpfDispatcher(_window.Dispatcher));
                return;
            }
            if (SelectedUsbListItem == null)
            {
                var window = new AppLib.ModalDialogs.ErrorWindow();
                window.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.ConnectViewMoreUsbConnected, SharedStrings.Resources.ConnectViewMoreUsbConnectedSuggestion.Replace("\\n", "\n"));
                return;
            }
            LnApp.LnMain.LoginContext.Address = @"\\.\" + SelectedUsbListItem.PortName;
            LnApp.LnMain.Connect(ELnDpClientType.user, new AppLib.Timers.WpfDispatcher(_window.Dispatcher));
        }

        /// <summary>
        /// Loops over a snapshot, so the loop is not affected if the selection changes while models
        /// are removed. Afterwards the selection moves to a default top-level item if one exists,
        /// otherwise to the first top-level item, or null when the tree is empty.
        /// </summary>
        void Delete(object val)
        {
            foreach (var item in SelectedTcpTreeItems.ToList())
            {
                _tcpRepository.RemoveItem(item._Item);
            }

            if (TcpTreeItems.Any(c => c.IsDefault))
            {
                SelectedTcpTreeItem = TcpTreeItems.FirstOrDefault(c => c.IsDefault);
            }
            else
            {
                SelectedTcpTreeItem = TcpTreeItems.FirstOrDefault();
            }
        }

        private bool IsSelectedGroup()
        {
            return SelectedTcpTreeItem is TcpTreeGroupItemViewModel;
        }

        /// <summary>
        /// Compares models by reference and assigns SelectedTcpTreeItem to a matching wrapper at
        /// any depth.
        /// </summary>
        private void SelectItem(ObservableCollection<TcpTreeItemViewModel> items, TcpHiearchicalItem item)
        {
            foreach (var i in items)
            {
                if (i._Item == item)
                {
                    SelectedTcpTreeItem = i;
                    return;
                }
                if (i.Items.Count > 0)
                {
                    SelectItem(i.Items, item);
                }
            }
        }

        /// <summary>
        /// The new device goes into the selected group, or beside the selected device in its parent
        /// group, or into the root list. The selection is cleared first, so it stays null unless
        /// SelectItem finds the new item's wrapper, which exists only once NewDeviceItemAdded has
        /// been handled.
        /// </summary>
        void AddNewDevice(object val)
        {
            TcpHiearchicalItem item;
            if (SelectedTcpTreeItem != null)
            {
                if (IsSelectedGroup())
                {
                    item = _tcpRepository.AddDeviceItem(SelectedTcpTreeItem._Item);
                }
                else if (SelectedTcpTreeItem.Parent != null)
                {
                    item = _tcpRepository.AddDeviceItem(SelectedTcpTreeItem.Parent._Item);
                }
                else
                {
                    item = _tcpRepository.AddDeviceItem(null);
                }
            }
            else
            {
                item = _tcpRepository.AddDeviceItem(null);
            }
            SelectedTcpTreeItem = null;
            SelectItem(_TcpTreeItems, item);

        }

        /// <summary>
        /// Places the new group by the same rules as AddNewDevice, using AddGroupItem and
        /// NewGroupItemAdded.
        /// </summary>
        void AddNewGroup(object val)
        {
            TcpHiearchicalItem item;
            if (SelectedTcpTreeItem != null)
            {
                if (IsSelectedGroup())
                {
                    item = _tcpRepository.AddGroupItem(SelectedTcpTreeItem._Item);
                }
                else if (SelectedTcpTreeItem.Parent != null)
                {
                    item = _tcpRepository.AddGroupItem(SelectedTcpTreeItem.Parent._Item);
                }
                else
                {
                    item = _tcpRepository.AddGroupItem(null);
                }
            }
            else
            {
                item = _tcpRepository.AddGroupItem(null);
            }

            SelectedTcpTreeItem = null;
            SelectItem(_TcpTreeItems, item);
        }

        /// <summary>
        /// Works only while USB is selected and the enumeration succeeds. With zero or one device
        /// the list is rebuilt outright, so a single device always gets a fresh wrapper. With more,
        /// wrappers are matched on the pair of port name and friendly name, so unchanged devices
        /// keep their wrapper and SelectedUsbListItem stays valid. For example, a list {COM3, COM4}
        /// and an enumeration {COM4, COM5} end as {COM4, COM5}, with COM4's wrapper kept.
        /// </summary>
        void _timer_Tick(object sender, System.EventArgs e)
        {
            if (IsUsbSelected)
            {
                EUsbDevice[] cachedDevices = null;
                if (pclibCS.External.Externals.EnumerateUsbDevices(ref cachedDevices))
                {
                    if (cachedDevices.Length == 0)
                    {
                        UsbDevices.Clear();
                    }
                    else if (cachedDevices.Length == 1)
                    {
                        UsbDevices.Clear();
                        UsbDevices.Add(new UsbListItemViewModel(cachedDevices[0].friendly_name, cachedDevices[0].port_name));
                    }
                    else
                    {
                        // Add new entries
                        foreach (var usbDevice in cachedDevices)
                        {
                            // Here found being true means the device is missing from the list and
                            // must be added; the same inverted meaning applies in the removal loop
                            // below.
                            bool found = true;
                            foreach (var item in UsbDevices)
                            {
                                if (item.PortName == usbDevice.port_name && item.FriendlyName == usbDevice.friendly_name)
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                UsbDevices.Add(new UsbListItemViewModel(usbDevice.friendly_name, usbDevice.port_name));
                            }
                        }

                        // Delete old entries
                        for (int i = UsbDevices.Count - 1; i >= 0; i--)
                        {

                            bool found = true;
                            foreach (var usbDevice in cachedDevices)
                            {
                                if (usbDevice.port_name == UsbDevices[i].PortName && usbDevice.friendly_name == UsbDevices[i].FriendlyName)
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                UsbDevices.Remove(UsbDevices[i]);
                            }
                        }
                    }

                    // These three properties depend on UsbDevices.Count, so the view is told to
                    // read them again after every successful enumeration.
                    OnPropertyChanged("IsUsbSavePasswordEnabled");
                    OnPropertyChanged("IsUsbSavePassword");
                    OnPropertyChanged("IsMoreUsbDevices");
                }
            }
        }

        /// <summary>
        /// The immediate tick fills the list right away instead of after the first two-second
        /// interval.
        /// </summary>
        private void StartUsbDetection()
        {
            _timer.Start();
            _timer_Tick(null, null);
        }

        private void StopUsbDetection()
        {
            _timer.Stop();
        }
    }

    /// <summary>
    /// Wraps a group model; a null model is rejected.
    /// </summary>
    public class TcpTreeGroupItemViewModel : TcpTreeItemViewModel
    {
        public TcpTreeGroupItemViewModel(TcpHiearchicalItem item, TcpTreeItemViewModel parent)
            : base(parent)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _Item = item;
        }
    }

    /// <summary>
    /// Exposes a device model's fields to the view, writing straight through to the model and
    /// raising a change notification on each set.
    /// </summary>
    public class TcpTreeDeviceItemViewModel : TcpTreeItemViewModel
    {
        #region Address
        public string Address
        {
            get
            {
                return _Item.Address;
            }
            set
            {
                _Item.Address = value; 				
                OnPropertyChange("Address");
            }
        }
        #endregion

        #region Port
        public uint Port
        {
            get
            {
                return _Item.Port;
            }
            set
            {
                _Item.Port = value;
                OnPropertyChange("Port");
            }
        }
        #endregion

        #region Username
        public string Username
        {
            get
            {
                return _Item.Username;
            }
            set
            {
                _Item.Username = value;
                OnPropertyChange("Username");
            }
        }
        #endregion

        #region Password
        /// <summary>
        /// The getter returns a fixed literal and never the stored password; the setter encrypts
        /// what it is given and stores it in the model. Use GetPassword to get the real text.
        /// </summary>
        public string Password
        {
            get
            {
                return "hrdloprdlo";
            }
            set
            {
                _Item.Password = EncryptString(value);
                OnPropertyChange("Password");
            }
        }

        /// <summary>
        /// Returns "" when the stored text can't be decrypted, for example when it is null, not
        /// valid Base64, or protected under another Windows user.
        /// </summary>
        public string GetPassword()
        {
            return DecryptString(_Item.Password);
        }
        #endregion

        #region IsSavePassword
        public bool IsSavePassword
        {
            get
            {
                return _Item.IsSavePassword;
            }
            set
            {
                _Item.IsSavePassword = value;
                OnPropertyChange("IsSavePassword");
            }
        }
        #endregion

        public TcpTreeDeviceItemViewModel(TcpHiearchicalItem item, TcpTreeItemViewModel parent)
            : base(parent)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _Item = item;
        }

        #region Encryption
        /// <summary>
        /// The same array is passed to both Protect and Unprotect, so changing it makes passwords
        /// saved earlier undecryptable, and DecryptString then returns "".
        /// </summary>
        static byte[] entropy = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Converts the text to UTF-16 bytes, protects them for the current Windows user, and
        /// returns the result as Base64 so the model can store it as a string.
        /// </summary>
        public static string EncryptString(string str)
        {
            byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(
                                                        Encoding.Unicode.GetBytes(str),
                                                        entropy,
                                                        System.Security.Cryptography.DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        public static string DecryptString(string str)
        {
            try
            {
                byte[] decryptedData = System.Security.Cryptography.ProtectedData.Unprotect(
                                                        Convert.FromBase64String(str),
                                                        entropy,
                                                        System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(decryptedData);
            }
            catch
            {
                return "";
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds a fixed USB device entry; the timer treats two entries as the same device only when
    /// both FriendlyName and PortName match.
    /// </summary>
    public class UsbListItemViewModel: ViewModelBase
    {
        #region FriendlyName
        public string FriendlyName
        {
            get;
            set;
        }
        #endregion 

        #region PortName
        public string PortName
        {
            get;
            set;
        }
        #endregion 

        public UsbListItemViewModel(string friendlyName, string portName)
        {
            FriendlyName = friendlyName;
            PortName = portName;
        }
    }
}
