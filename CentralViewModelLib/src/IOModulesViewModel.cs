/*
 * Shows the I/O module configuration and live I/O state, and lets the user edit I/O actions and
 * the I/O script. InitModules builds the action list and the module list from the configuration
 * repository. When the configuration repository changes, InitModules runs again. When the
 * real-time repository changes, BuildModel re-reads every module. Each real-time property change
 * updates one module and may add a message to the tray balloon. Every real-time handler does
 * nothing until Modules holds at least one module, so InitModules must succeed first. The same
 * _ioActions collection is passed to every IOModule, and every IOAction receives this view model.
 * SelectedIndex chooses which context menu is published.
 */
using AppLib;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using AppLib.ModalDialogs;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.IO;
using System.Media;
using CentralModelLib.Model.RealTime;
using AppLib.Balloons;

namespace CentralViewModelLib
{
    public class IOModulesViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Supplies IOConfiguration, the option list and ScriptVersion; its RepoChanged event
        /// triggers InitModules.
        /// </summary>
        private ConfigurationRepository configRepo;
        /// <summary>
        /// Provides the context menu used for MenuEnum.General.
        /// </summary>
        private GlobalConfigRepository globalRepo;

        private Window _window;
        private LnMain lnMain;

        private ObservableCollection<ContextMenuItem> contextMenuForActions;
        private ObservableCollection<ContextMenuItem> contextMenuForScript;

        /// <summary>
        /// Real-time property names are built as IO_MODULE + number + STATE, IN or OUT, for example
        /// "IOModule3In"; both BuildModel and _realTimeData_PropertyChanged depend on this pattern.
        /// </summary>
        private const string IO_MODULE = "IOModule";
        private const string STATE = "State";
        private const string IN = "In";
        private const string OUT = "Out";

        /// <summary>
        /// A single balloon view model shared by all notifications; new messages are added in front
        /// of its Messages text.
        /// </summary>
        private IOBalloonViewModel _ioBallonViewModel;

        private RealTimeDataRepository _repo;
        private RealTimeData _realTimeData;

        private DeviceInfoRepository _devInfoRepo;

        /// <summary>
        /// Becomes true in InitModules and drops back to false when any module has no matching
        /// configuration option.
        /// </summary>
        private bool isCompatible;

        private ObservableCollection<IOModule> modules;
        private ObservableCollection<IOAction> _ioActions;

        /// <summary>
        /// DeleteAction removes these actions, while CanDeleteAction checks only _selectedIOAction.
        /// </summary>
        private List<IOAction> selectedIOActions;
        private IOAction _selectedIOAction;

        private IOScript _ioScript;

        /// <summary>
        /// Cast to MenuEnum to choose the context menu; it starts at 0.
        /// </summary>
        private int _selectedIndex;

        #endregion

        #region Events

        /// <summary>
        /// Raised after InitModules has filled Modules and before BuildModel runs.
        /// </summary>
        public event EventHandler LoadedModules;

        #endregion Events

        #region Properties
        public bool IsCompatible
        {
            get { return isCompatible; }
            private set
            {
                if (isCompatible != value)
                {
                    isCompatible = value;
                    OnPropertyChanged("IsCompatible");
                }
            }
        }

        public ObservableCollection<IOModule> Modules
        {
            get { return modules; }
            set
            {
                if (modules != value)
                {
                    modules = value;
                    OnPropertyChanged("Modules");
                }
            }
        }
        /// <summary>
        /// Sorted by Idx and filtered to connected modules; the filter is not live, so Refresh must
        /// be called after IsConnected changes.
        /// </summary>
        public ICollectionView ModulesSurveillance { get; set; }

        #endregion Properties

        #region Commands

        public ICommand AddActionCmd { get; private set; }

        public ICommand DeleteActionCmd { get; private set; }

        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        #endregion Commands

        #region Constructors
        /// <summary>
        /// I/O module view model
        /// </summary>
        /// <param name="lnMain"></param>
        /// <param name="configRepo"></param>
        /// <param name="repo"></param>
        /// <param name="devInfoRepo"></param>
        /// <param name="window"></param>
        public IOModulesViewModel(LnMain lnMain, ConfigurationRepository configRepo,
                        RealTimeDataRepository repo, DeviceInfoRepository devInfoRepo, Window window)
        {
            IsCompatible = false;

            _window = window;
            _repo = repo;
            _realTimeData = repo.Data;
            _ioBallonViewModel = new IOBalloonViewModel();

            this.lnMain = lnMain;
            this.configRepo = configRepo;

            _devInfoRepo = devInfoRepo;

            // These subscriptions are made before the first InitModules call, so a configuration
            // loaded later still builds the modules.
            this.configRepo.RepoChanged += new EventHandler<RepositoryResultEventArgs>(configRepo_RepoChanged);
            _repo.RepoChanged += new EventHandler<RepositoryResultEventArgs>(repo_RepoChanged);
            _realTimeData.PropertyChanged += new PropertyChangedEventHandler(_realTimeData_PropertyChanged);

            globalRepo = new GlobalConfigRepository(lnMain, configRepo, window);

            AddActionCmd = new RelayCommand(param => AddAction(), param => CanAddAction(), "AddAction");
            DeleteActionCmd = new RelayCommand(param => DeleteAction(), param => CanDeleteAction(), "DeleteAction");

            contextMenuForActions = new ObservableCollection<ContextMenuItem>
            {
                new ContextMenuItem { Command = AddActionCmd, StringIcon = "\uE109", Content = SharedStrings.Resources.AddAction },
                new ContextMenuItem { Command = DeleteActionCmd, StringIcon = "\uE108", Content = SharedStrings.Resources.DeleteAction }
            };

            contextMenuForScript = new ObservableCollection<ContextMenuItem>
            {
                new ContextMenuItem { Command = new RelayCommand(param => VerifyScript(), param => CanVerifyScript(), "VerifyScript"), StringIcon = "\uE10B", Content = SharedStrings.Resources.Verify },
                new ContextMenuItem { Command = new RelayCommand(param => LoadScript(), param => CanLoadScript(), "LoadScript"), StringIcon = "\uE1A5", Content = SharedStrings.Resources.LoadScript },
                new ContextMenuItem { Command = new RelayCommand(param => SaveScript(), param => CanSaveScript(), "SaveScript"), StringIcon = "\uE105", Content = SharedStrings.Resources.SaveScript }
            };

            _ioActions = new ObservableCollection<IOAction>();
            Modules = new ObservableCollection<IOModule>();
            // Wraps the collection created on the line before, so InitModules clears and refills
            // Modules instead of replacing it.
            ModulesSurveillance = new ListCollectionView(Modules);
            ModulesSurveillance.SortDescriptions.Add(new System.ComponentModel.SortDescription("Idx",
                                                     System.ComponentModel.ListSortDirection.Ascending));
            ModulesSurveillance.Filter = x => ((IOModule)x).IsConnected;

            // Modules are built here only if the configuration is already loaded; otherwise the
            // build waits for configRepo_RepoChanged.
            if ((Modules.Count == 0) && (configRepo.IOConfiguration != null) && (this.configRepo.Configuration.Options.Count != 0))
            {
                InitModules();
            }

            // Publishes the context menu for the starting tab.
            SetMenuItems((MenuEnum)_selectedIndex);
        }
        #endregion Constructors
        #region Methods
        
        #region script
        /// <summary>
        /// Loading needs an activated script; saving also needs script text that is not blank.
        /// </summary>
        private bool CanLoadScript()
        {
            return IOScript != null && IOScript.IsActivated;
        }
        private bool CanSaveScript()
        {
            return IOScript != null && !String.IsNullOrWhiteSpace(IOScript.Script) && IOScript.IsActivated;
        }

        /// <summary>
        /// Writes the script text to the chosen file; any exception during the dialog or the write
        /// shows an error window and nothing else.
        /// </summary>
        private void SaveScript()
        {
            SaveFileDialog saveDialog = new SaveFileDialog();

            saveDialog.Filter = SharedStrings.Resources.ScriptDialogCfgFilter;

            try
            {
                if (saveDialog.ShowDialog() == true)
                {
                    File.WriteAllText(saveDialog.FileName, IOScript.Script);
                }
            }
            catch (Exception)
            {
                ErrorWindow errorWin = new ErrorWindow();
                errorWin.ShowDialog(Application.Current.MainWindow, LnApp.AppName, SharedStrings.Resources.UnableToSaveFile, SharedStrings.Resources.CheckSureTheFileIsNotOpenInAnotherProgram);
            }
        }

        /// <summary>
        /// Replaces IOScript.Script with the whole contents of the chosen file; a missing file or
        /// any exception shows the same error window.
        /// </summary>
        private void LoadScript()
        {
            OpenFileDialog openDialog = new OpenFileDialog();

            openDialog.Filter = SharedStrings.Resources.ScriptDialogCfgFilter;

            try
            {
                if (openDialog.ShowDialog() == true)
                {
                    if (!File.Exists(openDialog.FileName))
                    {
                        ErrorWindow errorWin = new ErrorWindow();
                        errorWin.ShowDialog(Application.Current.MainWindow, LnApp.AppName, SharedStrings.Resources.UnableToOpenFile,
                                                                                     SharedStrings.Resources.CheckSureTheFileIsNotOpenInAnotherProgram);
                        return;
                    }
                    IOScript.Script = File.ReadAllText(openDialog.FileName);
                }
            }
            catch (Exception)
            {
                ErrorWindow errorWin = new ErrorWindow();
                errorWin.ShowDialog(Application.Current.MainWindow, LnApp.AppName, SharedStrings.Resources.UnableToOpenFile, SharedStrings.Resources.CheckSureTheFileIsNotOpenInAnotherProgram);
            }
        }
        /// <summary>
        /// Every change that leaves an IOConfiguration and a non-empty option list rebuilds all
        /// actions and modules.
        /// </summary>
        private void configRepo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            if ((configRepo.IOConfiguration != null) && (configRepo.Configuration.Options.Count != 0))
            {
                InitModules();
            }
        }
        /// <summary>
        /// Rebuilds everything from the repository: actions first, then one IOModule per model
        /// module, linked to the option whose code (first character dropped) equals Idx + 500.
        /// </summary>
        private void InitModules()
        {
            // Both lists are cleared before the rebuild, so views bound to them see the same
            // collection instances.
            _ioActions.Clear();
            Modules.Clear();
            IsCompatible = true;

            IOScript = new IOScript(configRepo.IOConfiguration.IOScript);

            foreach (IOActionModel ioAction in configRepo.IOConfiguration.IOActions)
            {
                _ioActions.Add(new IOAction(ioAction, this, configRepo.ScriptVersion));
            }

            foreach (IOModuleModel module in configRepo.IOConfiguration.IOModules)
            {
                // Each option code must be one character followed by an integer, because int.Parse
                // reads everything after the first character; module Idx 2 matches an option code
                // such as "X502".
                ConfigurationItem foundedConfigIO = configRepo.Configuration.Options.FirstOrDefault(c => int.Parse(c.Code.Substring(1)) == module.Idx + 500);
                if (foundedConfigIO == null)
                {
                    // Stops at the first module without an option; modules added so far stay in
                    // the list, and LoadedModules and BuildModel are skipped.
                    IsCompatible = false;
                    return;
                }
                Modules.Add(new IOModule(module, lnMain, _ioActions)
                {
                    Config = new ConfigurationItemViewModel(foundedConfigIO, _devInfoRepo.DeviceInfo.UnitType),
                    TargetId = _repo.TargetId,
                    TargetTunnel = _repo.TargetTunnel
                });
            }

            if (LoadedModules != null)
            {
                LoadedModules(this, EventArgs.Empty);
            }

            // Copies the current real-time values into the newly built modules.
            if (Modules.Count > 0)
            {
                BuildModel();
            }
        }

        /// <summary>
        /// Adds the new action to the repository model first and then wraps it for the view, so the
        /// two lists stay in step.
        /// </summary>
        private void AddAction()
        {
            // first, model
            IOActionModel ioAction = new IOActionModel { Name = GetUniqueName(SharedStrings.Resources.Action, 1),
                                                         Idx = Guid.NewGuid() };
            // The random Guid gives each new action a distinct Idx.
            configRepo.IOConfiguration.IOActions.Add(ioAction);
            _ioActions.Add(new IOAction(ioAction, this, configRepo.ScriptVersion));
        }
        /// <summary>
        /// Recursive
        /// </summary>
        /// <param name="name"></param>
        /// <param name="idx"></param>
        /// <returns></returns>
        private string GetUniqueName(string name, int idx)
        {
            // Tries name_1, name_2 and so on until a name is free; if "Action_1" and "Action_2"
            // exist, two recursive calls return "Action_3".
            string newName = name + "_" + idx;
            if (_ioActions.Any(x => x.Name == newName))
            {
                idx++;
                newName = GetUniqueName(name, idx);
            }
            return newName;
        }

        /// <summary>
        /// Clears every input's activation and deactivation references to a deleted action before
        /// removing that action from the model and from the view list, so no input keeps pointing
        /// at it.
        /// </summary>
        private void DeleteAction()
        {
            // The loop walks SelectedIOActions, which is a different collection from _ioActions,
            // so removing items inside the loop does not disturb it.
            foreach (IOAction action in SelectedIOActions)
            {
                foreach (IOModule module in Modules)
                {
                    foreach (IOInput input in module.Inputs)
                    {
                        if (input.DeactivationAction == action) input.DeactivationAction = null;
                        if (input.ActivationAction == action) input.ActivationAction = null;
                    }
                }
                configRepo.IOConfiguration.IOActions.Remove(action.Model);
                _ioActions.Remove(action);
            }
        }
        private bool CanDeleteAction()
        {
            return _selectedIOAction != null;
        }
        private bool CanAddAction()
        {
            return configRepo.IOConfiguration != null;
        }
        /// <summary>
        /// An empty or null status from the repository counts as success; any other text is shown
        /// as the build log.
        /// </summary>
        private void VerifyScript()
        {
            string status = configRepo.VerifyScript();
            if (string.IsNullOrEmpty(status))
            {
                _ioScript.Log = "Build succeeded";
                return;
            }
            _ioScript.Log = status;
        }
        private bool CanVerifyScript()
        {
            return configRepo.IOConfiguration != null && _ioScript.IsActivated && !string.IsNullOrEmpty(_ioScript.Script);
        }
        public ObservableCollection<IOAction> IOActions { get { return _ioActions; } }
        public List<IOAction> SelectedIOActions
        {
            get { return selectedIOActions; }
            set
            {
                if (selectedIOActions != value)
                {
                    selectedIOActions = value;
                    OnPropertyChanged("SelectedIOActions");
                }
            }
        }
        public IOAction SelectedIOAction
        {
            get { return _selectedIOAction; }
            set
            {
                if (value != _selectedIOAction)
                {
                    _selectedIOAction = value;
                    OnPropertyChanged("SelectedIOAction");
                }
            }
        }

        public IOScript IOScript
        {
            get { return _ioScript; }
            set
            {
                if (value != _ioScript)
                {
                    _ioScript = value;
                    OnPropertyChanged("IOScript");
                }
            }
        }
        /// <param name="menu">The selected menu</param>
        private void SetMenuItems(MenuEnum menu)
        {
            // Any value outside these three cases keeps the current menu, but the change
            // notification is still raised.
            switch (menu)
            {
                case MenuEnum.General:
                    ContextMenuItems = globalRepo.ContextMenuItems;
                    break;
                case MenuEnum.Actions:
                    ContextMenuItems = contextMenuForActions;
                    break;
                case MenuEnum.Scripts:
                    ContextMenuItems = contextMenuForScript;
                    break;
            }
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Property for binding the selected tab to the IndexOfElement property of the tab control.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            // The context menu is switched before SelectedIndex is announced.
            set
            {
                if (value != _selectedIndex)
                {
                    _selectedIndex = value;
                    SetMenuItems((MenuEnum)value);
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }
        #endregion script

        #region surveillance
        /// <summary>
        /// Re-reads state, inputs and outputs for all modules whenever the real-time repository
        /// reports a change.
        /// </summary>
        private void repo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            if (Modules.Count > 0)
            {
                BuildModel();
            }
        }

        /// <summary>
        /// Gets the module number from the property name; for "IOModule12State", startIndex is 8
        /// and IndexOf("State") is 10, so Substring(8, 2) gives 12. Here the number is a zero-based
        /// position in Modules.
        /// </summary>
        private void _realTimeData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith(IO_MODULE) && (Modules.Count > 0))
            {
                int startIndex = IO_MODULE.Length;
                int idx = -1;
                //state
                if (e.PropertyName.EndsWith(STATE))
                {
                    int endIndex = e.PropertyName.IndexOf(STATE);
                    idx = int.Parse(e.PropertyName.Substring(startIndex, endIndex - startIndex));
                    // A number past the end of Modules is ignored.
                    if (idx >= Modules.Count)
                        return;
                    PropertyInfo prop = _realTimeData.GetType().GetProperty(e.PropertyName);
                    Modules[idx].IsConnected = (bool)prop.GetValue(_realTimeData, null);
                    // Refreshes the filtered view so the module appears or disappears.
                    ModulesSurveillance.Refresh();
                }
                //input
                else if (e.PropertyName.EndsWith(IN))
                {
                    int endIndex = e.PropertyName.IndexOf(IN);
                    idx = int.Parse(e.PropertyName.Substring(startIndex, endIndex - startIndex));
                    if (idx >= Modules.Count)
                        return;
                    PropertyInfo prop = _realTimeData.GetType().GetProperty(e.PropertyName);
                    int old = Modules[idx].In;
                    Modules[idx].In = (int)prop.GetValue(_realTimeData, null);
                    
                    // Input changes only notify the user after the repository is initialized. A
                    // minimized main window is restored to the value of its LastState property,
                    // read by reflection, so the main window type must have that property.
                    if (_repo.IsInitialized)
                    {
                        if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                        {
                            Application.Current.MainWindow.WindowState = (WindowState)Application.Current.MainWindow.GetType().GetProperty("LastState").GetValue(Application.Current.MainWindow, null);
                            Application.Current.MainWindow.Activate();
                        }
                        // The old value is passed so that only changed bits are reported.
                        NotifyIOModuleInput(idx, Modules[idx], old);
                    }
                }
                //output
                else if (e.PropertyName.EndsWith(OUT))
                {
                    int endIndex = e.PropertyName.IndexOf(OUT);
                    idx = int.Parse(e.PropertyName.Substring(startIndex, endIndex - startIndex));
                    if (idx >= Modules.Count)
                        return;
                    PropertyInfo prop = _realTimeData.GetType().GetProperty(e.PropertyName);
                    int old = Modules[idx].Out;
                    Modules[idx].Out = (int)prop.GetValue(_realTimeData, null);
                    NotifyIOModuleOutput(Modules[idx], old);
                }
            }
        }

        /// <summary>
        /// Compares the lowest four bits of the new and old output values; for example, old 5
        /// (0101) and new 6 (0110) differ in bits 0 and 1, so two messages can be added.
        /// </summary>
        private void NotifyIOModuleOutput(IOModule ioModule, int oldValue)
        {
            int value = ioModule.Out;
            string msg = _ioBallonViewModel.Messages;

            int oldBitValue = 0;
            int bitValue = 0;

            for (int i = 0; i < 4; i++)
            {
                bitValue = (value >> i) & 1;
                oldBitValue = (oldValue >> i) & 1;
                if (oldBitValue != bitValue)
                {
                    if (ioModule.Outputs[i].Notification)
                    {
                        // The module number in the message is the module's Idx, and the output
                        // number is the bit position plus one.
                        msg = string.Format(SharedStrings.Resources.IONotificationMessageOut, DateTime.Now.ToString(SharedStrings.Resources.ShortTimeFormat), (ioModule.Idx - 1) + 1, i + 1, oldBitValue, bitValue) + msg;
                        
                        if(ioModule.Inputs[i].Beep)
                        {
                            // Falls back to the system beep when the beep wave file is missing.
                            if (!File.Exists(Paths.beepPath))
                            {
                                Console.Beep();
                            }
                            else
                            {
                                SoundPlayer player = new SoundPlayer(Paths.beepPath);
                                player.Play();
                            }
                        }

                        _ioBallonViewModel.Messages = msg;
                        // A new balloon is opened only when none is open; an open balloon already
                        // has the shared view model as its DataContext.
                        if (TaskbarIconFactory.NotifyIcon.CustomBalloon == null || !TaskbarIconFactory.NotifyIcon.CustomBalloon.IsOpen)
                        {
                            TaskbarIconFactory.NotifyIcon.ShowCustomBalloon(new IOBalloon() { DataContext = _ioBallonViewModel }, PopupAnimation.Slide, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same bit comparison as NotifyIOModuleOutput, but for inputs; modul is the zero-based
        /// position, shown as modul + 1.
        /// </summary>
        private void NotifyIOModuleInput(int modul, IOModule ioModule, int oldValue)
        {
            int value = ioModule.In;
           
            string msg = _ioBallonViewModel.Messages;

            int oldBitValue = 0;
            int bitValue = 0;

            for (int i = 0; i < 4; i++)
            {
                bitValue = (value >> i) & 1;
                oldBitValue = (oldValue >> i) & 1;

                if (oldBitValue != bitValue)
                {
                    if (ioModule.Inputs[i].Notification)
                    {
                        msg = string.Format(SharedStrings.Resources.IONotificationMessageIn, DateTime.Now.ToString(SharedStrings.Resources.ShortTimeFormat), modul + 1, i + 1, oldBitValue, bitValue) + msg;
                        
                        if (ioModule.Inputs[i].Beep)
                        {
                            if (!File.Exists(Paths.beepPath))
                            {
                                Console.Beep();
                            }
                            else
                            {
                                SoundPlayer player = new SoundPlayer(Paths.beepPath);
                                player.Play();
                            }
                        }

                        _ioBallonViewModel.Messages = msg;
                        if (TaskbarIconFactory.NotifyIcon.CustomBalloon == null || !TaskbarIconFactory.NotifyIcon.CustomBalloon.IsOpen)
                        {
                            TaskbarIconFactory.NotifyIcon.ShowCustomBalloon(new IOBalloon() { DataContext = _ioBallonViewModel }, PopupAnimation.Slide, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads state, inputs and outputs for up to 8 modules through reflection, so the data
        /// must have these properties.
        /// </summary>
        private void BuildModel()
        {
            // Reads at most 8 modules. The real-time properties with index i go to the module
            // whose Idx is i + 1, but IsConnected is set on Modules[i] by position; for example, i
            // = 0 reads IOModule0State and updates the module with Idx 1.
            for (int i = 0; i < Math.Min(8, Modules.Count); i++)
            {
                PropertyInfo prop = _realTimeData.GetType().GetProperty(IO_MODULE + i + STATE);
                Modules[i].IsConnected = (bool)prop.GetValue(_realTimeData, null);
                
                prop = _realTimeData.GetType().GetProperty(IO_MODULE + i + IN );
                int input = (int)prop.GetValue(_realTimeData, null);
                
                prop = _realTimeData.GetType().GetProperty(IO_MODULE + i + OUT);
                int output = (int)prop.GetValue(_realTimeData, null);

                UpdateModule(i + 1, input, output);
            }
            ModulesSurveillance.Refresh();
        }

        /// <summary>
        /// Does nothing when no module has the given Idx.
        /// </summary>
        private void UpdateModule(int idx, int inputs, int outputs)
        {
            IOModule module = Modules.FirstOrDefault(x => x.Idx == idx);
            if (module != null)
            {
                module.In = inputs;
                module.Out = outputs;
            }
        }
        #endregion surveillance
        #endregion Methods
    }
}
