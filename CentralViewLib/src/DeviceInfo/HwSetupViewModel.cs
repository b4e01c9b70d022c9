/*
 * Presents a device's hardware setup, loaded from a repository, as a collection of block view
 * models. It lets the user print the setup as indented XML text or as a schema, zoom, reload it,
 * and switch actual-hardware checking on or off. The constructor subscribes to the repository's
 * events, so each successful load replaces HwBlocks and reapplies the checkbox states through
 * UpdateView. Each unit-type checkbox property pushes its value into the DescriptionVisible flag
 * of matching blocks through setDescriptionVisibilityForUnit, and AllUnitChecked drives all ten of
 * them at once. Command availability is computed from the firmware version, the connection state
 * and the repository's checking flag.
 */
using AppLib;
using AppLib.ModalDialogs;
using CentralViewModelLib.DeviceInfo;
using CentralModelLib.Repository;
using SharedStrings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml;

namespace CentralViewLib.DeviceInfo
{
    public class HwSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Only OnHwSetupChanged changes the contents, by clearing and refilling from
        /// repo.HwBlocks. The instance itself is never replaced, so views bound to it keep working.
        /// </summary>
        public ObservableCollection<HwBlocksViewModelBase> HwBlocks { get; private set; }
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        private readonly HwSetupRepository repo;
        private readonly DeviceInfoRepository devInfoRepo;
        /// <summary>
        /// May be null; RefreshCmd then treats the device as connected.
        /// </summary>
        private readonly LnMain lnMain;
        /// <summary>
        /// Owner window for the fit-to-page question in printSchema and for the error dialog.
        /// </summary>
        private readonly Window window;

        /// <summary>
        /// Each zoom step adds or subtracts 0.1, and the Scale setter clamps the result into 0.1 to
        /// 3.0.
        /// </summary>
        public const double SCALE_STEP = 0.1, SCALE_MIN = 0.1, SCALE_MAX = 3.0;
        private double scale = 1.0;

        public XmlDocument Document { get { return repo.Document; } }
        
        public double Scale
        {
            get { return scale; }
            private set
            {
                // Equality is tested before clamping, so a value that clamps back to the current
                // scale still raises PropertyChanged. For example, with scale at 3.0, assigning
                // 3.1 passes the check, is clamped to 3.0 and notifies.
                if (scale == value)
                    return;
                // Repeated 0.1 steps accumulate floating-point error, so this clamp keeps the last
                // step from leaving the range.
                scale = Math.Max(SCALE_MIN, Math.Min(SCALE_MAX, value));
                OnPropertyChanged(nameof(Scale));
            }
        }
        
        public SynchCommand RefreshCmd { get; private set; }
        public ICommand PrintHwTextCmd { get; private set; }
        public ICommand PrintHwSchemaCmd { get; private set; }
        public ICommand ZoomInCmd { get; private set; }
        public ICommand ZoomOutCmd { get; private set; }
        public ICommand StartCheckingActualSetupCmd { get; private set; }
        public ICommand EndCheckingActualSetupCmd { get; private set; }
        /// <summary>
        /// Read live from the repository; repo_CheckingActualHwStateActiveChanged raises the change
        /// notification.
        /// </summary>
        public bool IsCheckingActualHwStateActive { get { return repo.CheckingActualHwStateActive; } }

        /// <summary>
        /// All flags start false, so UpdateView hides every description until a box is checked.
        /// </summary>
        private bool allUnitChecked, centralUnitChecked, splitterUnitChecked, iomoduleChecked, machineRoomUnitChecked, shaftUnitChecked, compactUnitChecked, firemanUnitChecked, intercomUnitChecked, carUnitChecked, cameraUnitChecked;
        public bool AllUnitChecked
        {
            get { return allUnitChecked; }
            set
            {
                // Each assignment below goes through a unit setter, which acts only if its own
                // flag changes. Those setters never write back here, so this flag reflects only
                // the last value assigned to it directly.
                if (allUnitChecked != value)
                {
                    allUnitChecked = value;
                    CentralUnitChecked = value; 
                    SplitterUnitChecked = value; 
                    IOModuleChecked = value; 
                    MachineRoomUnitChecked = value; 
                    ShaftUnitChecked = value; 
                    CompactUnitChecked = value; 
                    FiremanUnitChecked = value; 
                    IntercomUnitChecked = value; 
                    CarUnitChecked = value; 
                    CameraUnitChecked = value;
                    OnPropertyChanged(nameof(AllUnitChecked));
                }
            }
        }

        public bool CentralUnitChecked
        {
            get { return centralUnitChecked; }
            set
            {
                if (centralUnitChecked != value)
                {
                    centralUnitChecked = value;
                    // The audio type is ignored for non-audio units, so Unknown is passed.
                    setDescriptionVisibilityForUnit(UnitType.CentralUnit, AudioUnitType.Unknown, value);
                    OnPropertyChanged(nameof(CentralUnitChecked));
                }
            }
        }

        /// <summary>
        /// Supplied from outside; printSchema uses it as the width and height of the printed
        /// schema.
        /// </summary>
        public Size SizeVisual { get; set; }

        public bool SplitterUnitChecked
        {
            get { return splitterUnitChecked; }
            set
            {
                if (splitterUnitChecked != value)
                {
                    splitterUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.Splitter, AudioUnitType.Unknown, value);
                    OnPropertyChanged(nameof(SplitterUnitChecked));
                }
            }
        }

        public bool IOModuleChecked
        {
            get { return iomoduleChecked; }
            set
            {
                if (iomoduleChecked != value)
                {
                    iomoduleChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.IOModule, AudioUnitType.Unknown, value);
                    OnPropertyChanged(nameof(IOModuleChecked));
                }
            }
        }

        public bool MachineRoomUnitChecked
        {
            get { return machineRoomUnitChecked; }
            set
            {
                if (machineRoomUnitChecked != value)
                {
                    machineRoomUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.MachineRoomUnit, value);
                    OnPropertyChanged(nameof(MachineRoomUnitChecked));
                }
            }
        }

        public bool ShaftUnitChecked
        {
            get { return shaftUnitChecked; }
            set
            {
                if (shaftUnitChecked != value)
                {
                    shaftUnitChecked = value;
                    // One checkbox controls both shaft and landing-call audio units; UpdateView
                    // repeats this pairing, so change both places together.
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.ShaftUnit, value);
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.LandingCallUnit, value);
                    OnPropertyChanged(nameof(ShaftUnitChecked));
                }
            }
        }

        public bool CompactUnitChecked
        {
            get { return compactUnitChecked; }
            set
            {
                if (compactUnitChecked != value)
                {
                    compactUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CompactUnit, value);
                    OnPropertyChanged(nameof(CompactUnitChecked));
                }
            }
        }

        public bool FiremanUnitChecked
        {
            get { return firemanUnitChecked; }
            set
            {
                if (firemanUnitChecked != value)
                {
                    firemanUnitChecked = value;
                    // Fireman and fireman-panel units share this checkbox, matching the pairing in
                    // UpdateView.
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanUnit, value);
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanPanelUnit, value);
                    OnPropertyChanged(nameof(FiremanUnitChecked));
                }
            }
        }

        public bool IntercomUnitChecked
        {
            get { return intercomUnitChecked; }
            set
            {
                if (intercomUnitChecked != value)
                {
                    intercomUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.IntercomUnit, value);
                    OnPropertyChanged(nameof(IntercomUnitChecked));
                }
            }
        }

        public bool CarUnitChecked
        {
            get { return carUnitChecked; }
            set
            {
                if (carUnitChecked != value)
                {
                    carUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CarUnit, value);
                    OnPropertyChanged(nameof(CarUnitChecked));
                }
            }
        }

        public bool CameraUnitChecked
        {
            get { return cameraUnitChecked; }
            set
            {
                if (cameraUnitChecked != value)
                {
                    cameraUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CameraUnit, value);
                    OnPropertyChanged(nameof(CameraUnitChecked));
                }
            }
        }

        /// <summary>
        /// Repository events are subscribed before any load starts. With loadFromDevice set, the
        /// initial load reports through OnHwSetupChanged, the same handler used for RepoChanged.
        /// </summary>
        public HwSetupViewModel(Window window, HwSetupRepository repo, DeviceInfoRepository devInfoRepo, LnMain lnMain, bool loadFromDevice = false)
        {
            HwBlocks = new ObservableCollection<HwBlocksViewModelBase>();
            ContextMenuItems = new ObservableCollection<ContextMenuItem>();
            
            this.repo = repo;
            repo.RepoChanged += OnHwSetupChanged;
            repo.CheckingActualHwStateActiveChanged += repo_CheckingActualHwStateActiveChanged;

            this.devInfoRepo = devInfoRepo;
            this.lnMain = lnMain;
            this.window = window;
            
            PrintHwTextCmd = new RelayCommand(param => printTxt(), "PrintHwText");
            PrintHwSchemaCmd = new RelayCommand(param => printSchema(), "PrintHwSchema");
            // Clears the repository, then reloads from the device. Whatever the result, the
            // completion callback calls RefreshCmd.Reset; the lambda can use RefreshCmd because it
            // runs only after assignment. Can-execute is true when lnMain is null, otherwise it
            // follows the connection state.
            RefreshCmd = new SynchCommand(param => { repo.Reset(); repo.LoadFromDevice((sender, e) => RefreshCmd.Reset()); }, param => lnMain != null ? lnMain.IsConnected : true, "Refresh");
            // Enabled only while Scale is below 3.0, and ZoomOut only while above 0.1.
            ZoomInCmd = new RelayCommand(p => Scale += SCALE_STEP, p => Scale < SCALE_MAX, "ZoomIn");
            ZoomOutCmd = new RelayCommand(p => Scale -= SCALE_STEP, p => Scale > SCALE_MIN, "ZoomOut");
            // Enabled only when the firmware major version is above 2, or is 2 with a branch number
            // of at least 5. A false return from SetCheckingActualSetup
            // reports the error at once; otherwise the callback either reports it or reloads the
            // setup.
            StartCheckingActualSetupCmd = new RelayCommand(p => { if(!repo.SetCheckingActualSetup(true, b => { if (!b) { CheckingActualSetupShowError(); } else { RefreshCmd.Execute(null); } })) CheckingActualSetupShowError(); }, a => devInfoRepo.DeviceInfo.FwVersion.app_version_major > 2 || (devInfoRepo.DeviceInfo.FwVersion.app_version_major == 2 && devInfoRepo.DeviceInfo.FwVersion.rel_version_branch_num >= 5), "StartCheckingActualSetupCmd");
            // Same flow as the start command but passes false. It also requires checking to be
            // active in the repository, so it re-evaluates when
            // repo_CheckingActualHwStateActiveChanged invalidates commands.
            EndCheckingActualSetupCmd = new RelayCommand(p => { if(!repo.SetCheckingActualSetup(false, b => { if (!b) { CheckingActualSetupShowError(); } else { RefreshCmd.Execute(null); } })) CheckingActualSetupShowError(); }, x => (devInfoRepo.DeviceInfo.FwVersion.app_version_major > 2 || (devInfoRepo.DeviceInfo.FwVersion.app_version_major == 2 && devInfoRepo.DeviceInfo.FwVersion.rel_version_branch_num >= 5)) && repo.CheckingActualHwStateActive, "EndCheckingActualSetupCmd");

            if (loadFromDevice)
                repo.LoadFromDevice(OnHwSetupChanged);
        }

        /// <summary>
        /// Chooses which view model type setDescriptionVisibilityForUnit casts blocks to. Unknown
        /// matches no case, so a call with it changes nothing.
        /// </summary>
        public enum UnitType
        {
            CentralUnit,
            Splitter,
            AudioUnit,
            IOModule,
            Unknown
        }

        /// <summary>
        /// Prints the whole setup document as indented text, titled with the device serial number.
        /// </summary>
        private void printTxt()
        {
            StringBuilder sb = new StringBuilder();
            printRecur(Document.DocumentElement, 0, sb);
            AppLib.Utils.PrintText(sb.ToString(), Resources.HwSetupForCu + " " + devInfoRepo.DeviceInfo.SerialNumber, Resources.HwSetup, 12);
        }

        /// <summary>
        /// Writes one element, then recurses into its children at depth + 1, indenting four spaces
        /// per level. For a root &lt;Setup a="1"&gt; with one self-closed child, the output is
        /// &lt;Setup a="1"&gt;, then four spaces and &lt;Unit /&gt;, then &lt;/Setup&gt;. Children
        /// are cast to XmlElement, so a text or comment child throws InvalidCastException.
        /// </summary>
        private void printRecur(XmlElement elem, int depth, StringBuilder builder)
        {
            for (int i = 0; i < depth; i++)
                builder.Append("    ");
            builder.Append('<').Append(elem.Name);
            foreach (XmlAttribute attr in elem.Attributes)
                builder.Append($" {attr.Name}=\"{attr.Value}\"");
            // IsEmpty is true only for self-closed elements; an element written as an empty open
            // and close pair prints both tags.
            if (elem.IsEmpty)
            {
                builder.AppendLine(" />");
                return;
            }

            builder.AppendLine(">");
            foreach (XmlElement child in elem.ChildNodes)
                printRecur(child, depth + 1, builder);
            for (int i = 0; i < depth; i++)
                builder.Append("    ");
            builder.AppendLine($"</{elem.Name}>");
        }

        /// <summary>
        /// Builds a fresh schema viewer over the shared HwBlocks, sized by SizeVisual. Only a
        /// dialog result equal to true prints fit-to-page; false or no answer prints at normal
        /// size.
        /// </summary>
        private void printSchema()
        {
            ConfirmWindow dialog = new ConfirmWindow();
            dialog.VerticalAlignment = VerticalAlignment.Center;
            dialog.HorizontalAlignment = HorizontalAlignment.Center;
            DevInfoSchemeViewer schemeVisual = new DevInfoSchemeViewer { HwBlocks = HwBlocks, Width = SizeVisual.Width, Height = SizeVisual.Height };
            if (dialog.ShowDialog(window, Resources.FitToPageHead, Resources.FitToPageBody, string.Empty).Equals(true))
            {
                AppLib.Utils.PrintVisualFitToPage(schemeVisual, Resources.HwSetupForCu + " " + devInfoRepo.DeviceInfo.SerialNumber);
            }
            else
            {
                AppLib.Utils.PrintVisual(schemeVisual, Resources.HwSetupForCu + " " + devInfoRepo.DeviceInfo.SerialNumber);
            }
        }

        /// <summary>
        /// A failed load is ignored and the previous blocks stay shown. On success, new blocks
        /// arrive with their own DescriptionVisible values, so UpdateView reapplies the checkboxes.
        /// Document is re-announced because the repository may hold new XML.
        /// </summary>
        private void OnHwSetupChanged(object sender, RepositoryResultEventArgs e)
        {
            if (e.Success)
            {
                HwBlocks.Clear();
                foreach (var unit in repo.HwBlocks)
                    HwBlocks.Add(unit);

                UpdateView();

                OnPropertyChanged(nameof(Document));
            }
        }

        /// <summary>
        /// Pushes every checkbox state onto the current blocks in twelve calls, one per unit or
        /// audio type. This order matches the setters' pairings.
        /// </summary>
        public void UpdateView()
        {
            setDescriptionVisibilityForUnit(UnitType.CentralUnit, AudioUnitType.Unknown, CentralUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.Splitter, AudioUnitType.Unknown, SplitterUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.IOModule, AudioUnitType.Unknown, IOModuleChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.MachineRoomUnit, MachineRoomUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.ShaftUnit, ShaftUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.LandingCallUnit, ShaftUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CompactUnit, CompactUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanUnit, FiremanUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanPanelUnit, FiremanUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.IntercomUnit, IntercomUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CarUnit, CarUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.CameraUnit, CameraUnitChecked);
        }

        /// <summary>
        /// Walks every block for each call. The as-casts yield null for blocks of another class,
        /// and each helper skips null, so only blocks of the selected class are touched.
        /// </summary>
        private void setDescriptionVisibilityForUnit(UnitType unitType, AudioUnitType audioUnitType, bool visible)
        {
            for(int i = 0; i < HwBlocks.Count; ++i)
            {
                switch(unitType)
                {
                    case UnitType.AudioUnit:
                        setAudioUnitDescriptionVisibility(HwBlocks[i] as AudioUnitViewModel, audioUnitType, visible);
                        break;

                    case UnitType.CentralUnit:
                        setCentralUnitDescriptionVisibility(HwBlocks[i] as CentralUnitViewModel, visible);
                        break;

                    case UnitType.Splitter:
                        setSplitterDescriptionVisibility(HwBlocks[i] as SplitterViewModel, visible);
                        break;

                    case UnitType.IOModule:
                        setIOModuleDescriptionVisibility(HwBlocks[i] as IOModuleViewModel, visible);
                        break;
                }
            }
        }

        /// <summary>
        /// Of the audio units, only those whose Type equals the requested type change; the rest
        /// keep their state.
        /// </summary>
        private void setAudioUnitDescriptionVisibility(AudioUnitViewModel unit, AudioUnitType type, bool visible)
        {
            if (unit == null)
                return;
            if(unit.Type == type)
                unit.DescriptionVisible = visible;
        }

        /// <summary>
        /// Every central unit block gets the value; there is no subtype filter as for audio units.
        /// </summary>
        private void setCentralUnitDescriptionVisibility(CentralUnitViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }

        private void setSplitterDescriptionVisibility(SplitterViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }

        private void setIOModuleDescriptionVisibility(IOModuleViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }
        
        /// <summary>
        /// Forces WPF to re-query command availability, since the End command's can-execute reads
        /// the repository flag that just changed.
        /// </summary>
        private void repo_CheckingActualHwStateActiveChanged()
        {
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(nameof(IsCheckingActualHwStateActive));
        }

        /// <summary>
        /// Shared by the start and end commands, both for an immediate false return and for a
        /// failed callback.
        /// </summary>
        private void CheckingActualSetupShowError()
        {
            ErrorWindow.ShowDialogStatic(window, LnApp.AppName, Resources.HwSetupViewModelStartCheckingError, Resources.HwSetupViewModelStartCheckingErrorSugg);
        }
    }
}
