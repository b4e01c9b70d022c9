/*
 * Drives a WPF connection screen: it mirrors a saved hierarchy of TCP devices and groups from
 * ConnectTcpRepository into TcpTreeItemViewModel trees, lets the user add, move, delete and select
 * entries, and turns the selected device into a login through LnMain. The tree is filled only from
 * repository events (Loaded, NewDeviceItemAdded, NewGroupItemAdded, ItemRemoved) once SetEvents
 * has subscribed to them. Commands that change the repository rely on those handlers to update
 * TcpTreeItems before they reselect the new entry. A UDP scanner fills ScannerDevices with
 * discovered devices on the UI thread and can push network settings to one of them. Selection
 * state is shared: choosing a non-default tree item leaves scanner mode, while entering scanner
 * mode selects the default item and starts a scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Text;
using System.Security.Cryptography;

using AppLib;
using AppLib.Connect;
using AppLib.ModalDialogs;
using CentralModelLib;
using CentralModelLib.Repository;
using CentralViewModelLib;

using HIPLib.Scanner;

using pclibCS.External;

namespace ServiceToolIP
{
    public class ConnectViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds root-level view models only; children hang off each item's Items collection,
        /// mirroring the model's Parent/Items links.
        /// </summary>
        private ObservableCollection<TcpTreeItemViewModel> _TcpTreeItems;
        public ObservableCollection<TcpTreeItemViewModel> TcpTreeItems
        {
            get { return this._TcpTreeItems; }
        }
        /// <summary>
        /// Stored in the shared ConnectRepository rather than in a field. Setting it also re-sends
        /// the selected item's password through PasswordChanged.
        /// </summary>
        public bool IsTcpSelected
        {
            get
            {
                return this._repository._connect.Type == ConnectType.TCP;
            }
            set
            {
                this._repository._connect.Type = value ? ConnectType.TCP : ConnectType.USB;
                ReloadPassword();
            }
        }


        /// <summary>
        /// This multi-selection is what Delete acts on in full, while CanConnect requires it to
        /// hold exactly one entry.
        /// </summary>
        private ObservableCollection<TcpTreeItemViewModel> _SelectedTcpTreeItems = new ObservableCollection<TcpTreeItemViewModel>();
        public ObservableCollection<TcpTreeItemViewModel> SelectedTcpTreeItems
        {
            get { return this._SelectedTcpTreeItems; }
        }

        private TcpTreeItemViewModel _SelectedTcpTreeItem;
        public TcpTreeItemViewModel SelectedTcpTreeItem
        {
            get
            {
                return this._SelectedTcpTreeItem;
            }
            set
            {
                this._SelectedTcpTreeItem = value;
                // Group names are never written to SelectedItemName, so the name remembered for
                // the next Loaded rebuild only changes when a non-group item is chosen.
                if (value != null && !(value is TcpTreeGroupItemViewModel))
                {
                    this._tcpRepository.ConnectTcp.SelectedItemName = value.Name;
                }
                OnPropertyChanged("SelectedTcpTreeItem");
                // Derived flags are refreshed after the change. IsTcpSavePassword is raised too
                // because its getter reads the new selection.
                IsItemSelected = value != null;
                IsDeviceItemSelected = IsItemSelected && value is TcpTreeDeviceItemViewModel;
                OnPropertyChanged("IsTcpSavePassword");
                OnSetPassword(value);
   
                // Choosing any non-default item leaves scanner mode. The default item is the one
                // scanner mode itself selects, so selecting it from IsScannerSelected does not
                // switch scanning off again.
                if(this._SelectedTcpTreeItem != null && !this._SelectedTcpTreeItem.IsDefault && this.IsScannerSelected)
                {
                    this.IsScannerSelected = false;
                }

            }
        }

        /// <summary>
        /// Reads false for a group or a null selection; the setter expects a device item to be
        /// selected.
        /// </summary>
        public bool IsTcpSavePassword
        {
            get
            {
                if (!(this.SelectedTcpTreeItem is TcpTreeDeviceItemViewModel))
                {
                    return false;
                }
                return (this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword;
            }
            set
            {
                if ((this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword != value)
                {
                    (this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).IsSavePassword = value;
                    OnPropertyChanged("IsTcpSavePassword");
                }
            }
        }

        
        public bool ActivateMonitor
        {
            get
            {
                return this._repository._connect.ActivateMonitor;
            }
            set
            {
                if (this._repository._connect.ActivateMonitor == value)
                {
                    return;
                }
                this._repository._connect.ActivateMonitor = value;
                OnPropertyChanged("ActivateMonitor");
            }
        }

        /// <summary>
        /// Exposes the repository's address history, to which Connect adds the address of each
        /// attempted device.
        /// </summary>
        public List<AddressHistoryItem> AddressHistory
        {
            get { return this._tcpRepository.ConnectTcp.AddressHistory; }
        }

        private bool _isItemSelected;
        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        private bool _isDeviceItemSelected;
        public bool IsDeviceItemSelected
        {
            get
            {
                return _isDeviceItemSelected;
            }
            set
            {
                _isDeviceItemSelected = value;
                OnPropertyChanged("IsDeviceItemSelected");
            }
        }

        /// <summary>
        /// With no TCP repository it reads false and assignments are ignored. ScannerAddNewCmd is
        /// only enabled while this is true.
        /// </summary>
        public bool IsAdvancedSettingsChecked
        {
            get
            {
                return this._tcpRepository != null && this._tcpRepository.ConnectTcp.AdvancedSettings;
            }
            set
            {
                if (this._tcpRepository != null)
                {
                    this._tcpRepository.ConnectTcp.AdvancedSettings = value;
                    OnPropertyChanged("IsAdvancedSettingsChecked");
                }
            }
        }
        
        private string _addNewDeviceString;
        public string AddNewDeviceString
        {
            get { return this._addNewDeviceString; }
            set
            {
                this._addNewDeviceString = value;
                OnPropertyChanged("AddNewDeviceString");
            }
        }

        public string PasswordToolTip { get; set; }
        public string IpAddressToolTip { get; set; }
        public string PortToolTip { get; set; }

        #region Scanner

        private bool _IsScannerSelected;
        public bool IsScannerSelected
        {
            get => _IsScannerSelected;
            // Turning scanner mode on clears the multi-selection, selects the first default tree
            // item and starts a UDP scan. ScanCmd stays null until the constructor creates it, and
            // the check skips the scan until then.
            set
            {
                this._IsScannerSelected = value;
                this.OnPropertyChanged("IsScannerSelected");
                if (value && ScanCmd != null)
                {
                    this.SelectedTcpTreeItems.Clear();

                    // With no default item this selects null, which leaves scanner mode on,
                    // because the selection setter only resets it for a non-null item.
                    this.SelectedTcpTreeItem = this.TcpTreeItems.FirstOrDefault(x => x.IsDefault);

                    ScanCmd.Execute(null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Moves items in the model tree. Each item is detached from its parent's list, or from the
        /// root list, before it is attached, so it never sits in two lists. With location "inside"
        /// the items become children of target, or roots when target is null. Any other location
        /// makes them siblings of target by appending them to target's parent, or to the root list
        /// when target is a root or null.
        /// </summary>
        public void SetNewParent(TcpTreeItemViewModel target, List<object> items, string location)
        {
            TcpHiearchicalItem targetItem = target != null ? target._Item : null;
            foreach (TcpTreeItemViewModel x in items.Cast<TcpTreeItemViewModel>())
            {
                TcpHiearchicalItem selectedItem = x._Item;
                if (selectedItem.Parent != null)
                {
                    selectedItem.Parent.Items.Remove(selectedItem);
                }
                else
                {
                    this._tcpRepository.ConnectTcp.Items.Remove(selectedItem);
                }
                if (location == "inside")
                {
                    if (targetItem != null)
                    {
                        selectedItem.Parent = targetItem;
                        targetItem.Items.Add(selectedItem);
                    }
                    else
                    {
                        selectedItem.Parent = null;
                        this._tcpRepository.ConnectTcp.Items.Add(selectedItem);
                    }
                }
                else
                {
                    if (targetItem != null && targetItem.Parent != null)
                    {
                        selectedItem.Parent = targetItem.Parent;
                        targetItem.Parent.Items.Add(selectedItem);
                    }
                    else
                    {
                        selectedItem.Parent = null;
                        this._tcpRepository.ConnectTcp.Items.Add(selectedItem);
                    }
                }
            }
        }

        private RelayCommand _connectCmd;
        public ICommand ConnectCmd
        {
            get { return this._connectCmd; }
        }

        private RelayCommand _addNewGroupCmd;
        public ICommand AddNewGroupCmd
        {
            get { return this._addNewGroupCmd; }
        }

        private RelayCommand _addNewDeviceCmd;
        public ICommand AddNewDeviceCmd
        {
            get { return this._addNewDeviceCmd; }
        }

        private RelayCommand _deleteCmd;
        public ICommand DeleteCmd
        {
            get { return this._deleteCmd; }
        }

        private RelayCommand _backCmd;
        public RelayCommand BackCmd
        {
            get { return this._backCmd; }
            set { this._backCmd = value; }
        }

        public string HeaderString { get; set; }
        public bool IsTcpUsernameVisible { get; set; }
        public bool IsActivateMonitoringVisible { get; set; }

        private ConnectTcpRepository _tcpRepository;
        private ConnectRepository _repository;
        private ConfigurationRepository _configRepository;
        private Window _window;
        private LnMain _lnMain;
        private DispatcherTimer _timer;

        /// <summary>
        /// Raised with the password of the newly relevant item, or null when no device is selected,
        /// so subscribers can refresh a password field.
        /// </summary>
        public event Action<string> PasswordChanged;
        public event Action<string> UsbPasswordChanged;

        /// <summary>
        /// Only connectRepository is checked for null. The tree is not built here; the Loaded
        /// handler builds it once SetEvents has subscribed to the TCP repository.
        /// </summary>
        public ConnectViewModel(
            Window window, 
            LnMain lnMain,
            ConnectRepository connectRepository, 
            ConnectTcpRepository tcpRepository, 
            ConfigurationRepository configRepository)
        {
            if (connectRepository == null)
            {
                throw new ArgumentNullException("connectRepository");
            }

            this._TcpTreeItems = new ObservableCollection<TcpTreeItemViewModel>();
            this._tcpRepository = tcpRepository;
            this._repository = connectRepository;
            this._configRepository = configRepository;

            IsTcpUsernameVisible = true;
            IsActivateMonitoringVisible = false;

            this._connectCmd = new RelayCommand(Connect, CanConnect,"Connect");
            this._deleteCmd = new RelayCommand(Delete, CanDelete,"Delete");
            this._addNewGroupCmd = new RelayCommand(AddNewGroup,"AddNewGroup");
            this._addNewDeviceCmd = new RelayCommand(AddNewDevice,"AddNewDevice");

            this._timer = new DispatcherTimer();
            this._timer.Interval = new TimeSpan(0, 0, 2);

            this._window = window;
            this._lnMain = lnMain;
            AddNewDeviceString = SharedStrings.Resources.ConnectViewNewDevice;
            IpAddressToolTip = SharedStrings.Resources.AppLib_ConnectView_ConnAddressTip;
            PortToolTip = SharedStrings.Resources.AppLib_ConnectView_ConnPortTip;

            // Forces TCP as the connection type in the shared repository each time the view model
            // is built.
            IsTcpSelected = true;

            #region Scanner
            ScannerDevices = new ObservableCollection<ScannerDeviceItem>();
            // Sorting is applied through the default collection view. Views bound to SortedDevices
            // see devices ordered by IpAddressSorter, while ScannerDevices keeps arrival order.
            SortedDevices = CollectionViewSource.GetDefaultView(ScannerDevices) as ListCollectionView;
            SortedDevices.CustomSort = new IpAddressSorter();
            
            IsScannerSelected = false;

            networkService = new NetworkService();
            _scn = new UdpScanner(networkService, false);
            // Both scanner handlers marshal their work onto the window's dispatcher before
            // touching ScannerDevices.
            _scn.Devices.CollectionChanged += Devices_CollectionChanged;
            _scn.ItemChanged += scn_ItemChanged;

            _scn.Init(8002, "235.255.255.239", 2, 300);
            _scn.DoneConfig += scn_DoneConfig;

            ScanCmd = new RelayCommand(a => { _scn.Run(); },"ScanDevices");
            // Enabled only when a scanned device with a non-empty IP is chosen. It connects
            // through the selected tree device after overwriting that device's address.
            ScannerConnectCmd = new RelayCommand(a => ScannerConnect(), 
                x => ScannerSelectedDevice != null && !String.IsNullOrEmpty(ScannerSelectedDevice.IpAddress), 
                "ScanConnect");
            // Only offered in advanced settings and for a scanned device with no existing
            // connection. The new tree device takes the scanned IP.
            ScannerAddNewCmd = new RelayCommand(a => ScannerAddDevice(ScannerSelectedDevice.IpAddress), 
                a => IsAdvancedSettingsChecked && ScannerSelectedDevice != null && !ScannerSelectedDevice.HasConnection, 
                "ScanAddNew");
            // Opens the network dialog prefilled from the selected scanned device; cancelling
            // changes nothing. On OK, DHCP is always copied, but address, mask and gateway are
            // copied only when DHCP is off. The config is then sent, and the busy indicator stays
            // up until scn_DoneConfig.
            ConfigCmd = new RelayCommand(a => 
            {
                var wnd = new DeviceConfig();
                var dataContext = new DeviceConfigViewModel(x=>wnd.Ok());
                dataContext.IpAddr = ScannerSelectedDevice.IpAddress;
                dataContext.Dhcp = ScannerSelectedDevice.Dhcp;
                dataContext.NetMask = ScannerSelectedDevice.NetMask;
                dataContext.Gw = ScannerSelectedDevice.Gw;

                wnd.DataContext = dataContext;
                wnd.Owner = _window;
                if (wnd.ShowDialog() == true)
                {
                    ScannerSelectedDevice.Dhcp = dataContext.Dhcp;
                    if (!ScannerSelectedDevice.Dhcp)
                    {
                        ScannerSelectedDevice.Gw = dataContext.Gw;
                        ScannerSelectedDevice.IpAddress = dataContext.IpAddr;
                        ScannerSelectedDevice.NetMask = dataContext.NetMask;
                    }
                    lnMain.AsyncFuncStart(SharedStrings.Resources.ConfigurationRepositorySavingBusyString);

                    // The password is sent as the Base64 of the first 15 bytes of the SHA-256 of
                    // its UTF-8 text. 15 bytes are five 3-byte groups, so the result is always 20
                    // characters with no padding.
                    byte[] password_hash;
                    using (var password = new SHA256Managed())
                    {
                        password_hash = password.ComputeHash(Encoding.UTF8.GetBytes(dataContext.Password));
                    }
                    string pwd = System.Convert.ToBase64String(password_hash, 0, 15);

                    // Sends the scanner's own Device object with that value; the outcome arrives
                    // later in scn_DoneConfig.
                    _scn.SendConfig(ScannerSelectedDevice._device, pwd, 10000);
                }
            },b => ScannerSelectedDevice != null && ScannerSelectedDevice.CanConfig,"NetworkConfig");
            #endregion
        }

        /// <summary>
        /// Must be called for the tree to appear, since TcpTreeItems is filled only from these
        /// repository events. Pair it with DisposeEvents so the repository stops calling into this
        /// view model.
        /// </summary>
        public void SetEvents()
        {
            if (this._tcpRepository != null)
            {
                this._tcpRepository.ItemRemoved += this._tcpRepository_ItemRemoved;
                this._tcpRepository.NewDeviceItemAdded += this._tcpRepository_NewDeviceItemAdded;
                this._tcpRepository.NewGroupItemAdded += this._tcpRepository_NewGroupItemAdded;
                this._tcpRepository.Loaded += this._tcpRepository_Loaded;
            }
        }

        public void DisposeEvents()
        {
            if (this._tcpRepository != null)
            {
                this._tcpRepository.ItemRemoved -= this._tcpRepository_ItemRemoved;
                this._tcpRepository.NewDeviceItemAdded -= this._tcpRepository_NewDeviceItemAdded;
                this._tcpRepository.NewGroupItemAdded -= this._tcpRepository_NewGroupItemAdded;
                this._tcpRepository.Loaded -= this._tcpRepository_Loaded;
            }
        }

        /// <summary>
        /// Ignored when a group or nothing is selected. For a device it updates only the in-memory
        /// item, and Connect clears it again unless IsTcpSavePassword is set.
        /// </summary>
        public void SetPassword(string pwd)
        {
            if ((this.SelectedTcpTreeItem) is TcpTreeDeviceItemViewModel)
            {
                (this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Password = pwd;
            }
        }

        #region Scanner

        public ObservableCollection<ScannerDeviceItem> ScannerDevices { get; set; }
        public ListCollectionView SortedDevices { get; set; }
        public RelayCommand ScanCmd { get; set; }
        public RelayCommand ScannerConnectCmd { get; set; }
        public RelayCommand ScannerAddNewCmd { get; set; }
        public RelayCommand ConfigCmd { get; set; }

        public ScannerDeviceItem ScannerSelectedDevice { get; set; }

        /// <summary>
        /// Repeats the command's enable condition, then uses the parameterless Connect, which
        /// copies the scanned IP into the selected tree device before the normal login path.
        /// </summary>
        public void ScannerConnect()
        {
            if (ScannerSelectedDevice != null && !String.IsNullOrEmpty(ScannerSelectedDevice.IpAddress))
            {
                Connect();
            }
        }


        /// <summary>
        /// AddNewDevice(null) places the new device according to the current selection and
        /// reselects it. The cast below expects that reselection to have produced a device item.
        /// </summary>
        public void ScannerAddDevice(string address)
        {
            AddNewDevice(null);

            ((TcpTreeDeviceItemViewModel)SelectedTcpTreeItem).Address = address;
            IsScannerSelected = false;
        }

        #endregion

        #region Event Handlers
        private void ReloadPassword()
        {
            OnSetPassword(this.SelectedTcpTreeItem);
        }

        private void OnUsbPasswordChanged(string value)
        {
            if (UsbPasswordChanged != null)
            {
                UsbPasswordChanged(value);
            }
        }

        private void _usbRepository_Loaded()
        {
        }
        /// <summary>
        /// Walks the model tree depth-first, parents before children, which AddNewItem needs
        /// because it looks up the parent's view model. Any item whose name equals the stored
        /// SelectedItemName is selected. If several share the name, each is added to
        /// SelectedTcpTreeItems and the last one visited stays SelectedTcpTreeItem.
        /// </summary>
        private void InitItems(List<TcpHiearchicalItem> items)
        {
            foreach (var item in items)
            {
                var tcpTreeItem = this.AddNewItem(item);
                if (tcpTreeItem.Name == this._tcpRepository.ConnectTcp.SelectedItemName)
                {
                    this.SelectedTcpTreeItem = tcpTreeItem;
                    if (!this.SelectedTcpTreeItems.Contains(this.SelectedTcpTreeItem))
                    {
                        this.SelectedTcpTreeItems.Add(this.SelectedTcpTreeItem);
                    }
                }
                if (item.Items.Count > 0)
                {
                    this.InitItems(item.Items);
                }
            }
        }

        private void OnSetPassword(TcpTreeItemViewModel value)
        {
            if (PasswordChanged != null)
            {
                PasswordChanged((value is TcpTreeDeviceItemViewModel) ? 
                    (value as TcpTreeDeviceItemViewModel).Password : null);
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the repository, discarding previous view models and
        /// selection. If no stored name matched, the first root item is selected but not added to
        /// SelectedTcpTreeItems, so CanConnect stays false until the view reports a selection. At
        /// least one root item is required here.
        /// </summary>
        private void _tcpRepository_Loaded()
        {
            this._TcpTreeItems.Clear();
            this.SelectedTcpTreeItems.Clear();
            this.SelectedTcpTreeItem = null;
            this.InitItems(this._tcpRepository.ConnectTcp.Items);
            if (this.SelectedTcpTreeItem == null)
            {
                this.SelectedTcpTreeItem = this.TcpTreeItems[0];
            }
        }

        private void _tcpRepository_NewGroupItemAdded(TcpHiearchicalItem obj)
        {
            this.AddNewItem(obj);
        }

        /// <summary>
        /// Wraps a model item in a group or device view model according to its Type. It attaches
        /// the result at root, or under the view model of obj.Parent found by GetItem. That parent
        /// must already be in the view tree.
        /// </summary>
        private TcpTreeItemViewModel AddNewItem(TcpHiearchicalItem obj)
        {
            TcpTreeItemViewModel tcpTreeItem;
            if (obj.Type == TcpHiearchicalItemType.GROUP)
            {
                tcpTreeItem = new TcpTreeGroupItemViewModel(obj, null);
            }
            else
            {
                tcpTreeItem = new TcpTreeDeviceItemViewModel(obj, null);
            }
            if (obj.Parent == null)
            {
                this._TcpTreeItems.Add(tcpTreeItem);
            }
            else
            {
                tcpTreeItem.Parent = this.GetItem(this._TcpTreeItems, obj.Parent);
                tcpTreeItem.Parent.Items.Add(tcpTreeItem);
            }
            return tcpTreeItem;
        }

        /// <summary>
        /// Searches depth-first, comparing wrapped model items with Equals, and returns the first
        /// match or null. After a nested search finds something, the loop stops at the next
        /// iteration's check instead of visiting the remaining siblings.
        /// </summary>
        private TcpTreeItemViewModel GetItem(ObservableCollection<TcpTreeItemViewModel> items, TcpHiearchicalItem tcpItem)
        {
            TcpTreeItemViewModel result = null;
            foreach (var x in items)
            {
                if (result != null)
                {
                    break;
                }
                if (x._Item.Equals(tcpItem))
                {
                    result = x; break;
                }
                else
                {
                    if (x.Items.Count > 0)
                    {
                        result = GetItem(x.Items, tcpItem);
                    }
                }
            }
            return result;
        }

        private void _tcpRepository_NewDeviceItemAdded(TcpHiearchicalItem obj)
        {
            this.AddNewItem(obj);
        }

        /// <summary>
        /// Unknown items are ignored. Removing a view model also drops its subtree from the view,
        /// since its children live in its Items.
        /// </summary>
        private void _tcpRepository_ItemRemoved(TcpHiearchicalItem obj)
        {
            TcpTreeItemViewModel tcpTreeItem = this.GetItem(this._TcpTreeItems, obj);
            if (tcpTreeItem != null)
            {
                if (tcpTreeItem.Parent == null)
                {
                    this._TcpTreeItems.Remove(tcpTreeItem);
                }
                else
                {
                    tcpTreeItem.Parent.Items.Remove(tcpTreeItem);
                }
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Connect builds a TCP login in either mode, so it needs a single selected device and no
        /// repository operation in progress.
        /// </summary>
        private bool CanConnect(Object val)
        {
            return (!this._repository.IsProcessing() && this.SelectedTcpTreeItem != null && this.SelectedTcpTreeItem is TcpTreeDeviceItemViewModel && SelectedTcpTreeItems.Count == 1);
        }

        /// <summary>
        /// False on an empty selection and whenever any selected entry is a default item, so
        /// default items cannot be removed through this command.
        /// </summary>
        private bool CanDelete(Object val)
        {
            return SelectedTcpTreeItems.Count > 0 && !this.SelectedTcpTreeItems.Any(c => c.IsDefault);
        }

        /// <summary>
        /// Used by the scanner path. It overwrites the selected tree device's address with the
        /// scanned IP, then runs the full login path.
        /// </summary>
        private void Connect()
        {
            if (this.SelectedTcpTreeItem != null && this.ScannerSelectedDevice != null)
            {
                ((TcpTreeDeviceItemViewModel)this.SelectedTcpTreeItem).Address = this.ScannerSelectedDevice.IpAddress;
                this.Connect(null);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: confirm leaving unsaved configuration edits, skip if a
        /// connection is already in progress, record history, and apply the scanned address in
        /// scanner mode. It then remembers the selection, validates the fields, fills the global
        /// LoginContext and starts connecting.
        /// </summary>
        private void Connect(Object val)
        {
            if (this._configRepository != null && this._configRepository.Dirty)
            {
                var confirmWindow = new ConfirmWindow();
                if (confirmWindow.ShowDialog(
                    Application.Current.MainWindow, 
                    AppLib.LnApp.AppName, 
                    SharedStrings.Resources.ConfigurationEditorProceed,
                    SharedStrings.Resources.DoYouWantToContinue) == false)
                {
                    if (this._window != null)
                        this._window.Focus();

                    return;
                }
            }


            if(this._lnMain.IsConnecting)
            {
                return;
            }

            if (SelectedTcpTreeItem == null)
            {
                return;
            }

            // Records the device's address as it is before the scanner override below.
            this._tcpRepository.AddHistoryItem(((TcpTreeDeviceItemViewModel)this.SelectedTcpTreeItem).Address);
            var item = (TcpTreeDeviceItemViewModel)this.SelectedTcpTreeItem;
            if(this.IsScannerSelected && this.ScannerSelectedDevice != null)
            {
                item.Address = this.ScannerSelectedDevice.IpAddress;
            }
            this._tcpRepository.ConnectTcp.SelectedItemName = item.Name;

            // Address and password must be non-empty. The username is required only when its field
            // is visible.
            if (String.IsNullOrEmpty(item.Address) || 
                String.IsNullOrEmpty((this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).GetPassword()) || 
                ( this.IsTcpUsernameVisible && String.IsNullOrEmpty((this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Username)))
            {
                var ew = new ErrorWindow();
                ew.ShowDialog(
                    this._window, AppLib.LnApp.AppName, 
                    SharedStrings.Resources.LoginError,
                    SharedStrings.Resources.LoginErrorSug);

                if (this._window != null)
                    this._window.Focus();

                return;
            }

            AppLib.LnApp.LnMain.LoginContext.Address = item.Address;
            AppLib.LnApp.LnMain.LoginContext.Port = item.Port;
            AppLib.LnApp.LnMain.LoginContext.Type = pclibCS.Connect.LnConnectType.Tcp;
            AppLib.LnApp.LnMain.LoginContext.Password = (this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).GetPassword();
            // When the username field is hidden, the fixed name Admin is sent instead.
            AppLib.LnApp.LnMain.LoginContext.Username = this.IsTcpUsernameVisible ? item.Username : "Admin";
            AppLib.LnApp.LnMain.LoginContext.Name = item.Name;
            
            // The password was already copied into LoginContext above. Clearing it here affects
            // only what stays on the device item, not this login.
            if (!this.IsTcpSavePassword)
            {
                (this.SelectedTcpTreeItem as TcpTreeDeviceItemViewModel).Password = String.Empty;
            }

            AppLib.LnApp.LnMain.ConnectingCompleted += this.LnMain_ConnectingCompleted;
            AppLib.LnApp.LnMain.Connect(ELnDpClientType.user, new AppLib.Timers.WpfDispatcher(this._window.Dispatcher));

        }

        /// <summary>
        /// Leaves scanner mode once LnMain reports Connected; other states change nothing here.
        /// </summary>
        private void LnMain_ConnectingCompleted(LnMain.MainState state, String result)
        {
            if( state == LnMain.MainState.Connected )
            {
                if (this.IsScannerSelected)
                {
                    this.IsScannerSelected = false;
                }
            }
        }

        /// <summary>
        /// Removes entries through the repository, whose ItemRemoved event prunes the view tree. A
        /// copy of the selection is iterated so the loop is unaffected if SelectedTcpTreeItems
        /// changes meanwhile. Afterwards the first default root item is selected, otherwise the
        /// first root, or null when the tree is empty.
        /// </summary>
        private void Delete(Object val)
        {
            foreach (var item in this.SelectedTcpTreeItems.ToList())
            {
                this._tcpRepository.RemoveItem(item._Item);
            }

            if (this.TcpTreeItems.Any(c => c.IsDefault))
            {
                this.SelectedTcpTreeItem = this.TcpTreeItems.FirstOrDefault(c => c.IsDefault);
            }
            else
            {
                this.SelectedTcpTreeItem = this.TcpTreeItems.FirstOrDefault();
            }
        }

        private bool IsSelectedGroup()
        {
            return this.SelectedTcpTreeItem is TcpTreeGroupItemViewModel;
        }

        /// <summary>
        /// Searches depth-first, comparing wrapped model items with ==. The break ends only the
        /// current level, so a match found in a nested call does not stop the outer loop.
        /// </summary>
        private void SelectItem(ObservableCollection<TcpTreeItemViewModel> items, TcpHiearchicalItem item)
        {
            foreach (var tcpTreeItem in items)
            {
                if (tcpTreeItem._Item == item)
                {
                    this.SelectedTcpTreeItem = tcpTreeItem;
                    break;
                }
                else
                {
                    if(tcpTreeItem.Items.Count>0)
                    {
                        this.SelectItem(tcpTreeItem.Items, item);
                    }
                }
            }
        }

        /// <summary>
        /// A new device goes into the selected group. If a device is selected, it goes next to that
        /// device under its parent, or at root when that device is a root or nothing is selected.
        /// The selection is cleared, then set by SelectItem, which finds the entry only if the
        /// NewDeviceItemAdded handler has already added its view model.
        /// </summary>
        private void AddNewDevice(Object val)
        {
            TcpHiearchicalItem addedItem;
            if (this.SelectedTcpTreeItem != null)
            {
                if (IsSelectedGroup())
                {
                    addedItem = this._tcpRepository.AddDeviceItem(this.SelectedTcpTreeItem._Item);
                }
                else
                {
                    if (this.SelectedTcpTreeItem.Parent != null)
                    {
                        addedItem = this._tcpRepository.AddDeviceItem(this.SelectedTcpTreeItem.Parent._Item);
                    }
                    else
                    {
                        addedItem = this._tcpRepository.AddDeviceItem(null);
                    }
                }
            }
            else
            {
                addedItem = this._tcpRepository.AddDeviceItem(null);
            }
            this.SelectedTcpTreeItem = null;
            this.SelectItem(this._TcpTreeItems, addedItem);

        }

        /// <summary>
        /// Same placement rules as AddNewDevice, for a group created by AddGroupItem and shown
        /// through the NewGroupItemAdded handler.
        /// </summary>
        private void AddNewGroup(Object val)
        {
            TcpHiearchicalItem addedItem;
            if (this.SelectedTcpTreeItem != null)
            {
                if (IsSelectedGroup())
                {
                    addedItem = this._tcpRepository.AddGroupItem(this.SelectedTcpTreeItem._Item);
                }
                else
                {
                    if (this.SelectedTcpTreeItem.Parent != null)
                    {
                        addedItem = this._tcpRepository.AddGroupItem(this.SelectedTcpTreeItem.Parent._Item);
                    }
                    else
                    {
                        addedItem = this._tcpRepository.AddGroupItem(null);
                    }
                }
            }
            else
            {
                addedItem = this._tcpRepository.AddGroupItem(null);
            }
            this.SelectedTcpTreeItem = null;
            this.SelectItem(this._TcpTreeItems, addedItem);
        }
        #endregion


        private NetworkService networkService;
        private UdpScanner _scn;

        /// <summary>
        /// Runs the update on the window's dispatcher and matches devices by serial number,
        /// refreshing an existing entry or adding a new one. Unlike Devices_CollectionChanged, no
        /// product filter is applied here.
        /// </summary>
        void scn_ItemChanged(Device item)
        {
            _window.Dispatcher.BeginInvoke(new Action<Device>((Device x) =>
                {
                    var newItem = ScannerDevices.FirstOrDefault(y => y.SerialNumber == item.SerialNumber);
                    if(newItem != null)
                    {
                        ChangeItemInColl(item, newItem);
                    }
                    else
                    {
                        AddNewToColl(item);
                    }
                }), item);
            
        }


        /// <summary>
        /// Keeps the existing ScannerDeviceItem instance, so a reference held in
        /// ScannerSelectedDevice stays valid. Only the underlying Device and its CanConfig flag are
        /// swapped.
        /// </summary>
        private static void ChangeItemInColl(Device item, ScannerDeviceItem old_item)
        {
            old_item._device = item;
            old_item.CanConfig = item.IsCanConfig;
        }

        /// <summary>
        /// Only Add and Reset are handled, so removals and replacements in the scanner's list leave
        /// ScannerDevices unchanged. Added devices are filtered to the liftip product id and
        /// deduplicated by serial number.
        /// </summary>
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                _window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (Device item in e.NewItems)
                        {
                            if (item.ProductId == "liftip")
                            {
                                var newItem = ScannerDevices.FirstOrDefault(x => x.SerialNumber == item.SerialNumber);
                                if (newItem == null)
                                {
                                    AddNewToColl(item);
                                }
                                else
                                {
                                    ChangeItemInColl(item, newItem);
                                }
                            }
                        }
                    }));
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ScannerDevices.Clear();
                    }));
            }
            
        }

        /// <summary>
        /// Closes the busy indicator opened by ConfigCmd, whatever the outcome. Ok starts a new
        /// scan so the list can pick up the device's new settings. Unavailable, Unauthorized and
        /// any other result each show their own error dialog.
        /// </summary>
        void scn_DoneConfig(object sender, DoneEventArgs e)
        {
            _lnMain.AsyncFuncDone();

            if((ConfigResult)e.Result == ConfigResult.Ok)
            {
                _scn.Run();
            }
            else if ((ConfigResult)e.Result == ConfigResult.Unavailable)
            {
                ErrorWindow.ShowDialogStaticAsync(_window, LnApp.AppName,
                     SharedStrings.Resources.ConnectView_LiftIPConfigDeviceConnectionError,
                     SharedStrings.Resources.ConnectView_LiftIPConfigDeviceConnectionErrorSugg);
            }
            else if ((ConfigResult)e.Result == ConfigResult.Unauthorized)
            {
                ErrorWindow.ShowDialogStaticAsync(_window, LnApp.AppName,
                     SharedStrings.Resources.ConnectView_LiftIPConfigDeviceUnathorized,
                     SharedStrings.Resources.ConnectView_LiftIPConfigDeviceUnathorizedSugg);
            }
            else
            {
                ErrorWindow.ShowDialogStaticAsync(_window, AppLib.LnApp.AppName, 
                    SharedStrings.Resources.ConnectView_LiftIPConfigDeviceSomethingWrong,
                    SharedStrings.Resources.ConnectView_LiftIPConfigDeviceSomethingWrongSugg);
            }
        }


        /// <summary>
        /// Wraps the device with a reference back to this view model and copies its config
        /// capability. Both callers first check that its serial number is not already listed.
        /// </summary>
        private void AddNewToColl(Device item)
        {
            var dev = new ScannerDeviceItem(this, item);

            dev.CanConfig = item.IsCanConfig;
            ScannerDevices.Add(dev);
        }
    }
}
