/*
 * Presents log records from a repository as a filtered, colored WPF collection view and exposes
 * the display settings and search commands that a view binds to. The constructor wraps the records
 * the repository already holds in LnLogRecordViewModel objects, builds level and group filter view
 * models from the settings object, and subscribes to the repository's added and cleared events and
 * the settings repository's change event. Repository events are marshalled onto the window's
 * dispatcher, where the local list is extended or cleared and Refresh re-runs the filter and then
 * recolors the visible records. Most display setters write straight into the shared LnLogsSettings
 * object. Full-text search walks the filtered view from CurrentItemIdx and keeps its state in
 * _finding and _lastFounded across calls.
 */
using AppLib;
using AppLib.Settings;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralViewLib.LnLogs;
using CentralViewModelLib.ConfigAppData;
using CentralViewModelLib.LnLogs;
using SharedStrings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using ModalDialogs = AppLib.ModalDialogs;

namespace CentralViewLib.LnLogs
{
    /// <summary>
    /// IDataErrorInfo lets a binding on CustomFormatProp show an error through the indexer at the
    /// end of the class when the entered timestamp pattern could not be formatted.
    /// </summary>
    public class LnAllLogsViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Raised with LogCfgEventArgs whose action is Load or Save. The subscriber does the
        /// loading or saving, and a Load is followed by a Refresh.
        /// </summary>
        public event EventHandler LogSaveLoadEvent;

        /// <summary>
        /// Reads through the settings repository's current settings object rather than
        /// _logsSettingsModel. After infoRepoChanged both refer to the same object.
        /// </summary>
        internal string DefaultTextColor
        {
            get
            {
                return _logsSettingsRepository.LogsSettings.DefaultTextColor;
            }
        }

        /// <summary>
        /// Default collection view over _logs with FilterLogs as its filter, so enumerating it
        /// yields only the records that currently pass.
        /// </summary>
        public ICollectionView Logs { get { return _logsView; } }

        // levels filters
        public List<LevelItemViewModel> Levels { get { return _levels; } }

        // GroupIds filters
        public ObservableCollection<GroupIdItemViewModel> GroupIds { get { return _groupIds; } }

        /// <summary>
        /// The setter recolors every visible record because GetBackColor and SetForeColor fall back
        /// to default colors when this flag is false.
        /// </summary>
        public bool UseColorsProp
        {
            get
            {
                return _logsSettingsModel.UseColors;
            }
            set
            {
                _logsSettingsModel.UseColors = value;
                OnPropertyChanged("UseColorsProp");
                SettingColors();
            }
        }

        public bool ShowTimeStampsProp
        {
            get
            {
                return _logsSettingsModel.ShowTimeStamps;
            }
            set
            {
                _logsSettingsModel.ShowTimeStamps = value;
                OnPropertyChanged("ShowTimeStampsProp");
            }
        }

        public bool ShowLevelsProp
        {
            get
            {
                return _logsSettingsModel.ShowLevels;
            }
            set
            {
                _logsSettingsModel.ShowLevels = value;
                OnPropertyChanged("ShowLevelsProp");
            }
        }

        public bool ShowGroupsProp
        {
            get
            {
                return _logsSettingsModel.ShowGroups;
            }
            set
            {
                _logsSettingsModel.ShowGroups = value;
                OnPropertyChanged("ShowGroupsProp");
            }
        }

        /// <summary>
        /// The settings object stores the color as a string, so every get deserializes it and every
        /// set serializes it. The Refresh afterwards recolors records that use the default text
        /// color.
        /// </summary>
        public Color DefaultTextColorProp
        {
            get
            {
                return LnLogsSettings.DeserializeColor(_logsSettingsModel.DefaultTextColor);
            }
            set
            {
                _logsSettingsModel.DefaultTextColor = LnLogsSettings.SerializeColor(value);
                OnPropertyChanged("DefaultTextColorProp");
                Refresh();
            }
        }

        public int TextSizeProp
        {
            get
            {
                return _logsSettingsModel.TextSize;
            }
            set
            {
                _logsSettingsModel.TextSize = value;
                OnPropertyChanged("TextSizeProp");
            }
        }

        [XmlIgnore]
        public TimestampFormat TimestampFormatProp
        {
            get
            {
                return _logsSettingsModel.TimestampFormat;
            }
            set
            {
                _logsSettingsModel.TimestampFormat = value;
                OnPropertyChanged("TimestampFormatProp");
                Refresh();
            }
        }


        /// <summary>
        /// Holds the text as typed even when it is not a valid pattern, so the text box keeps the
        /// user's input while the settings keep the last valid one.
        /// </summary>
        [XmlIgnore]
        public string CustomFormatProp
        {
            get
            {
                return customFormatProp;
            }
            set
            {
                customFormatProp = value;
                try
                {
                    // The formatted string is discarded. The call only checks that the pattern can
                    // format a date, and a FormatException skips the lines that store it.
                    DateTime.Now.ToString(value);
                    Refresh();
                    _logsSettingsModel.CustomFormat = value;
                    invalidCustomFormat = false;
                }
                catch (FormatException)
                {
                    // Only the flag changes here. The settings object keeps its previous
                    // CustomFormat, and the indexer reports the error from this flag.
                    invalidCustomFormat = true;
                }
                catch (Exception)
                {
                }
                // Raised on every outcome so the binding re-reads the indexer and shows or clears
                // the error.
                OnPropertyChanged("CustomFormatProp");
            }
        }

        public LnLogsSettings LogsSettings { get { return _logsSettingsModel; } }

        /// <summary>
        /// Lower bound used by FilterLogs. Records with an earlier time are hidden after the
        /// Refresh.
        /// </summary>
        public DateTime TimeFilterFromProp
        {
            get
            {
                return _TimeFilterFrom;
            }
            set
            {
                _TimeFilterFrom = value;
                OnPropertyChanged("TimeFilterFromProp");
                Refresh();
            }
        }

        public bool AutoscrollLogsProp
        {
            get
            {
                return _logsSettingsModel.AutoscrollLogs;
            }
            set
            {
                if (_logsSettingsModel.AutoscrollLogs != value)
                {
                    _logsSettingsModel.AutoscrollLogs = value;
                    OnPropertyChanged("AutoscrollLogsProp");
                }
            }
        }

        /// <summary>
        /// The settings value is in milliseconds and the property is in minutes. The setter
        /// multiplies by 1000 * 60, so 2 minutes becomes 120000 for both the timer interval and the
        /// stored rate.
        /// </summary>
        public double TimerRefreshRate
        {
            get
            {
                return _logsSettingsModel.TimerRefreshRate / 60000;
            }
            set
            {
                if (_logsRepository.timer.Interval != value)
                {
                    // The timer is stopped while its interval changes and restarted only if
                    // reloading from the device is currently switched on.
                    _logsRepository.timer.Stop();
                    _logsSettingsModel.TimerRefreshRate = (_logsRepository.timer.Interval = value * 1000 * 60);
                    if (_reloadFromDeviceEnabled)
                    {
                        _logsRepository.timer.Start();
                    }
                    OnPropertyChanged("TimerRefreshRate");
                }
            }
        }

        /// <summary>
        /// Not stored in the settings object. It starts and stops the repository timer and is also
        /// consulted by TimerRefreshRate and EnableReloading before they restart it.
        /// </summary>
        public bool ReloadFromDeviceEnabled
        {
            get
            {
                return _reloadFromDeviceEnabled;
            }
            set
            {
                if (_reloadFromDeviceEnabled != value)
                {
                    _reloadFromDeviceEnabled = value;
                    if (_reloadFromDeviceEnabled)
                    {
                        _logsRepository.timer.Start();
                    }
                    else
                    {
                        _logsRepository.timer.Stop();
                    }
                    OnPropertyChanged("ReloadFromDeviceEnabled");
                }
            }
        }

        /// <summary>
        /// Upper bound used by FilterLogs. A value equal to default(DateTime) means there is no
        /// upper limit.
        /// </summary>
        public DateTime TimeFilterToProp
        {
            get
            {
                return _TimeFilterTo;
            }
            set
            {
                _TimeFilterTo = value;
                OnPropertyChanged("TimeFilterToProp");
                Refresh();
            }
        }

        /// <summary>
        /// Setting the start of the loaded records also moves the filter start, so each change in
        /// the record set resets the time window to the full span.
        /// </summary>
        [XmlIgnore]
        public DateTime ActLogsStartTimeProp
        {
            get
            {
                return _ActLogsStartTime;
            }
            set
            {
                _ActLogsStartTime = value;
                OnPropertyChanged("ActLogsStartTimeProp");
                TimeFilterFromProp = value;
            }
        }

        /// <summary>
        /// Likewise moves the filter end to the time of the last loaded record.
        /// </summary>
        [XmlIgnore]
        public DateTime ActLogsEndTimeProp
        {
            get
            {
                return _ActLogsEndTime;
            }
            set
            {
                _ActLogsEndTime = value;
                OnPropertyChanged("ActLogsEndTimeProp");
                TimeFilterToProp = value;
            }
        }

        /// <summary>
        /// Counts all records in _logs, including those hidden by the filter.
        /// </summary>
        [XmlIgnore]
        public int ActLogsCountProp
        {
            get
            {
                return _ActLogsCount;
            }
            set
            {
                _ActLogsCount = value;
                OnPropertyChanged("ActLogsCountProp");
            }
        }

        public RelayCommand RefreshCommand { get { return _refreshCommand; } }

        /// <summary>
        /// Set from the background task in OpenLogs and from the device-load callback, as well as
        /// from the UI thread.
        /// </summary>
        public bool LogsAreLoaded
        {
            get
            {
                return _logsAreLoaded;
            }
            set
            {
                _logsAreLoaded = value;
                OnPropertyChanged("LogsAreLoaded");
            }
        }

        public ICommand FindCommand { get { return _findCommand; } }
        public ICommand FindNextCommand { get { return _findNextCommand; } }

        public RelayCommand SaveLogCfgCommand
        {
            get
            {
                return _SaveLogCfgCommand;
            }
            set
            {
                _SaveLogCfgCommand = value;
                OnPropertyChanged("SaveLogCfgCommand");
            }
        }

        public RelayCommand LoadLogCfgCommand
        {
            get
            {
                return _LoadLogCfgCommand;
            }
            set
            {
                _LoadLogCfgCommand = value;
                OnPropertyChanged("LoadLogCfgCommand");
            }
        }

        public RelayCommand SelectAllCmd { get { return _SelectAllCmd; } }
        public RelayCommand UnselectAllCmd { get { return _UnselectAllCmd; } }

        /// <summary>
        /// Passed straight through from the repository.
        /// </summary>
        public bool Opened
        {
            get
            {
                return _logsRepository.Opened;
            }
        }

        /// <summary>
        /// Index of the current item within the filtered view, or -1 when there is none. Upward
        /// search also uses Int32.MaxValue here to mean start from the last item.
        /// </summary>
        public int CurrentItemIdx { get; set; }

        /// <summary>
        /// Only the two repositories are null-checked. lnMain and window are used later by CanCmd,
        /// the asynchronous load, dialogs and the dispatcher calls in the event handlers.
        /// </summary>
        public LnAllLogsViewModel(LnMain lnMain, Window window, LnLogsSettingsRepository settingsRepository, LnLogsRepository logsRepository)
        {
            if (settingsRepository == null)
            {
                throw new ArgumentNullException("settingsRepository");
            }

            if (logsRepository == null)
            {
                throw new ArgumentNullException("logsRepository");
            }

            _lnMain = lnMain;
            _logsRepository = logsRepository;
            _logsSettingsRepository = settingsRepository;
            // The view model keeps a reference to the repository's settings object, so the setters
            // below change that same object.
            _logsSettingsModel = _logsSettingsRepository.LogsSettings;

            this.CustomFormatProp = _logsSettingsModel.CustomFormat;

            // Both search commands are enabled only when _logs holds at least one record, even if
            // the filter hides all of them.
            _findCommand = new RelayCommand((param) => this.FindFullTextCmd(),
                                (x) => this.Logs != null && _logs != null && _logs.Count > 0,
                                "FindFullText"
                                );
            _findNextCommand = new RelayCommand((param) => this.FindNextFullTextCmd(),
                                (x) => this.Logs != null && _logs != null && _logs.Count > 0,
                                "FindNextFullText"
                                );

            // Each context menu entry pairs a resource string and a glyph with a command. Reading
            // from the device is enabled only while CanCmd holds.
            ContextMenuItems = new ObservableCollection<ContextMenuItem>();

            ContextMenuItems.Add(new ContextMenuItem { Content = Resources.MainMenuOpenLogs, StringIcon = "\uE1A5", Command = new RelayCommand((param) => this.OpenLogs(), "OpenLogsFromFile") });
            ContextMenuItems.Add(new ContextMenuItem { Content = Resources.MainMenuSaveLogs, StringIcon = "\uE105", Command = new RelayCommand((param) => this.SaveLogs(), (x) => this.Logs != null && _logs != null && _logs.Count > 0, "SaveLogsToFile") });
            ContextMenuItems.Add(new ContextMenuItem { Content = Resources.MainMenuReadLogs, StringIcon = "\uE118", Command = new RelayCommand((param) => this.LoadLogsFromDevice(), (param) => this.CanCmd(), "LoadLogsFromDevice") });
            ContextMenuItems.Add(new ContextMenuItem { Content = Resources.LogView_find, StringIcon = "\uE11A", Command = _findCommand });
            ContextMenuItems.Add(new ContextMenuItem { Content = Resources.LogView_findnext, StringIcon = "\uE11A", Command = _findNextCommand });

            // The two repository handlers are removed again in OnDispose.
            _logsRepository.LnLogRecordsAdded += this._logsRepository_LnLogRecordAdded;
            _logsRepository.LnLogRecordsCleared += this._logsRepository_LnLogRecordsCleared;
            settingsRepository.RepoChanged += this.infoRepoChanged;

            // Wraps the records the repository already holds. Later additions are appended from
            // _logs.Count onwards, so this list sets the starting offset for them.
            _logs = logsRepository.Logs.Select(log => new LnLogRecordViewModel(log)).ToList();

            _levels = new List<LevelItemViewModel>();
            foreach (LevelItem li in _logsSettingsModel.LevelIds)
            {
                // Each level view model is handed Refresh as its callback.
                _levels.Add(new LevelItemViewModel(li, (param) => Refresh()));
            }

            _groupIds = new ObservableCollection<GroupIdItemViewModel>();
            foreach (GroupIdItem id in _logsSettingsModel.GroupIds)
            {
                // Group view models are handed Refresh as their first callback and SettingColors
                // as their second.
                _groupIds.Add(new GroupIdItemViewModel(id, (param) => Refresh(), (param) => SettingColors()));
            }

            _logsAreLoaded = false;
            // The default view is tied to this list instance, which is why _logs is later cleared
            // and appended to in place rather than replaced.
            _logsView = CollectionViewSource.GetDefaultView(_logs);
            _logsView.Filter = FilterLogs;

            _refreshCommand = new RelayCommand((param) => Refresh(), "Refresh");
            _LoadLogCfgCommand = new RelayCommand((param) => LoadLogCfgClicked(), "LoadLogsCfg");
            _SaveLogCfgCommand = new RelayCommand((param) => SaveLogCfgClicked(), "SaveLogsCfg");
            // Changes ShowProp on every group, then refreshes once after the loop rather than once
            // per group.
            _SelectAllCmd = new RelayCommand((param) => { foreach (GroupIdItemViewModel idViewModel in GroupIds) { idViewModel.ShowProp = true; } Refresh(); }, "SelectAll");
            _UnselectAllCmd = new RelayCommand((param) => { foreach (GroupIdItemViewModel idViewModel in GroupIds) { idViewModel.ShowProp = false; } Refresh(); }, "UnselectAll");

            configData = AppConfigProvider<ConfigData>.GetConfigData;
            // Expand and Collapse are each enabled only in the opposite visibility state, so
            // exactly one of them can run at a time.
            VisibleSetting = configData.AdvancedSettingsView;
            Expandet = new RelayCommand(
               c => VisibleSetting = Visibility.Visible,
               c => VisibleSetting == Visibility.Collapsed,
               "Expand"
               );

            Collapsed = new RelayCommand(
               c => VisibleSetting = Visibility.Collapsed,
               c => VisibleSetting == Visibility.Visible,
               "Collapse"
               );
            // Used as the owner of dialogs and as the dispatcher onto which repository events are
            // marshalled.
            _Window = window;

            CurrentItemIdx = -1;

            ReloadFromDeviceEnabled = false;
            // Sets the count, the time span and the filter window from the records wrapped above,
            // then filters and colors them.
            OnLogRecordsAdded();
            // Overwrites the timestamp format held in the shared settings object with ShortTime at
            // every construction and refreshes the view.
            TimestampFormatProp = TimestampFormat.ShortTime;
        }


        /// <summary>
        /// Reading from the device requires a connection and a repository that is not already
        /// processing.
        /// </summary>
        private bool CanCmd()
        {
            return this.IsConnectedFunc() && !_logsRepository.IsProcessing();
        }

        private bool IsConnectedFunc()
        {
            return _lnMain.IsConnected;
        }

        /// <summary>
        /// Proceeds to load only when the user confirms the file dialog.
        /// </summary>
        public void OpenLogs()
        {

            Microsoft.Win32.OpenFileDialog openDlg = new Microsoft.Win32.OpenFileDialog();

            openDlg.Filter = SharedStrings.Resources.OpenFileDialogLogsFilter;
            bool? result = openDlg.ShowDialog();
            if (result == true)
            {
                OpenLogs(openDlg.FileName);
            }
        }

        /// <summary>
        /// Loads the file on a thread-pool task. The caller's culture is passed as task state and
        /// applied to the worker thread, so culture-dependent work there matches the UI thread.
        /// Records reach the view through LnLogRecordsAdded, which marshals them back to the UI
        /// thread.
        /// </summary>
        public void OpenLogs(string fileName)
        {
            // Starts the busy indicator on the calling thread. The task ends it after the file has
            // been loaded.
            _lnMain.AsyncFuncStart(Resources.LnLogsRepositoryOpeningBusyString);
            Task.Factory.StartNew(culture =>
            {
                Thread.CurrentThread.CurrentCulture = (CultureInfo)culture;
                Thread.CurrentThread.CurrentUICulture = (CultureInfo)culture;
                _logsRepository.LoadFromFile(fileName);
                LogsAreLoaded = true;
                _lnMain.AsyncFuncDone();
            }, Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>
        /// Runs on the calling thread, and nothing is saved if the dialog is cancelled.
        /// </summary>
        public void SaveLogs()
        {
            Microsoft.Win32.SaveFileDialog saveDlg = new Microsoft.Win32.SaveFileDialog();
            saveDlg.Filter = SharedStrings.Resources.OpenFileDialogLogsFilter;
            bool? result = saveDlg.ShowDialog();
            if (result == true)
                _logsRepository.SaveToFile(saveDlg.FileName);
        }

        /// <summary>
        /// Stops the timer whatever the flag says. EnableReloading restarts it only if the flag is
        /// set, so a pair of these calls restores the state the flag describes.
        /// </summary>
        public void DisableReloading()
        {
            _logsRepository.timer.Stop();
        }

        public void EnableReloading()
        {
            if (_reloadFromDeviceEnabled)
                _logsRepository.timer.Start();
        }


        /// <summary>
        /// The callback receives a success flag. Records count as loaded even on failure, and
        /// InvalidateRequerySuggested makes WPF re-evaluate CanExecute so the CanCmd-bound menu
        /// entry updates once processing has ended.
        /// </summary>
        private void LoadLogsFromDevice()
        {
            _logsRepository.LoadFromDevice((b) =>
            {
                LogsAreLoaded = true;
                CommandManager.InvalidateRequerySuggested();

                if (!b)
                {
                    ModalDialogs.ErrorWindow.ShowDialogStaticAsync(_Window, LnApp.AppName, SharedStrings.Resources.LogsViewErrorWhileDownloading, SharedStrings.Resources.LogsViewErrorWhileDownloadingSugg);
                }
            });
        }

        /// <summary>
        /// The event handlers run synchronously, so the Refresh below applies the filters and
        /// colors from the configuration they loaded.
        /// </summary>
        private void LoadLogCfgClicked()
        {
            if (LogSaveLoadEvent != null)
                LogSaveLoadEvent.Invoke(this, new LogCfgEventArgs() { action = LogConfigAction.Load });

            this.Refresh();
        }
        private void SaveLogCfgClicked()
        {
            if (LogSaveLoadEvent != null)
                LogSaveLoadEvent.Invoke(this, new LogCfgEventArgs() { action = LogConfigAction.Save });
        }

        /// <summary>
        /// Failed repository loads are ignored. On success, the level and group view models are
        /// rebuilt from the new settings object.
        /// </summary>
        private void infoRepoChanged(object sender, RepositoryResultEventArgs e)
        {
            if (!e.Success)
            {
                return;
            }
            // Re-reads the settings object because a successful load can replace it. The setters
            // above then write into the new object.
            _logsSettingsModel = _logsSettingsRepository.LogsSettings;
            // Runs the pattern validation again so invalidCustomFormat matches the newly loaded
            // pattern.
            this.CustomFormatProp = _logsSettingsModel.CustomFormat;
            // Levels is replaced by a new list and announced, while the group collection below is
            // cleared and refilled in place so the bound ObservableCollection instance stays the
            // same.
            _levels = new List<LevelItemViewModel>();
            foreach (LevelItem li in _logsSettingsModel.LevelIds)
            {
                _levels.Add(new LevelItemViewModel(li, (param) => Refresh()));
            }
            OnPropertyChanged("Levels");
            _groupIds.Clear();
            foreach (GroupIdItem id in _logsSettingsModel.GroupIds)
            {
                _groupIds.Add(new GroupIdItemViewModel(id, (param) => Refresh(), (param) => SettingColors()));
            }
            // Every settings-backed property is announced because its getter now reads from the
            // new settings object.
            OnPropertyChanged("CustomFormatProp");
            OnPropertyChanged("TimestampFormatProp");
            OnPropertyChanged("UseColorsProp");
            OnPropertyChanged("ShowTimeStampsProp");
            OnPropertyChanged("ShowLevelsProp");
            OnPropertyChanged("ShowGroupsProp");
            OnPropertyChanged("TimerRefreshRate");
            OnPropertyChanged("DefaultTextColorProp");
            OnPropertyChanged("TextSizeProp");
            OnPropertyChanged("AutoscrollLogsProp");
        }

        /// <summary>
        /// For example, with From at 10:00 and To unset, a record at 09:59 is hidden, while one at
        /// 11:00 is shown only if both its group and its level have ShowProp set. A record whose
        /// group id is not below the number of configured groups passes without any group or level
        /// check.
        /// </summary>
        private bool FilterLogs(object item)
        {
            LnLogRecordViewModel log = item as LnLogRecordViewModel;
            if (log == null) return false;
            // Records outside the time window are hidden. An unset To time does not limit the end.
            if (log.TimeProp < _TimeFilterFrom || (_TimeFilterTo != default(DateTime) && log.TimeProp > _TimeFilterTo)) return false;
            return (log.GroupIdProp >= GroupIds.Count || (GroupIds[(int)log.GroupIdProp].ShowProp && Levels[(int)log.LevelProp].ShowProp));
        }

        #region colors
        /// <summary>
        /// When colors are on, the background comes from the record's level. Otherwise every record
        /// gets the settings' default background.
        /// </summary>
        private Color GetBackColor(pclibCS.External.ELnLogLevel levelProp)
        {
            if (!UseColorsProp)
            {
                return LnLogsSettings._defaultBackColor;
            }
            return Levels[(int)levelProp].BackColorProp;
        }

        /// <summary>
        /// Group ids outside the configured groups always get black. In-range groups get their own
        /// color when colors are on and the settings' default text color otherwise.
        /// </summary>
        private Color SetForeColor(int groupId)
        {
            if (groupId < GroupIds.Count)
            {
                if (!UseColorsProp)
                {
                    return LnLogsSettings.DeserializeColor(DefaultTextColor);
                }
                return GroupIds[groupId].ForeColorProp;
            }
            return Colors.Black;
        }

        /// <summary>
        /// Iterates the filtered view, so records that are currently hidden keep their earlier
        /// colors until a later refresh shows them.
        /// </summary>
        private void SetColors()
        {
            foreach (LnLogRecordViewModel log in Logs)
            {
                log.SetBackColor(this.GetBackColor(log.LevelProp));
            }
        }

        private void SetForeColors()
        {
            foreach (LnLogRecordViewModel log in Logs)
            {
                log.SetForeColor(this.SetForeColor(log.GroupIdProp));
            }
        }
        #endregion

        /// <summary>
        /// Stores the total record count, including records hidden by the filter.
        /// </summary>
        private void SetActCount()
        {
            ActLogsCountProp = _logs.Count;
        }

        private void SetActTimes()
        {
            // With fewer than two records both times become default(DateTime). Through the setters
            // this makes the filter start the earliest possible time and leaves the end unset, so
            // no record is excluded by time.
            if (_logs.Count < 2)
            {
                ActLogsStartTimeProp = new DateTime();
                ActLogsEndTimeProp = new DateTime();
                return;
            }

            // Takes the times of the first and last entries in list order. With five records these
            // are _logs[0] and _logs[4].
            ActLogsStartTimeProp = _logs[0].TimeProp;
            ActLogsEndTimeProp = _logs[_logs.Count - 1].TimeProp;
        }

        /// <summary>
        /// Returns null when idx is past the end of the settings' group string array.
        /// </summary>
        internal string GetGroupIdString(int idx)
        {
            if (idx >= _logsSettingsRepository.LogsSettings._groupStrings.Length)
                return null;

            return _logsSettingsRepository.LogsSettings._groupStrings[idx];
        }

        /// <summary>
        /// Backing fields for the time window used by FilterLogs.
        /// </summary>
        private DateTime _TimeFilterFrom;
        private DateTime _TimeFilterTo;
        private LnMain _lnMain;
        private LnLogsRepository _logsRepository;
        private LnLogsSettingsRepository _logsSettingsRepository;
        private LnLogsSettings _logsSettingsModel;
        /// <summary>
        /// Backing list of the collection view. It is only changed inside the dispatcher calls and
        /// in ClearLogs, which runs through one of them.
        /// </summary>
        private List<LnLogRecordViewModel> _logs;
        private FindWindowView _findView;

        private DateTime _ActLogsStartTime;
        private DateTime _ActLogsEndTime;

        private int _ActLogsCount;



        private Window _Window;


        private ICollectionView _logsView;
        private List<LevelItemViewModel> _levels;
        private ObservableCollection<GroupIdItemViewModel> _groupIds;

        /// <summary>
        /// Read by the indexer to report an unusable custom timestamp pattern.
        /// </summary>
        private bool invalidCustomFormat;
        private string customFormatProp;

        private bool _reloadFromDeviceEnabled = false;

        private RelayCommand _refreshCommand;

        private bool _logsAreLoaded;

        private ICommand _findCommand;
        private ICommand _findNextCommand;
        private RelayCommand _SaveLogCfgCommand;
        private RelayCommand _LoadLogCfgCommand;

        /// <summary>
        /// Backing fields for SelectAllCmd and UnselectAllCmd.
        /// </summary>
        public RelayCommand _SelectAllCmd;
        public RelayCommand _UnselectAllCmd;

        [XmlIgnore]
        public ICommand Expandet { get; private set; }
        [XmlIgnore]
        public ICommand Collapsed { get; private set; }

        /// <summary>
        /// Set by the view. FindFullText invokes it directly after a match, so it must be assigned
        /// before any search succeeds.
        /// </summary>
        public Action<LnLogRecordViewModel> EnsureVisible;
        private ConfigData configData;

        /// <summary>
        /// Every change is written to the application configuration and saved immediately, so the
        /// expanded or collapsed state persists.
        /// </summary>
        [XmlIgnore]
        public Visibility VisibleSetting
        {
            get { return _visibleSetting; }
            set
            {
                if (_visibleSetting != value)
                {
                    _visibleSetting = value;
                    configData.AdvancedSettingsView = _visibleSetting;
                    AppConfigProvider<ConfigData>.SaveConfigData();
                    OnPropertyChanged("VisibleSetting");
                }
            }
        }

        public object CurrentItem
        {
            get
            {
                return _logsView.CurrentItem;
            }
            // Moves the view's currency and then recomputes CurrentItemIdx by a linear scan of the
            // filtered view. If the item is third in the view the index becomes 2, and if it is
            // not in the view the index stays -1.
            set
            {
                _logsView.MoveCurrentTo(value);
                int i = 0;
                CurrentItemIdx = -1;
                foreach (object o in _logsView)
                {
                    // Compares object references, so only the same record instance matches.
                    if (o as LnLogRecordViewModel == value)
                    {
                        CurrentItemIdx = i;
                        break;
                    }
                    i++;
                }

                this.OnPropertyChanged("CurrentItem");
            }
        }

        private Visibility _visibleSetting;
        /// <summary>
        /// True after a match. FindNext acts only while it is set, and NotFound uses it to choose
        /// between a not-found message and an offer to continue from the other end.
        /// </summary>
        private bool _finding;
        /// <summary>
        /// Previous search text. Searching for different text clears _finding first.
        /// </summary>
        private string _lastFounded;

        [XmlIgnore]
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        /// <summary>
        /// Clearing also resets the time window through SetActTimes, because fewer than two records
        /// remain.
        /// </summary>
        private void ClearLogs()
        {
            _logs.Clear();
            SetActCount();
            SetActTimes();
            Refresh();
        }

        private void _logsRepository_LnLogRecordAdded(object sender, LnLogsAddedEventArgs e)
        {
            // The repository passes its whole record list each time. Only entries past the current
            // local count are wrapped, so this depends on the repository list only ever growing
            // between clears.
            // The event can come from a worker thread. The list, counts, times and the view refresh
            // have to be updated on the UI thread, and Send priority runs them before other queued work.
            this._Window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
            {
                // For example, if _logs holds 10 records and e.NewLnLogs holds 13, only indices 10
                // to 12 are wrapped and appended.
                for (int i = _logs.Count; i < e.NewLnLogs.Count; i++)
                {
                    _logs.Add(new LnLogRecordViewModel(e.NewLnLogs[i]));
                }
                OnLogRecordsAdded();
            }));
        }

        private void OnLogRecordsAdded()
        {
            SetActCount();
            SetActTimes();
            Refresh();
        }

        /// <summary>
        /// The filter runs first because the coloring methods iterate the filtered view.
        /// </summary>
        private void Refresh()
        {
            _logsView.Refresh();
            SettingColors();
        }

        private void SettingColors()
        {
            SetColors();
            SetForeColors();
        }

        #region find and replace
        /// <summary>
        /// Searches record messages for text in the filtered view, downward or upward from
        /// CurrentItemIdx. A case-insensitive search upper-cases both the text and each message
        /// before comparing.
        /// </summary>
        private void FindFullText(string text, bool down, bool isCaseSensitive)
        {
            int i = 1;
            // New text starts a fresh search, so a miss shows the not-found message instead of
            // offering to continue.
            if (!text.Equals(_lastFounded))
            {
                _finding = false;
            }
            _lastFounded = text;
            string searchText = isCaseSensitive ? text : text.ToUpper();
            if (down)// Find down
            {
                foreach (LnLogRecordViewModel item in Logs)
                {
                    // i counts positions from 1 and is compared with CurrentItemIdx + 1, so every
                    // record up to and including the current one is skipped. With CurrentItemIdx
                    // 4, positions 1 to 5 (indices 0 to 4) are skipped and the search starts at
                    // index 5. With -1 it starts at index 0.
                    if (i++ > this.CurrentItemIdx + 1)
                    {
                        string itemText = isCaseSensitive ? item.MessageProp : item.MessageProp.ToUpper();
                        if (itemText.Contains(searchText))
                        {
                            CurrentItem = item;
                            EnsureVisible((LnLogRecordViewModel)Logs.CurrentItem);
                            _finding = true;
                            return;
                        }
                    }
                }
            }
            else// find up
            {
                // Upward search copies the view into a list so records can be read by index while
                // walking backwards.
                List<LnLogRecordViewModel> items = new List<LnLogRecordViewModel>();
                int count = 0;
                foreach (LnLogRecordViewModel item in Logs)
                {
                    items.Add(item);
                    count++;
                }
                // With no current item the loop below does nothing, but _finding is set, so
                // NotFound offers to continue from the end.
                if (this.CurrentItemIdx == -1)
                {
                    this.CurrentItemIdx = 0;
                    _finding = true;
                }
                // Int32.MaxValue, set by NotFound, becomes the record count. With 8 records the
                // loop then runs from index 7 down to 0.
                this.CurrentItemIdx = this.CurrentItemIdx == Int32.MaxValue ? count : this.CurrentItemIdx;

                for (i = this.CurrentItemIdx - 1; i >= 0; i--)
                {
                    if (i < items.Count)
                    {
                        LnLogRecordViewModel item = items[i];
                        string itemText = isCaseSensitive ? item.MessageProp : item.MessageProp.ToUpper();
                        if (itemText.Contains(searchText))
                        {
                            CurrentItem = item;
                            EnsureVisible((LnLogRecordViewModel)Logs.CurrentItem);
                            _finding = true;
                            return;
                        }
                    }
                }
            }
            // Reached only when no match was found in the chosen direction.
            this.NotFound();
        }

        /// <summary>
        /// Uses the text and options stored in the find window settings, not the arguments of the
        /// failed search.
        /// </summary>
        private void NotFound()
        {
            if (!_finding)
            {
                ModalDialogs.ErrorWindow eWindow = new ModalDialogs.ErrorWindow();
                eWindow.ShowDialog(this._Window, Resources.FindViewFind, string.Format(Resources.FindViewNotFound, _logsSettingsRepository.FindWindow.Text), Resources.FindViewNotFoundSolution);
            }
            else
            {
                // Cleared before asking, so if the continued search also finds nothing the
                // not-found message is shown instead of another offer.
                _finding = false;
                ModalDialogs.ConfirmWindow cancelWindow = new ModalDialogs.ConfirmWindow();
                if (cancelWindow.ShowDialog(this._Window, Resources.FindViewFind, string.Format(Resources.FindViewContinue, _logsSettingsRepository.FindWindow.Text)).Equals(true))
                {
                    // Downward search restarts from -1, which is the first record, and upward
                    // search from Int32.MaxValue, which is the last record.
                    this.CurrentItemIdx = _logsSettingsRepository.FindWindow.Down ? -1 : Int32.MaxValue;
                    FindFullText(_logsSettingsRepository.FindWindow.Text, _logsSettingsRepository.FindWindow.Down, _logsSettingsRepository.FindWindow.IsCaseSensitive);
                }
            }
        }

        /// <summary>
        /// Does nothing until a search has found a match and _finding is still set.
        /// </summary>
        private void FindNextFullTextCmd()
        {
            if (_finding)
            {
                FindFullText(_logsSettingsRepository.FindWindow.Text, _logsSettingsRepository.FindWindow.Down, _logsSettingsRepository.FindWindow.IsCaseSensitive);
            }
        }
        /// <summary>
        /// Opens the find window modally over the owning window, with FindFullText as the callback
        /// that runs the search.
        /// </summary>
        private void FindFullTextCmd()
        {
            _findView = new FindWindowView(_logsSettingsRepository.FindWindow, FindFullText);
            _findView.Owner = _Window;
            _findView.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Marshalled to the UI thread in the same way as added records, because ClearLogs changes
        /// the list that backs the view.
        /// </summary>
        private void _logsRepository_LnLogRecordsCleared(object sender, EventArgs e)
        {
            this._Window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => ClearLogs()));
        }

        /// <summary>
        /// Removes the repository subscriptions made in the constructor.
        /// </summary>
        protected override void OnDispose()
        {
            _logsRepository.LnLogRecordsAdded -= this._logsRepository_LnLogRecordAdded;
            _logsRepository.LnLogRecordsCleared -= this._logsRepository_LnLogRecordsCleared;
            base.OnDispose();
        }
        /// <summary>
        /// Holds the result of the most recent indexer lookup, which Error returns.
        /// </summary>
        string error;
        public string Error
        {
            get
            {
                return error;
            }
        }
        /// <summary>
        /// Only CustomFormatProp is validated. Every other column returns null and clears Error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                error = null;
                if ((columnName == "CustomFormatProp") && (invalidCustomFormat))
                {
                    error = Resources.InvalidTimeFormat;
                }
                return error;
            }
        }
    }
}
