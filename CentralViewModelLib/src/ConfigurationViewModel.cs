/*
 * Keeps an observable list of configuration item view models in step with the repository's
 * configuration, and exposes a sorted view of it that can be filtered to starred items. The list
 * stays empty until the repository raises RepoChanged with a successful result. Each such event
 * then updates, inserts or removes items by code and keeps the list in ascending numeric-code
 * order. It also marks items found in the saved star list, restores the saved filter state, and
 * raises Loaded. Printing renders the current list as a fixed-width text table.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using AppLib.ModalDialogs;
using CentralViewModelLib.ConfigAppData;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using SharedStrings;
using static AppLib.ModalDialogs.InformationWindow;
using static AppLib.Settings.AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>;
using static SharedStrings.Resources;
using AppLib;
using System.Windows;

namespace CentralViewModelLib
{
    public class ConfigurationViewModel : ViewModelBase
    {
        private Window _window;
        private LnMain _lnMain;
        private readonly ConfigurationRepository repo;
        private readonly DeviceInfoRepository devInfoRepo;
        private GlobalConfigRepository globalrepo;
        private ConfigData configData;
        /// <summary>
        /// The setter only raises a change when the value differs; the change handler raises
        /// Version itself, because the repository can replace the value underneath.
        /// </summary>
        public string Version
        {
            get { return repo.Configuration.Version; }
            private set
            {
                if (repo.Configuration.Version == value) return;
                repo.Configuration.Version = value;
                OnPropertyChanged(nameof(Version));
            }
        }
        public ObservableCollection<ConfigurationItemViewModel> Options { get; private set; }
        public ListCollectionView OptionsView { get; private set; }
        public event Action Loaded;
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }
        /// <summary>
        /// False for an empty list or when any item reports an error; no change notification is
        /// raised for it here.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return Options.Count > 0 && Options.All(o => o.Error == null);
            }
        }

        public ConfigurationViewModel(LnMain lnMain, ConfigurationRepository repo, DeviceInfoRepository devInfoRepo, System.Windows.Window window)
        {
            if (repo == null)
                throw new ArgumentNullException("repo");

            _lnMain = lnMain;
            this.repo = repo;
            this.devInfoRepo = devInfoRepo;
            this._window = window;
            
            // The context menu collection is the same instance the global repository owns, not a
            // copy.
            globalrepo = new GlobalConfigRepository(lnMain, repo, window); 
            ContextMenuItems = globalrepo.ContextMenuItems;
            
            configData = GetConfigData;
            // Defaults are added only when the saved star list is empty, so an emptied list gets
            // these codes again at the next construction.
            if(configData != null && configData.StarList.Count == 0)
            {
                configData.StarList.AddRange(new string[] { "011", "012", "111", "112", "071", "171", "981", "912", "700", "600", "994", "962" });
            }

            this.repo.RepoChanged += OnCfgChanged;
            Options = new ObservableCollection<ConfigurationItemViewModel>();
            OptionsView = new ListCollectionView(Options);
            // Printing is enabled only while at least one item is listed.
            PrintCfgCommand = new RelayCommand(param => printCfg(),
                                                param => { return Options.Count > 0;  },
                                                "PrintfCfg");
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private bool isFilteringStar;

        public bool IsFilteringStar
        {
            get
            {
                return isFilteringStar;
            }
            set
            {
                if (isFilteringStar == value) return;
                // The saved flag is written before the filter changes, so the next change event
                // restores the same state.
                if (configData != null) configData.IsFilteredStar = value;
                isFilteringStar = value;
                if (value == true)
                {
                    OptionsView.Filter = c => c != null && ((ConfigurationItemViewModel)c).Star == true;
                }
                else OptionsView.Filter = null;
                // Raising OptionsView as well as the flag lets bindings pick up the new filter.
                OnPropertyChanged(nameof(OptionsView));
                OnPropertyChanged(nameof(IsFilteringStar));
            }
        }

        public ICommand PrintCfgCommand { get; private set; }

        private void printCfg()
        {
            StringBuilder sb = new StringBuilder();
            // Left-aligns the code in 10 columns and the name in 40, with the value unpadded at
            // the end.
            const string fmt = "{0,-10} {1,-40} {2}";

            sb.AppendLine(string.Format(fmt,
                                            Resources.Code,
                                            Resources.Name,
                                            Resources.Value));

            foreach (var item in Options)
            {
                sb.AppendLine(string.Format(fmt,
                                                item.Code,
                                                item.Name,
                                                item.ValueString));
            }
            Utils.PrintText(sb.ToString(), Resources.CfgForCu + " " + devInfoRepo.DeviceInfo.SerialNumber, Resources.Cfg, 12);
        }

        private void OnCfgChanged(object sender, RepositoryResultEventArgs e)
        {
            logger.Info("configuration view model - on cfg changed start.");
            // On a failed result the list is left as it was, but Loaded is still raised below.
            if (e.Success)
            {
                logger.Debug("configuration view model - Options.Clear() done.");
                foreach (ConfigurationItem i in repo.Configuration.Options)
                {
                    // Existing view models are matched by code and reused, so the bound objects
                    // survive a reload.
                    ConfigurationItemViewModel configItemVM = Options.FirstOrDefault(x => x.OptionItem.Code == i.Code);

                    if (i.IsVisible)
                    {
                        if (configItemVM != null)
                        {
                            configItemVM.OptionItem = i;
                        }
                        else
                        {
                            configItemVM = new ConfigurationItemViewModel(i, devInfoRepo.DeviceInfo.UnitType);
                            // Get CodeInt
                            int configItemInt;
                            // The code minus its first character must parse as an integer, e.g.
                            // "A105" gives 105; otherwise the new item is dropped and never
                            // listed.
                            if (!int.TryParse(i.Code.Substring(1), out configItemInt)) continue;
                            // Find the first option whose CodeInt is not less than the current one
                            int idx = 0;
                            // Keeps ascending CodeInt order: with 11, 71 and 112 listed, 100 stops
                            // at index 2 and goes before 112; an equal value goes before the
                            // existing one.
                            while (idx < Options.Count && Options[idx].CodeInt < configItemInt)
                            {
                                idx++;
                            }
                            Options.Insert(idx, configItemVM);
                        }
                        // Stars are only ever set here, never cleared.
                        if (configData  != null  && configData.StarList.Contains(configItemVM.Code))
                            configItemVM.Star = true;

                    }
                    else
                    {
                        if (configItemVM != null)
                        {
                            Options.Remove(configItemVM);
                        }
                    }
                }
                // Runs backwards so RemoveAt does not shift indices still to be checked; it drops
                // items whose code no longer exists in the repository.
                for (int i = Options.Count - 1; i >= 0; i--)
                {
                    if (repo.Configuration.Options.FirstOrDefault(x => x.Code == Options[i].OptionItem.Code) == null)
                    {
                        Options.RemoveAt(i);
                    }
                }
                logger.Info("configuration view model - foreach options done.");
                // With no config data the star filter is turned on. If the flag is unchanged the
                // setter returns early, and the Refresh below re-evaluates the current filter.
                IsFilteringStar = configData == null || configData.IsFilteredStar;

                OnPropertyChanged(nameof(Version));
                OptionsView.Refresh();
                logger.Info("configuration view model - refresh done.");

                // Warns only when IO modules are supported, items were loaded and the IO
                // configuration was not.
                if (repo.IoModulesSupported && Options.Count > 0 && !repo.IOConfigurationLoaded)
                {
                    ShowDialogStaticAsync(_window,
                                            AppNameServiceTool,
                                            IOMododulesSettingsWasNotLoaded,
                                            IOMododulesSettingsWasNotLoadedSugg);
                }

            }
            // Raised after every change event, whether or not it succeeded.
            if (Loaded != null)
            {
                Loaded.Invoke();
            }
        }

        public void OpenCfg(string fileName)
        {
            globalrepo.OpenCfg(fileName);
        }

    }
}
