/*
 * Builds a laid-out block diagram of a device's hardware setup from an XML description, which is
 * either downloaded from the device or read from a local file, and tracks whether the device's bus
 * checking is switched on. Loading fills Document, and then parseHwSetup reads the same file again
 * through tmpFileHelper. It uses the older splitter-based layout, or parseNewHwSetting for version
 * 2. Both layouts place shaft, splitter and IO blocks relative to the central unit and call
 * fillShaft to place each shaft's audio units, with connection paths back to a parent point.
 * HwBlocks is rebuilt on every parse and finally sorted by Z. The bus-check flag is read from and
 * written to a separate device file through small transfer sequences, and every completed download
 * also starts a re-read of that flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Windows;
using AppLib;
using pclibCS;
using pclibCS.Protocol;
using SharedStrings;


namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Purpose: hw setup setting; also providing visual block representation of hw setup
    /// </summary> 
    public class HwSetupRepository : RepositoryBaseLazy
    {
        /// <summary>
        /// Path of the XML file being parsed: a temp download target in LoadFromDeviceImpl or the
        /// caller's file in LoadFromFile; parseHwSetup reads from it, so it must point at the
        /// loaded file before parsing.
        /// </summary>
        private FileInfo tmpFileHelper;
        /// <summary>
        /// Connection source consulted by Ready; may be null.
        /// </summary>
        private LnMain lnMain;

        // hw devices parsing helpers
        Dictionary<string, AudioUnitType> typeDeser;
        /// <summary>
        /// Map the XML type, pos and subtype strings to enum values; fillShaft looks up type and
        /// pos with TryGetValue, so unknown strings there skip a unit, while subtypes use the
        /// indexer and throw on an unknown string.
        /// </summary>
        Dictionary<String, AudioUnitPosition> positionDeser;
        Dictionary<String, AudioUnitSubType> subTypeDeser;

        // xml element and attribute definitions
        private const string CENTRAL_UNIT = "CentralUnit";
        private const string HW_SETUP = "LN2HwSetup";
        private const string SERIAL_NR = "sn";
        private const string VERSION = "version";
        private const string SHAFT = "Shaft";
        private const string SPLITTER = "Splitter";
        private const string NUMBER = "no";
        private const string IO_MODULE = "IoModule";
        private const string STATE = "state";
        private const string AUDIO_ERROR = "audio_error";
        private const string BUTTON_STUCK = "button_stuck";
        private const string BLOCKED = "blocked";

        // drawing related constants
        private const int X_START = 150;
        /// <summary>
        /// Layout in diagram units: the central unit sits at X 150, shafts sit 130 below their
        /// parent, and each further shaft column moves 310 to the right.
        /// </summary>
        private const int Y_START = 0;
        private const int SHAFT_OFFSET_X = 0;
        private const int SHAFT_OFFSET_Y = 130;
        private const int SPLITTER_OFFSET_X = 310;
        private const int SPLITTER_OFFSET_Y = 0;
        /// <summary>
        /// Offset from a block's Position to where its bus attaches; parent points for fillShaft
        /// add half the block's height on top of it.
        /// </summary>
        private readonly Vector CU_CONN_OFFSET = new Vector(10, 0);

        /// <summary>
        /// True when the device's bus_check file contains a "1"; only GetActualSetupSettings
        /// updates it, raising CheckingActualHwStateActiveChanged afterwards.
        /// </summary>
        public bool CheckingActualHwStateActive { get; private set; }
        public event Action CheckingActualHwStateActiveChanged;

        /// <summary>
        /// Visible elements describing the system
        /// </summary>
        public IList<HwBlocksViewModelBase> HwBlocks { get; private set; }


        /// <summary>
        /// Document containing the setup
        /// </summary>
        public XmlDocument Document { get; private set; }

        public override bool Ready
        {
            // Without an LnMain, only a successful load counts; with one, an open connection is
            // enough even before anything was loaded.
            get { return (false || (lnMain == null ? loaded : loaded || lnMain.IsConnected)); }
        }

        /// <summary>
        /// Path of the last loaded file; after a device download this names a temp file that the
        /// completion callback has already deleted.
        /// </summary>
        public string FileName
        {
            get
            {
                if (tmpFileHelper != null)
                    return tmpFileHelper.FullName;
                else
                    return null;
            }
        }
        
        /// <summary>
        /// Starts with an empty block list and the bus-check flag off; lnMain may be null, which
        /// Ready handles.
        /// </summary>
        public HwSetupRepository(AppLib.LnMain lnMain)
        {
            HwBlocks = new List<HwBlocksViewModelBase>();
            this.lnMain = lnMain;
            CheckingActualHwStateActive = false;

            // initialise hw setup helpers
            typeDeser = new Dictionary<string, AudioUnitType>
            {
                {"unknown", AudioUnitType.Unknown},
                {"machine_room", AudioUnitType.MachineRoom},
                {"shaft", AudioUnitType.Shaft},
                {"compact", AudioUnitType.Compact},
                {"fireman", AudioUnitType.Fireman},
                {"intercom", AudioUnitType.Intercom},
                {"io_module", AudioUnitType.Io},
                {"car", AudioUnitType.Car},
                {"camera", AudioUnitType.Camera},
                {"fireman_car", AudioUnitType.FiremanCar},
                {"shaft_antivandal", AudioUnitType.ShaftAntivandal}
            };

            subTypeDeser = new Dictionary<string, AudioUnitSubType>
            {
                {"one_button", AudioUnitSubType.OneButton},
                {"two_button", AudioUnitSubType.TwoButton}
            };

            positionDeser = new Dictionary<string, AudioUnitPosition>
            {
                {"machine_room", AudioUnitPosition.MachineRoom},
                {"shaft", AudioUnitPosition.Shaft},
                {"fireman", AudioUnitPosition.Fireman},
                {"intercom", AudioUnitPosition.Intercom},
                {"car", AudioUnitPosition.Car},
                {"car_bottom", AudioUnitPosition.CarBottom},
                {"camera", AudioUnitPosition.Camera},
                {"car_top", AudioUnitPosition.CarTop},
                {"shaft_antivandal", AudioUnitPosition.ShaftAntivandal},
                {"car2", AudioUnitPosition.Car2},
                {"car2_top", AudioUnitPosition.Car2Top},
                {"car2_bottom", AudioUnitPosition.Car2Bottom}
            };
        }

        /// <summary>
        /// Downloads /proc/hwsetup.xml into a fresh temp file and parses it once the transfer
        /// completes; the outcome is reported through OnRepoChanged and Done.
        /// </summary>
        protected override void LoadFromDeviceImpl(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            Sequence loadRepositorySequence = new Sequence(true,
                (coll) => { },
                (tran, error, source) =>
                {
                    // Completion callback: error means the transfer failed; otherwise
                    // XmlDocument.Load and parseHwSetup both read the temp file, and any exception
                    // from either, such as a missing required attribute, becomes a parse error.
                    RepositoryResultEventArgs args = null;
                    if (error)
                    {
                        args = new RepositoryResultEventArgs() { Success = false, Info = Resources.HwSetupDownloadError };
                    }
                    else
                    {
                        try
                        {
                            Document = new XmlDocument();
                            Document.Load(tmpFileHelper.FullName);
                            if (this.parseHwSetup())
                            {
                                args = new RepositoryResultEventArgs() { Success = true };
                            }
                            else
                            {
                                args = new RepositoryResultEventArgs() { Success = false, Info = Resources.HwSetupParseError };
                            }
                        }
                        catch (Exception)
                        {
                            args = new RepositoryResultEventArgs() { Success = false, Info = Resources.HwSetupParseError };
                        }
                    }

                    // Started whether or not the load succeeded, so the bus-check flag is
                    // refreshed after every download attempt.
                    GetActualSetupSettings();

                    OnRepoChanged(args);
                    this.Done(args);
                    // Deleted only after parsing, because parseHwSetup reads the file a second
                    // time through tmpFileHelper.
                    tmpFileHelper.Delete();

                },
                (tran, progress) => { },
                (coll, progress) => { });
			loadRepositorySequence.TargetId = TargetId;
			loadRepositorySequence.Tunnel = TargetTunnel;
            // Assigned before Start so the completion callback and parseHwSetup find the download
            // target in the field.
            tmpFileHelper = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };

            loadRepositorySequence.BusyString = Resources.HwSetupDownload;
            loadRepositorySequence.Add(new pclibCS.Protocol.Transactions.RecvFile("/proc/hwsetup.xml", tmpFileHelper.FullName));
            loadRepositorySequence.Start();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            // Writing the setup to the device is not supported; every call throws.
            throw new NotSupportedException();
        }

        public override bool SaveToFile(string fileName)
        {
            // Writes the loaded document as it is; the method returns true even when nothing is
            // loaded and no file is written.
            if (Document != null)
                Document.Save(fileName);
            return true;
        }

        /// <summary>
        /// Unlike the device path, XML and parse exceptions reach the caller here. tmpFileHelper is
        /// pointed at the caller's file so that parseHwSetup reads the same file, and loaded is set
        /// only when parsing succeeds.
        /// </summary>
        public override bool LoadFromFile(string fileName)
        {
            Document = new XmlDocument();
            Document.Load(fileName);
            tmpFileHelper = new FileInfo(fileName);
            RepositoryResultEventArgs args = null;
            if (this.parseHwSetup())
            {
                args = new RepositoryResultEventArgs() { Success = true };
                loaded = true;
            }
            else
            {
                args = new RepositoryResultEventArgs() { Success = false, Info = Resources.HwSetupParseError };
            }

            OnRepoChanged(args);

            return args.Success;
        }

        /// <summary>
        /// Rebuilds HwBlocks from the file at tmpFileHelper. The root's version attribute selects
        /// the layout: exactly 2 uses parseNewHwSetting, while any other number or no attribute
        /// uses the splitter layout below. A non-numeric version throws, and the CentralUnit
        /// element with its sn attribute is required.
        /// </summary>
        private bool parseHwSetup()
        {
            HwBlocks.Clear();
            // Counts the shaft columns already placed; it decides whether a splitter goes below or
            // to the right of the central unit and numbers each splitter's shaft.
            int shaftNumber = 0;
            XElement loadedStuff = XElement.Load(tmpFileHelper.FullName);
            bool newHwSetting = false;
            XAttribute attrib = loadedStuff.Attribute(VERSION);
            if (attrib != null)
                newHwSetting = int.Parse(attrib.Value) == 2 ? true : false;
            XElement cu = loadedStuff.Element(CENTRAL_UNIT);

            // central unit
            CentralUnitViewModel cuVm = new CentralUnitViewModel()
            {
                X = X_START,
                Y = Y_START,
                SerialNr = cu.Attribute(SERIAL_NR).Value
            };
            // The central unit block is added before branching, so both layouts include it.
            HwBlocks.Add(cuVm);
            if(newHwSetting)
                return parseNewHwSetting(cu, cuVm);

            // first shaft (or no splitter)
            XElement shaft = cu.Element(SHAFT);
            // A shaft directly under the central unit becomes shaft 1 at (150, 130) and takes the
            // first column.
            if (shaft != null)
            {
                ShaftViewModel shaftVm = new ShaftViewModel()
                {
                    X = cuVm.X,
                    Y = cuVm.Y + SHAFT_OFFSET_Y,
                    Number = "1"
                };
                HwBlocks.Add(shaftVm);
                // This shaft's audio units attach to a point 10 right of the central unit's
                // Position and half its height down.
                fillShaft(shaft, shaftVm, cuVm.Position + CU_CONN_OFFSET + new Vector(0, cuVm.Height / 2));
                shaftNumber++;
            }

            // IO module
            XElement ioModule = cu.Element(IO_MODULE);
            // The IO module gets the same position as a direct shaft, X 150 and Y 130.
            if (ioModule != null)
            {
                IOModuleViewModel ioModuleVm = new IOModuleViewModel()
                {
                    X = cuVm.X,
                    Y = cuVm.Y + SHAFT_OFFSET_Y,
                    Number = ioModule.Attribute(NUMBER).Value,
                    SerialNr = ioModule.Attribute(SERIAL_NR).Value
                };
                HwBlocks.Add(ioModuleVm);
            }
            


            // splitter shafts
            foreach (XElement splitter in cu.Elements(SPLITTER))
            {
                SplitterViewModel splitterVm = null;
                // Each splitter gets its own two-point bus line that starts at the central unit's
                // Origin.
                ConnectionViewModel conn = new ConnectionViewModel() { Type = ConnectionType.SplitterBus };
                conn.Points.Add(cuVm.Origin);

                // Example: with a direct shaft, the first splitter goes to X = 150 + 1 * 310 = 460
                // at Y 0, with a horizontal line. Without one, the first splitter goes below the
                // central unit at (150, 130) with a vertical line, and later splitters continue at
                // 460, 770 and so on.
                if (shaftNumber == 0)
                {
                    splitterVm = new SplitterViewModel()
                    {
                        X = cuVm.X,
                        Y = cuVm.Y + SHAFT_OFFSET_Y,
                        SerialNr = splitter.Attribute(SERIAL_NR).Value
                    };
                    conn.Points.Add(new Point(cuVm.Origin.X, splitterVm.Origin.Y));
                }
                else
                {
                    splitterVm = new SplitterViewModel()
                    {
                        X = cuVm.X + shaftNumber * SPLITTER_OFFSET_X,
                        Y = cuVm.Y + SPLITTER_OFFSET_Y,
                        SerialNr = splitter.Attribute(SERIAL_NR).Value
                    };
                    conn.Points.Add(new Point(splitterVm.Origin.X, cuVm.Origin.Y));
                }
                // Incremented before the shaft is numbered, so the first splitter's shaft is
                // number 2 after a direct shaft and number 1 otherwise.
                shaftNumber++;
                XAttribute attr = splitter.Attribute(STATE);
                if (attr != null)
                {
                    // Case-insensitive parse; a value that is not a States name throws.
                    splitterVm.State = (States)Enum.Parse(typeof(States), attr.Value, true);
                }

                HwBlocks.Add(splitterVm);
                HwBlocks.Add(conn);

                // A splitter without a Shaft child still gets an empty, unblocked shaft block,
                // because fillShaft returns early on null.
                shaft = splitter.Element(SHAFT);
                ShaftViewModel shaftVm = new ShaftViewModel()
                {
                    X = splitterVm.X,
                    Y = splitterVm.Y + SHAFT_OFFSET_Y,
                    Number = shaftNumber.ToString()
                };
                HwBlocks.Add(shaftVm);
                // Audio units of a splitter shaft attach to the splitter block instead of the
                // central unit.
                fillShaft(shaft, shaftVm, splitterVm.Position + CU_CONN_OFFSET + new Vector(0, splitterVm.Height / 2));
            }
            // Sorted by Z, lowest first, into a new list; OrderBy is stable, so blocks with equal
            // Z keep the order in which they were added.
            HwBlocks = HwBlocks.OrderBy((item) => item.Z).ToList();
            return true;
        }

        /// <summary>
        /// Version 2 layout: each Shaft element carries its own number, and that number minus one
        /// picks its column, so XML order does not move blocks. Column 0 hangs directly below the
        /// central unit. Other columns sit 310 apart and may carry a Splitter centred on the
        /// shaft's connection point. One shared SplitterBus connection collects the central unit's
        /// Origin, each non-first shaft's connection point and then each IO module's point.
        /// </summary>
        public bool parseNewHwSetting(XElement cu, CentralUnitViewModel cuVm)
        {
            int shaftNumber = 0;
            ConnectionViewModel VpointedConnection = new ConnectionViewModel() { Type = ConnectionType.SplitterBus };
            VpointedConnection.Points.Add(cuVm.Origin);
            foreach (XElement xshaft in cu.Elements(SHAFT))
            {
                // The no attribute is required and must be numeric.
                shaftNumber = int.Parse(xshaft.Attribute(NUMBER).Value) - 1;
                ShaftViewModel shaft;
                // first shaft doesn't have splitter
                if (shaftNumber == 0)
                {
                    shaft = new ShaftViewModel()
                    {
                        X = cuVm.X,
                        Y = cuVm.Y + SHAFT_OFFSET_Y,
                        Number = xshaft.Attribute(NUMBER).Value
                    };
                    fillShaft(xshaft, shaft, cuVm.Position + CU_CONN_OFFSET + new Vector(0, cuVm.Height / 2));
                }
                else
                {
                    shaft = new ShaftViewModel()
                    {
                        X = cuVm.X + shaftNumber * SPLITTER_OFFSET_X,
                        Y = cuVm.Y + SHAFT_OFFSET_Y,
                        Number = xshaft.Attribute(NUMBER).Value
                    };
                    // Example: shaft no=3 gives column 2, so the shaft sits at X = 150 + 620 =
                    // 770, and its connection point lies 10 + 620 = 630 right of the central
                    // unit's Position, half its height down.
                    Point shaftConnnectionPoint = cuVm.Position + CU_CONN_OFFSET + new Vector(shaftNumber * SPLITTER_OFFSET_X, cuVm.Height / 2);
                    fillShaft(xshaft, shaft, shaftConnnectionPoint);

                    // parse splitter
                    XElement xsplitter = xshaft.Element(SPLITTER);
                    if (xsplitter != null)
                    {
                        SplitterViewModel splitter = new SplitterViewModel()
                        {
                            CenterPoint = shaftConnnectionPoint,
                            SerialNr = xsplitter.Attribute(SERIAL_NR).Value
                        };
                        HwBlocks.Add(splitter);

                    }
                    // Column 0 adds no point here; its shaft attaches to the central unit directly
                    // through fillShaft.
                    VpointedConnection.Points.Add(shaftConnnectionPoint);
                }
                // The shaft block is added after fillShaft has added its units; the final Z sort
                // decides the list order.
                HwBlocks.Add(shaft);
            }

            int ioNumber = 0;
            foreach(XElement xioModule in cu.Elements(IO_MODULE))
            {
                Point ioModuleConnectionPoint;
                IOModuleViewModel ioModuleVm;
                // IO columns share the shaft spacing but shift 155 right of a shaft's point, and
                // the first IO module shifts a further 40. For example, no=1 gives 195 and no=2
                // gives 310 + 155 = 465, both counted beyond CU_CONN_OFFSET.
                ioNumber = int.Parse(xioModule.Attribute(NUMBER).Value) - 1;
                if (ioNumber == 0)
                {
                    ioModuleConnectionPoint = cuVm.Position + CU_CONN_OFFSET + new Vector(ioNumber * SPLITTER_OFFSET_X + 155 + 40, cuVm.Height / 2);
                    ioModuleVm = new IOModuleViewModel()
                    {
                        CenterPoint = ioModuleConnectionPoint,
                        Number = xioModule.Attribute(NUMBER).Value,
                        SerialNr = xioModule.Attribute(SERIAL_NR).Value
                    };
                }
                else
                {
                    ioModuleConnectionPoint = cuVm.Position + CU_CONN_OFFSET + new Vector(ioNumber * SPLITTER_OFFSET_X + 155, cuVm.Height / 2);
                    ioModuleVm = new IOModuleViewModel()
                    {
                        CenterPoint = ioModuleConnectionPoint,
                        Number = xioModule.Attribute(NUMBER).Value,
                        SerialNr = xioModule.Attribute(SERIAL_NR).Value
                    };
                }
                XAttribute attrib = xioModule.Attribute(STATE);
                if (attrib != null)
                {
                    ioModuleVm.State = (States)Enum.Parse(typeof(States), attrib.Value, true);
                }
                // Every IO module, including number 1, adds its point to the shared connection.
                VpointedConnection.Points.Add(ioModuleConnectionPoint);
                HwBlocks.Add(ioModuleVm);
            }

            
            // vertical connection point connecting everything
            HwBlocks.Add(VpointedConnection);
            // Same stable Z sort as parseHwSetup; the method always returns true, and bad input
            // surfaces as exceptions.
            HwBlocks = HwBlocks.OrderBy((item) => item.Z).ToList();
            return true;
        }

        /// <summary>
        /// Method used to add AudioUnits to the Shaft(s)
        /// </summary>
        /// <param name="shaft"></param>
        /// <param name="shaftVm"></param>
        /// <param name="parent"></param>
        private void fillShaft(XElement shaft, ShaftViewModel shaftVm, Point parent)
        {
            // Car2 and Blocked are reset first, so a shaft without an element ends up empty,
            // unblocked and in the single-car layout; Blocked uses bool.TryParse, so an unparsable
            // value counts as false.
            shaftVm.Car2 = false;
            XAttribute attr = shaft != null ? shaft.Attribute(BLOCKED) : null;
            bool blocked = false; 
            if (attr != null)
                bool.TryParse(attr.Value, out blocked);
            shaftVm.Blocked = blocked;
            if (shaft == null || shaftVm == null)
                return;
            // The first pass only sets Car2 when any unit sits at a Car2 position. It must finish
            // before placement, because camera, car, car top, car bottom and shaft positions use
            // different offsets for two-car shafts.
            foreach (XElement audioUnit in shaft.Elements("AudioUnit"))
            {
                
                AudioUnitPosition position;
                positionDeser.TryGetValue(audioUnit.Attribute("pos").Value, out position);
                if ((position == AudioUnitPosition.Car2Top) || (position == AudioUnitPosition.Car2) || (position == AudioUnitPosition.Car2Bottom))
                {
                    shaftVm.Car2 = true;
                }
            }
            foreach (XElement audioUnit in shaft.Elements("AudioUnit"))
            {
                

                AudioUnitType type;
                // Units with an unknown type string are skipped entirely.
                if(typeDeser.TryGetValue(audioUnit.Attribute("type").Value, out type))
                {
                    // Idx comes from the shaft's number, which must therefore be numeric.
                    AudioUnitViewModel audioUnitVm = new AudioUnitViewModel()
                    {
                        Idx = Int32.Parse(shaftVm.Number),
                        SerialNr = audioUnit.Attribute(SERIAL_NR).Value,
                        Type = type,
                        ShaftVm = shaftVm
                    };

                    //get fireman unit type
                    if (audioUnitVm.Type == AudioUnitType.Fireman)
                    {
                        // A fireman unit without a subtype defaults to one button; an unknown
                        // subtype string throws KeyNotFoundException.
                        if (audioUnit.Attribute("subtype") != null)
                        {
                            audioUnitVm.SubType = subTypeDeser[audioUnit.Attribute("subtype").Value];
                        }
                        else
                        {
                            audioUnitVm.SubType = AudioUnitSubType.OneButton;
                        }
                    }

                    bool required = false;
                    bool active = false;
                    States state = States.Disconnected;
                    attr = audioUnit.Attribute("required");
                    if (attr != null)
                    {
                        // Only the exact lowercase string "true" counts here, unlike blocked and
                        // the error flags, which use bool.TryParse.
                        required = attr.Value == "true" ? true : false;
                    }
                    attr = audioUnit.Attribute("active");
                    if(attr != null)
                    {
                        active = attr.Value == "true" ? true : false;
                    }
                    attr = audioUnit.Attribute(STATE);
                    if (attr != null)
                    {
                        state = (States)Enum.Parse(typeof(States), attr.Value, true);
                    }
                    // The base state comes from active and required. A unit that is neither is
                    // kept only while its state is Upgrading; otherwise continue drops it without
                    // adding a block or connection.
                    if (active && required)
                    {
                        audioUnitVm.State = AudioUnitState.RequiredAndOk;
                    }
                    else if (active)
                    {
                        audioUnitVm.State = AudioUnitState.Ok;
                    }
                    else if (required)
                    {
                        audioUnitVm.State = AudioUnitState.RequiredAndMissing;
                    }
                    else
                    {
                        if (state == States.Upgrading)
                        {
                            audioUnitVm.State = AudioUnitState.OkUpgrading;
                        }
                        else
                        {
                            audioUnitVm.State = AudioUnitState.Missing;
                            continue;
                        }
                    }
                    // attr still holds the state attribute read above. The base state's name, with
                    // underscores removed, gets the device state's name appended and is parsed
                    // back, so RequiredAndOk with Connected becomes RequiredAndOkConnected. The
                    // combined name must exist in AudioUnitState or Enum.Parse throws, and other
                    // States values leave the base state as it is.
                    if (attr != null && audioUnitVm.State != AudioUnitState.OkUpgrading)
                    {
                        state = (States)Enum.Parse(typeof(States), attr.Value, true);
                        switch (state)
                        {
                            case States.Disconnected:
                                audioUnitVm.State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), audioUnitVm.State.ToString().Replace("_", "") + "Disconnected", true);
                                break;
                            case States.Connected:
                                audioUnitVm.State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), audioUnitVm.State.ToString().Replace("_", "") + "Connected", true);
                                break;
                            case States.Upgrading:
                                audioUnitVm.State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), audioUnitVm.State.ToString().Replace("_", "") + "Upgrading", true);
                                break;
                            case States.Ready:
                                audioUnitVm.State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), audioUnitVm.State.ToString().Replace("_", "") + "Ready", true);
                                break;
                            case States.In_Call:
                                // This suffix keeps its underscore, so the combined name must
                                // contain In_Call.
                                audioUnitVm.State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), audioUnitVm.State.ToString().Replace("_", "") + "In_Call", true);
                                break;
                            default:
                                break;
                        }
                    }
                    // check if audio error is set
                    bool audioErrorSet = false;
                    // Missing or unparsable error flags count as false.
                    attr = audioUnit.Attribute(AUDIO_ERROR);
                    if (attr != null)
                        bool.TryParse(attr.Value, out audioErrorSet);
                    audioUnitVm.AudioError = audioErrorSet;

                    // check if button stuck is set
                    bool buttonStuckSet = false;
                    attr = audioUnit.Attribute(BUTTON_STUCK);
                    if (attr != null)
                        bool.TryParse(attr.Value, out buttonStuckSet);
                    audioUnitVm.ButtonStuck = buttonStuckSet;

                    // check if virtual intercom
                    XAttribute vintercom = audioUnit.Attribute("ph_loc");
                    // A ph_loc attribute marks the unit as virtual; its value must be an integer.
                    if (vintercom != null)
                    {
                        audioUnitVm.Virtual = true;
                        audioUnitVm.PhysLocation = int.Parse(vintercom.Value);
                    }
                    ConnectionViewModel conn = new ConnectionViewModel() { Type = ConnectionType.AudioUnitBus };
                    AudioUnitPosition position;
                    // An unknown pos string leaves the unit out. Each case places the unit
                    // relative to the shaft and builds a path from the unit's Origin to parent.
                    // Most add a corner at parent's X and the unit's Y, giving one horizontal run
                    // and then one vertical run; for example, Origin (230, 400) and parent (160,
                    // 150) give the corner (160, 400).
                    if (positionDeser.TryGetValue(audioUnit.Attribute("pos").Value, out position))
                    {
                        switch (position)
                        {
                            case AudioUnitPosition.Camera:
                                audioUnitVm.X = shaftVm.X + (shaftVm.Car2 ? 50 : 95);
                                audioUnitVm.Y = shaftVm.Y + (shaftVm.Car2 ? 220 : 200);
                                conn.Points.Add(audioUnitVm.Origin);
                                Point cameraConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(cameraConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Intercom:
                                audioUnitVm.X = shaftVm.X + 217;
                                audioUnitVm.Y = shaftVm.Y + 385;
                                // The intercom line is routed along the fireman position; this
                                // helper block is never added to HwBlocks and only supplies that
                                // Origin.
                                AudioUnitViewModel intercomVisible = new AudioUnitViewModel()
                                {
                                    X = shaftVm.X + 210,
                                    Y = shaftVm.Y + 100,
                                    Type = AudioUnitType.Fireman,
                                    ShaftVm = shaftVm
                                };
                                conn.Points.Add(audioUnitVm.Origin);
                                conn.Points.Add(intercomVisible.Origin);
                                conn.Points.Add(intercomVisible.Origin - new Vector(0, 90));
                                Point intercomConnectionVisible = intercomVisible.Origin - new Vector((intercomVisible.Origin - parent).X , 90);
                                conn.Points.Add(intercomConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Fireman:
                                audioUnitVm.X = shaftVm.X + 210;
                                audioUnitVm.Y = shaftVm.Y + 100;
                                conn.Points.Add(audioUnitVm.Origin);
                                // Fireman and antivandal paths first rise 90 from the unit and
                                // then turn at parent's X at that height.
                                conn.Points.Add(audioUnitVm.Origin - new Vector(0, 90));
                                Point firemanConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 90);
                                conn.Points.Add(firemanConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.MachineRoom:
                                audioUnitVm.X = shaftVm.X + 80;
                                audioUnitVm.Y = shaftVm.Y + 10;
                                conn.Points.Add(audioUnitVm.Origin);
                                Point machineRoomConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(machineRoomConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.CarTop:
                                audioUnitVm.X = shaftVm.X + 30;
                                audioUnitVm.Y = shaftVm.Y + (shaftVm.Car2 ? 125 : 100);
                                conn.Points.Add(audioUnitVm.Origin);
                                Point carTopConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(carTopConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.CarBottom:
                                audioUnitVm.X = shaftVm.X + 30;
                                audioUnitVm.Y = shaftVm.Y + (shaftVm.Car2 ? 365 : 385);
                                conn.Points.Add(audioUnitVm.Origin);
                                Point carBottomConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(carBottomConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Shaft:
                                audioUnitVm.X = shaftVm.X + 80;
                                audioUnitVm.Y = shaftVm.Y + (shaftVm.Car2 ? 590 : 530);
                                conn.Points.Add(audioUnitVm.Origin);
                                Point shaftConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(shaftConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Car:
                                audioUnitVm.X = shaftVm.X + (shaftVm.Car2 ? 70 : 110);
                                audioUnitVm.Y = shaftVm.Y + 270;
                                conn.Points.Add(audioUnitVm.Origin);
                                Point carConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(carConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.ShaftAntivandal:
                                audioUnitVm.X = shaftVm.X + 80;
                                audioUnitVm.Y = shaftVm.Y + 100;
                                conn.Points.Add(audioUnitVm.Origin);
                                conn.Points.Add(audioUnitVm.Origin - new Vector(0, 90));
                                Point antivandalConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 90);
                                conn.Points.Add(antivandalConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Car2Bottom:
                                // X_START here means 150 to the right of the shaft.
                                audioUnitVm.X = shaftVm.X + X_START;
                                audioUnitVm.Y = shaftVm.Y + 540;
                                conn.Points.Add(audioUnitVm.Origin);
                                Point car2BottomConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(car2BottomConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Car2:
                                audioUnitVm.X = shaftVm.X + 120;
                                audioUnitVm.Y = shaftVm.Y + 435;
                                conn.Points.Add(audioUnitVm.Origin);
                                Point car2ConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(car2ConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            case AudioUnitPosition.Car2Top:
                                audioUnitVm.X = shaftVm.X + X_START;
                                audioUnitVm.Y = shaftVm.Y + 320;
                                conn.Points.Add(audioUnitVm.Origin);
                                Point car2TopConnectionVisible = audioUnitVm.Origin - new Vector((audioUnitVm.Origin - parent).X, 0);
                                conn.Points.Add(car2TopConnectionVisible);
                                conn.Points.Add(parent);
                                break;

                            default:
                                break;
                        }
                        // A unit and its connection are added only for a recognised position.
                        HwBlocks.Add(audioUnitVm);
                        HwBlocks.Add(conn);
                    }
                }
            }
        }
        public override void Reset()
        {
            // Clears the document and the blocks in place, then reports a successful change before
            // the base reset.
            Document = null;
            HwBlocks.Clear();
            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
            base.Reset();
        }

        /// <summary>
        /// Getting actual status of hw setup check
        /// </summary>
        private void GetActualSetupSettings()
        {
            // making tmp file
            FileInfo tmpFileHelper = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };

            // The local tmpFileHelper shadows the field, so this download never touches the file
            // the parse path uses. The callback runs when the transfer finishes: content
            // containing "1" turns the flag on and anything else turns it off. An exception is
            // swallowed, and one thrown before the event stops the event from being raised.
            var checSetupSequence = new Sequence(true,
                x =>
                {
                    try
                    {
                        string ch = File.ReadAllText(tmpFileHelper.FullName);
                        CheckingActualHwStateActive = ch != null && ch.Contains("1");
                        File.Delete(tmpFileHelper.FullName);

                        if(CheckingActualHwStateActiveChanged != null)
                        {
                            CheckingActualHwStateActiveChanged();
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                });
			checSetupSequence.TargetId = TargetId;
			checSetupSequence.Tunnel = TargetTunnel;


            checSetupSequence.Add(
                new pclibCS.Protocol.Transactions.RecvFile("/proc/bus_check", tmpFileHelper.FullName));

            checSetupSequence.Start();
        }

        /// <summary>
        /// actual setting checking
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="done"></param>
        /// <returns></returns>
        public bool SetCheckingActualSetup(bool enable, Action<bool> done)
        {
            // making tmp file
            FileInfo tmpFileHelper = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };

            // Writes "1" or "0" into a local temp file and sends it to /proc/bus_check. On
            // completion the temp file is deleted and the flag is re-read from the device, so
            // CheckingActualHwStateActive follows what the device reports; then done receives the
            // transfer's success.
            var saveHwSetupToDeviceSequence = new Sequence(
                true,
                x =>
                {
                    // delete temporary file
                    try { File.Delete(tmpFileHelper.FullName); }
                    catch { }

                    GetActualSetupSettings();

                    if (done != null)
                        done(x.Success);
                });
			saveHwSetupToDeviceSequence.TargetId = TargetId;
			saveHwSetupToDeviceSequence.Tunnel = TargetTunnel;

            // Returns false, without ever calling done, if writing the temp file or starting the
            // transfer throws; true only means the transfer was started.
            try
            {
                File.WriteAllText(tmpFileHelper.FullName, enable ? "1" : "0");

                saveHwSetupToDeviceSequence.Add(
                    new pclibCS.Protocol.Transactions.SendFile(
                        "/proc/bus_check", tmpFileHelper.FullName));
                saveHwSetupToDeviceSequence.Start();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
