/*
 * Loads, edits and saves a device configuration made of schema-described settings, plus IO module
 * settings and notifications, which are compiled into scripts. Data comes from a zip package on
 * disk (LoadFromFileAsync) or from the device (LoadFromDevice asks for the schema CRC, then
 * GetSettings downloads the files and parseSett finds the schema in the cache or downloads it). In
 * every case setupRepo builds ConfigurationItems from the schema, fills their values from the
 * settings XML and swaps Options. Saving runs the other way: SaveScriptsHelper and SaveCfgHelper
 * write temp files that SaveToFile zips or SaveToDevice uploads. These temp FileInfo fields are
 * shared state, so helpers must run before the code that sends or deletes those files.
 */
using AppLib.Cfg;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using pclibCS;
using System.Xml.Schema;
using System.Data;
using System.Xml.Serialization;
using Telerik.Windows.Zip;
using System.Threading.Tasks;
using AppLib;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using CentralModelLib.Model;
using System.Windows;

using System.Collections;
using System.ComponentModel;
using System.Linq;
using SharedStrings;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// Keeps one Configuration (settings options), one IO configuration and a notifications
    /// repository in step. The change events and Done callbacks come from RepositoryBase. Commit
    /// and Revert move values between Value and OldValue.
    /// </summary>
    public class ConfigurationRepository : RepositoryBase
    {
        /// <summary>
        /// Outcome of the initial load that a result's Info can carry.
        /// </summary>
        public enum DB_STATUS
        {
            INITIALLOAD_VALID_CFG_BUT_ERROR,
        }

        /// <summary>
        /// The three formats are shared by serialize and parseValue. parseValue reads them with the
        /// invariant culture, so written values parse back only in exactly this layout.
        /// </summary>
        public const string DATE_FORMAT = "dd.MM.yyyy";
        public const string TIME_FORMAT = "HH:mm:ss";
        /// <summary>
        /// The combined format is the date part, a space, then the time part, with two-digit fields
        /// and a four-digit year.
        /// </summary>
        public const string DATETIME_FORMAT = DATE_FORMAT + " " + TIME_FORMAT;

        /// <summary>
        /// The zip entry name under which SaveToFile stores the script version and
        /// LoadFromFileAsync looks for it.
        /// </summary>
        private const string SCRIPT_VERSION_FILE_NAME = "/cfg/script_version.ver";

        /// <summary>
        /// Class-wide logger; in this code it is only used to log the end of NewCfg.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Signature of the completion event for file loads; the args carry Success and an optional
        /// Info message.
        /// </summary>
        public delegate void LoadFromFileCompletedHandler(object sender, RepositoryResultEventArgs e);

        /// <summary>
        /// Raised on the UI dispatcher by OnRepoChangedAsync after each LoadFromFileAsync attempt,
        /// whether it succeeds or fails.
        /// </summary>
        public event LoadFromFileCompletedHandler LoadFromFileCompleted;

        //--------------------------------------------
        CfgDb db;
        /// <summary>
        /// Supplies DeviceInfo: unit type for new items, script version, firmware version and
        /// schema CRC used by the conversion methods.
        /// </summary>
        DeviceInfoRepository diRepo;
        /// <summary>
        /// Used to bracket async work (AsyncFuncStart/AsyncFuncDone) and to read the remote host
        /// description in SaveToDevice.
        /// </summary>
        LnMain lnMain;
        /// <summary>
        /// Holds the settings document while parseSett waits for the schema download, so the
        /// sequence callback can pass it to setupRepo.
        /// </summary>
        XmlDocument settingsHelper;
        /// <summary>
        /// Temp file holding settings XML: GetSettings fills it from the device, and SaveCfgHelper
        /// writes it before a save. Save and load paths delete it when done.
        /// </summary>
        FileInfo tmpFileHelper;
        /// <summary>
        /// Temp file for the serialized IO settings; both GetSettings and SaveScriptsHelper replace
        /// this reference with a new temp file.
        /// </summary>
        FileInfo tmpIOFileHelper;
        /// <summary>
        /// Receives the compiled IO events script from SaveScriptsHelper; SaveToDevice uploads it
        /// as /usr/io_events.luc.
        /// </summary>
        FileInfo tmpIOScriptFileHelper;
        /// <summary>
        /// Temp file for the serialized notifications settings, filled by download or by
        /// SaveScriptsHelper.
        /// </summary>
        FileInfo tmpNotificationsFileHelper;
        /// <summary>
        /// Receives /usr/notif.luc on download, or the compiled notifications script before an
        /// upload.
        /// </summary>
        FileInfo tmpNotificationsScriptFileHelper;
        /// <summary>
        /// Temp file that carries the script version text into the zip package in SaveToFile.
        /// </summary>
        FileInfo tmpScriptsVersionFileHelper;
        /// <summary>
        /// Set by setupRepo; LoadFromFileAsync reads it right after ParseSettAsync to tell a schema
        /// mismatch from success.
        /// </summary>
        bool setupRepoFailed;
        /// <summary>
        /// Backing field assigned only through SetIOConfiguration.
        /// </summary>
        IOModuleSettings _ioConfiguration;
        /// <summary>
        /// The settings model; the setter stays protected so only load and create paths can replace
        /// it.
        /// </summary>
        public Model.Configuration Configuration { get; protected set; }

        /// <summary>
        /// False when the last IO deserialization failed and an empty default was put in its place.
        /// </summary>
        public bool IOConfigurationLoaded { get; protected set; }

        public IOModuleSettings IOConfiguration { get { return _ioConfiguration; } }
        /// <summary>
        /// Handles notifications: deserializing, creating a fresh set, converting to a script
        /// version, serializing and reporting whether any exist.
        /// </summary>
        public INotificationsRepository _notifRepo;
        /// <summary>
        /// Set by GetSettings when the unit runs scripts newer than this tool supports;
        /// SaveToDevice then uploads only the settings file.
        /// </summary>
        public bool NotSupportedScriptsInTheUnit { get; internal set; }
        /// <summary>
        /// True after a conversion dropped IO behaviors or notifications; SaveToDevice then raises
        /// a repository change after uploading so views show the reduced data.
        /// </summary>
        public bool RemovedFromScript { get; internal set; }
        /// <summary>
        /// Script version that the current IO and notifications data are interpreted against; it is
        /// capped at the supported version when written into packages.
        /// </summary>
        public int ScriptVersion { get; internal set; }

        /// <summary>
        /// The only place the IO configuration and its loaded flag change together; a failed
        /// deserialization passes an empty configuration with false.
        /// </summary>
        void SetIOConfiguration(IOModuleSettings cfg, bool successfullyLoaded, int scriptVersion)
        {
            _ioConfiguration = cfg;
            IOConfigurationLoaded = successfullyLoaded;
        }

        /// <summary>
        /// Based only on whether Options holds any item; it does not compare Value with OldValue.
        /// </summary>
        public bool Dirty
        {
            get
            {
                // Throws if Options is null, for example after setupRepo had an exception before
                // it assigned a list.
                return Configuration.Options.Count > 0;
            }
        }

        /// <summary>
        /// True by default. When false, loading and saving handle only the settings XML and leave
        /// IO, notifications and scripts alone.
        /// </summary>
        public bool IoModulesSupported { get; set; }


        /// <summary>
        /// Plain type names (such as "int32") mapped to SettingsType; read only by parseType and
        /// used to build typeSerDict.
        /// </summary>
        readonly IDictionary<string, SettingsType> typeDeserDict = new Dictionary<string, SettingsType>();
        /// <summary>
        /// Schema type-definition names mapped to SettingsType. The attribute type names from the
        /// schema and the trailing pattern token in setupRepo are looked up here.
        /// </summary>
        readonly IDictionary<string, SettingsType> typeSchemaDeserDict = new Dictionary<string, SettingsType>();
        /// <summary>
        /// Reverse of typeDeserDict, built in the constructor.
        /// </summary>
        readonly IDictionary<SettingsType, string> typeSerDict = new Dictionary<SettingsType, string>();
        private string _deviceName;

        /// <summary>
        /// Only stores dependencies and fills the lookup tables; nothing is loaded until a load or
        /// NewCfg call.
        /// </summary>
        public ConfigurationRepository(LnMain lnMain, CfgDb db, DeviceInfoRepository diRepo, INotificationsRepository notifRepo, string deviceName)
        {
            this.lnMain = lnMain;

            // N.B. Tohle tady se nazyva type definition
            typeSchemaDeserDict["typedef_date_time"] = SettingsType.DateTimeType;
            typeSchemaDeserDict["typedef_time"] = SettingsType.TimeType;
            typeSchemaDeserDict["typedef_date"] = SettingsType.DateType;
            typeSchemaDeserDict["typedef_interval"] = SettingsType.TimeIntervalType;
            typeSchemaDeserDict["typedef_ipv4"] = SettingsType.Ipv4Type;
            typeSchemaDeserDict["typedef_ipv6"] = SettingsType.Ipv6Type;
            typeSchemaDeserDict["typedef_string"] = SettingsType.StringType;
            typeSchemaDeserDict["typedef_tel_num"] = SettingsType.TelephoneNrType;
            typeSchemaDeserDict["typedef_password"] = SettingsType.PasswordType;
            typeSchemaDeserDict["typedef_int32"] = SettingsType.IntegerType;
            typeSchemaDeserDict["typedef_int64"] = SettingsType.LongIntegerType;
            // This key is not a schema type name; setupRepo reaches it through a pattern's third
            // "(?#...)" token, which can switch an item to MaskedStringType.
            typeSchemaDeserDict["attr:masked"] = SettingsType.MaskedStringType;

            // TOHLE je type
            typeDeserDict["date_and_time"] = SettingsType.DateTimeType;
            typeDeserDict["time"] = SettingsType.TimeType;
            typeDeserDict["date"] = SettingsType.DateType;
            typeDeserDict["interval"] = SettingsType.TimeIntervalType;
            typeDeserDict["ipv4"] = SettingsType.Ipv4Type;
            typeDeserDict["ipv6"] = SettingsType.Ipv6Type;
            typeDeserDict["string"] = SettingsType.StringType;
            typeDeserDict["tel_num"] = SettingsType.TelephoneNrType;
            typeDeserDict["password"] = SettingsType.PasswordType;
            typeDeserDict["int32"] = SettingsType.IntegerType;
            typeDeserDict["int64"] = SettingsType.LongIntegerType;


            // Every value in typeDeserDict is distinct, so the reverse map has one name per type.
            // For example, IntegerType maps back to "int32".
            foreach (var it in typeDeserDict)
                typeSerDict[it.Value] = it.Key;

            this.db = db;
            this.diRepo = diRepo;
            _notifRepo = notifRepo;
            _deviceName = deviceName;
            // Starts with an empty configuration so Options and Dirty can be read before any load.
            this.Configuration = new CentralModelLib.Model.Configuration();
            this.IoModulesSupported = true;
        }

        /// <summary>
        /// The synchronous override reports failure without reading the file; file loading goes
        /// through LoadFromFileAsync.
        /// </summary>
        public override bool LoadFromFile(string fileName)
        {
            return false;
        }

        /// <summary>
        /// Reads a zip package on a worker task and reports through OnRepoChangedAsync on each
        /// return path. That call is what ends the AsyncFuncStart made here with AsyncFuncDone.
        /// </summary>
        public void LoadFromFileAsync(string fileName)
        {
            //Async 
            lnMain.AsyncFuncStart("Load config");

            // The caller's culture is passed as task state and applied to the worker thread, so
            // parsing and resource lookups behave as they do on the calling thread.
            Task.Factory.StartNew(
                (culture) =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = (System.Globalization.CultureInfo)culture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = (System.Globalization.CultureInfo)culture;

                    // A missing file fails before anything is opened, so the current configuration
                    // stays as it was.
                    if (!File.Exists(fileName))
                    {
                        OnRepoChangedAsync(false, "no cfg file!");
                        return;
                    }

                    // The stream stays open while entries are read, because ZipPackage reads
                    // entries from it.
                    using (FileStream fs = new FileStream(fileName, FileMode.Open))
                    {
                        try
                        {
                            // IsZipFile looks at the stream content, not the extension.
                            if (!ZipPackage.IsZipFile(fs))
                            {
                                OnRepoChangedAsync(false, "not a cfg file!");
                                return;
                            }

                            var pkg = ZipPackage.Open(fs);

                            // nahrajeme si verzi skriptů
                            var versionItem = pkg.ZipPackageEntries
                                .Where(it => it.FileNameInZip == SCRIPT_VERSION_FILE_NAME)
                                .FirstOrDefault();

                            // A package with no version entry is treated as written for the script
                            // version this tool supports.
                            int scriptVersion = luaLibCS.External.GetScriptVersion();
                            if (versionItem != null)
                            {
                                // The entry must hold decimal text; anything else makes int.Parse
                                // throw, and the catch reports failure with no message.
                                scriptVersion = int.Parse(Encoding.Default.GetString(AppLib.Utils.ReadFully(versionItem.OpenInputStream())));
                            }

                            // A package newer than the tool is rejected. For example, with a
                            // supported version of 6, a package stating 7 fails, while 6 or lower
                            // loads.
                            if (scriptVersion > luaLibCS.External.GetScriptVersion())
                            {
                                OnRepoChangedAsync(false, "Unsupported IO or notifications version.");
                                return;
                            }
                            ScriptVersion = scriptVersion;

                            // pracujeme s ověřenou verzi ...

                            ZipPackageEntry ioItem = pkg.ZipPackageEntries
                                .Where(it => it.FileNameInZip == "/cfg/io_module_settings.xml")
                                .FirstOrDefault();

                            // A missing IO entry leaves the current IO configuration in place; the
                            // result of the behavior conversion is not used here.
                            if (ioItem != null)
                            {
                                DeserializeIOConfig(ioItem.OpenInputStream(), ScriptVersion);
                            }

                            ZipPackageEntry notificationsItem = pkg.ZipPackageEntries
                                .Where(it => it.FileNameInZip == "/cfg/notifications_settings.xml")
                                .FirstOrDefault();

                            if (notificationsItem != null)
                            {
                                _notifRepo.DeserializeNotificationsConfig(notificationsItem.OpenInputStream(), ScriptVersion);
                            }
                            else
                            {
                                // With no notifications entry a fresh set is created, and
                                // ScriptVersion takes the value NewNotifications returns.
                                ScriptVersion = _notifRepo.NewNotifications();
                            }

                            // nahrajeme nastaveni
                            var settitem = pkg.ZipPackageEntries
                                            .Where(it => it.FileNameInZip == "/cfg/settings.xml")
                                            .FirstOrDefault();
                            var schemaitem = pkg.ZipPackageEntries
                                            .Where(it => it.FileNameInZip == "scheme.xsd")
                                            .FirstOrDefault();

                            // IO and notifications have already been replaced by this point, so a
                            // failure here leaves those changed and the settings as before.
                            if (settitem == null)
                            {
                                OnRepoChangedAsync(false, "not a cfg file, settings missing!");
                                return;
                            }

                            // The schema entry is looked up as "scheme.xsd" without the "/cfg/"
                            // prefix, matching the name SaveToFile gives it.
                            if (schemaitem == null)
                            {
                                OnRepoChangedAsync(false, "not a cfg file, schema missing!");
                                return;
                            }

                            // Runs on this worker thread; setupRepo marshals only the final
                            // Options swap to the UI dispatcher.
                            ParseSettAsync(settitem, schemaitem);

                            // On failure setupRepo has already raised its own change event; this
                            // path adds the completion event and ends the async bracket.
                            if (setupRepoFailed)
                            {
                                OnRepoChangedAsync(false, SharedStrings.Resources.NotProperScheme);
                                return;
                            }

                            OnRepoChangedAsync(true, null);
                        }
                        catch
                        {
                            OnRepoChangedAsync(false, null);
                        }
                    }
                },
                (System.Threading.Thread.CurrentThread.CurrentCulture));
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the worker waits while the UI thread raises the
        /// repository change, then LoadFromFileCompleted, then ends the busy state.
        /// </summary>
        void OnRepoChangedAsync(bool result, string str)
        {

            Application.Current.Dispatcher.Invoke(new Action<bool, string>((r, s) =>
            {
                var e = new RepositoryResultEventArgs
                {
                    Success = r,
                    Info = s
                };

                OnRepoChanged(e);

                // raise the event anyway
                if (LoadFromFileCompleted != null)
                    LoadFromFileCompleted(this, e);

                // Called after both events so listeners still see the busy state while they handle
                // the result.
                lnMain.AsyncFuncDone();

            }), new object[] { result, str });
        }

        /// <summary>
        /// Copies the schema into memory so it can be read more than once: first for the CRC, then
        /// for the schema cache, then by setupRepo.
        /// </summary>
        void ParseSettAsync(ZipPackageEntry settitem, ZipPackageEntry schemaitem)
        {
            var sd = new XmlDocument();
            // With no resolver, external DTDs and entities in the settings file are not fetched.
            sd.XmlResolver = null;
            sd.Load(settitem.OpenInputStream());

            var ms = new MemoryStream();
            schemaitem.OpenInputStream().CopyTo(ms);
            ms.Seek(0, SeekOrigin.Begin);
            // The CRC of the schema bytes identifies the schema in db together with the version,
            // so a package's schema becomes available to later lookups.
            var crc = (uint)CRC32.Compute(ms);
            // store the schema in the repository
            ms.Seek(0, SeekOrigin.Begin);
            db.SetSchema(ms, crc);

            // The version is taken from the root element's first attribute; SaveCfgHelper writes
            // version as the first attribute, so packages it wrote round-trip.
            Configuration.Version = sd.DocumentElement.Attributes[0].Value;
            Configuration.Crc = crc;
            setupRepo(sd, ms);
            ms.Close();
        }

        /// <summary>
        /// Chooses the schema source: a stream passed in, the db cache keyed by version and CRC, or
        /// a download of /cfg/settings.xsd. GetSettings always passes null, so only the last two
        /// apply. Done is called when async is true, after setupRepo has run.
        /// </summary>
        void parseSett(XmlDocument sett, Stream schemaStr, bool async, uint crc)
        {
            var version = sett.DocumentElement.Attributes[0].Value;
            Configuration.Version = version;
            Configuration.Crc = crc;

            // try to set up repo
            if (schemaStr != null)
            {
                // store the schema in the repository
                db.SetSchema(schemaStr, crc);
                // This branch does not raise OnRepoChanged itself; only the download branch does.
                setupRepo(sett, schemaStr);
                var ev = new RepositoryResultEventArgs { Success = true };
                if (async)
                    Done(ev);
                return;
            }

            // get the schema, if not found as a file
            schemaStr = db.GetSchemaStream(Configuration.Version, crc);
            if (schemaStr == null)
            {
                // The settings document is kept in a field because the sequence callback below
                // runs after this method has returned.
                settingsHelper = sett;

                // GetTempFileName creates an empty file; RecvFile writes the downloaded schema
                // into that path.
                var tmpScheme = new FileInfo(Path.GetTempFileName());
                tmpScheme.Attributes = FileAttributes.Temporary;
                var sq = new Sequence(
                    true,
                    null,
                    (tran, err, source) =>
                    {
                        RepositoryResultEventArgs ev;
                        // A failed download reports CannotDownloadScheme and builds no options.
                        if (err)
                        {
                            ev = new RepositoryResultEventArgs
                            {
                                Success = false,
                                Info = SharedStrings.Resources.CannotDownloadScheme,
                            };
                        }
                        else
                        {
                            using (var schemeFStr = tmpScheme.OpenRead())
                            {
                                // Caching the downloaded file under the device CRC lets the next
                                // load with the same CRC skip the download.
                                db.SetSchema(tmpScheme.FullName, crc);
                                schemeFStr.Seek(0, SeekOrigin.Begin);
                                // The schema stream is rewound after the cache call and handed to
                                // setupRepo together with the settings kept in settingsHelper.
                                setupRepo(settingsHelper, schemeFStr);
                            }
                            ev = new RepositoryResultEventArgs { Success = true };
                            tmpScheme.Delete();
                        }
                        OnRepoChanged(ev);
                        // In the download case Done comes from here, after GetSettings has
                        // returned and raised its own success event.
                        if (async)
                            Done(ev);
                    });
                sq.TargetId = TargetId;
                sq.Tunnel = TargetTunnel;
                sq.Add(new RecvFile("/cfg/settings.xsd", tmpScheme.FullName));
                sq.Start();
                // Returning here skips the cached-schema path; the result arrives through the
                // sequence callback.
                return;
            }

            setupRepo(sett, schemaStr);
            var ev2 = new RepositoryResultEventArgs { Success = true };
            if (async)
                Done(ev2);
        }

        public void Load(Stream str)
        {
        }

        /// <summary>
        /// Downloads settings.xml and, when IO modules are supported, io_module_settings.xml,
        /// notifications_settings.xml and /usr/notif.luc. The callback reads them by position:
        /// index 0 is settings, then 1, 2 and 3 in the order added. The crc is passed on to
        /// parseSett as the schema cache key.
        /// </summary>
        void GetSettings(uint crc)
        {
            var getSett = new Sequence(
                true,
                coll =>
                {
                    var seq = (Sequence)coll;
                    // Only the settings download decides success; missing IO or notification files
                    // fall back to defaults below.
                    if (!seq.Transactions[0].Error)
                    {
                        var fStr = tmpFileHelper;

                        using (FileStream fs = tmpFileHelper.OpenRead())
                        {
                            var sd = new XmlDocument();
                            sd.XmlResolver = null;
                            sd.Load(fs);
                            // async is true so parseSett calls Done once setupRepo has run, either
                            // now or after a schema download.
                            parseSett(sd, null, true, crc);
                        }

                        fStr.Delete();
                    }
                    else
                    {
                        // DisconnectedByHost is passed on so callers can tell a dropped connection
                        // from other download errors.
                        var ev = new RepositoryResultEventArgs
                        {
                            Success = false,
                            DisconnectedByHost = seq.Transactions[0].ErrorSource == TransactionErrorSourceType.DisconnectedByHost,
                            Info = "cannot download settings"
                        };
                        OnRepoChanged(ev);
                        Done(ev);

                        tmpFileHelper.Delete();
                        return;
                    }

                    // This part runs after parseSett returns, which can be before a schema
                    // download has finished.
                    if (IoModulesSupported)
                    {
                        RemovedFromScript = false;
                        // the unit holds scripts of a newer version than this tool supports
                        if (diRepo.DeviceInfo.ScriptVersion > luaLibCS.External.GetScriptVersion()
                            && (!seq.Transactions[3].Error || CheckIfIoConfigIsNewerVersion(tmpIOFileHelper.FullName, luaLibCS.External.GetScriptVersion())))
                        {
                            ScriptVersion = _notifRepo.NewNotifications();
                            SetIOConfiguration(newIOCfg(), true, luaLibCS.External.GetScriptVersion());
                            NotSupportedScriptsInTheUnit = true;
                        }
                        else
                        {
                            // Otherwise the data is read at the unit's own script version, so
                            // conversion can drop behaviors the unit does not know.
                            ScriptVersion = diRepo.DeviceInfo.ScriptVersion;
                            NotSupportedScriptsInTheUnit = false;

                            // Counts how many of the two loaders removed something (0, 1 or 2);
                            // any count above zero sets RemovedFromScript.
                            int removedConfig = 0;


                            //ioconfig.xml
                            if (seq.Transactions[1].Error == false)
                            {
                                using (Stream sr = File.OpenRead(tmpIOFileHelper.FullName))
                                {
                                    // DeserializeIOConfig returns true when unsupported behaviors
                                    // were dropped, which adds one to the count.
                                    removedConfig += DeserializeIOConfig(sr, ScriptVersion) ? 1 : 0;
                                    sr.Close();
                                    tmpIOFileHelper.Delete();
                                }
                            }
                            else
                            { // create io config anyway
                                // If the IO download failed, an empty layout of 8 modules is used
                                // and marked as loaded.
                                SetIOConfiguration(newIOCfg(), true, luaLibCS.External.GetScriptVersion());
                            }
                            //notif.xml
                            if (seq.Transactions[2].Error == false)
                            {
                                using (Stream sr = File.OpenRead(tmpNotificationsFileHelper.FullName))
                                {
                                    removedConfig += _notifRepo.DeserializeNotificationsConfig(sr, ScriptVersion) ? 1 : 0;
                                    sr.Close();
                                    tmpNotificationsFileHelper.Delete();
                                }
                            }
                            else
                            { // create notification config anyway
                                // A failed notifications download leaves a fresh notifications
                                // set, and ScriptVersion follows the value it returns.
                                ScriptVersion = _notifRepo.NewNotifications();
                                _notifRepo.NewNotifications();
                            }
                            RemovedFromScript = removedConfig > 0; 
                        }
                    }
                    // Reports success for the settings load; the Done callback comes from
                    // parseSett, not from here.
                    var ev2 = new RepositoryResultEventArgs { Success = true };
                    OnRepoChanged(ev2);
                });
            getSett.TargetId = TargetId;
            getSett.Tunnel = TargetTunnel;

            // Temp paths must exist before the transactions are added, because each RecvFile is
            // built with its target path.
            tmpFileHelper = new FileInfo(Path.GetTempFileName());
            tmpFileHelper.Attributes = FileAttributes.Temporary;

            if (IoModulesSupported)
            {
                tmpIOFileHelper = new FileInfo(Path.GetTempFileName());
                tmpIOFileHelper.Attributes = FileAttributes.Temporary;

                tmpNotificationsFileHelper = new FileInfo(Path.GetTempFileName());
                tmpNotificationsFileHelper.Attributes = FileAttributes.Temporary;

                // This file receives /usr/notif.luc; its download status is what the
                // unsupported-version check reads as transaction 3.
                tmpNotificationsScriptFileHelper = new FileInfo(Path.GetTempFileName());
                tmpNotificationsScriptFileHelper.Attributes = FileAttributes.Temporary;
            }

            getSett.BusyString = Resources.ConfigurationRepositoryLoadingBusyString;
            // Settings go first so that Transactions[0] in the callback is the settings download.
            getSett.Add(new RecvFile("/cfg/settings.xml", tmpFileHelper.FullName));

            if (IoModulesSupported)
            {
                getSett.Add(new RecvFile("/cfg/io_module_settings.xml", tmpIOFileHelper.FullName));
                getSett.Add(new RecvFile("/cfg/notifications_settings.xml", tmpNotificationsFileHelper.FullName));
                getSett.Add(new RecvFile("/usr/notif.luc", tmpNotificationsScriptFileHelper.FullName));
            }

            getSett.Start();
        }

        /// <summary>
        /// Returns true when unsupported behaviors were removed for scriptVersion. If the XML fails
        /// to deserialize, an empty configuration marked not loaded takes its place and processing
        /// continues on it.
        /// </summary>
        private bool DeserializeIOConfig(Stream sr, int scriptVersion)
        {
            XmlSerializer xs = new XmlSerializer(typeof(IOModuleSettings));

            try
            {
                SetIOConfiguration((IOModuleSettings)xs.Deserialize(sr), true, scriptVersion);
            }
            catch
            {
                SetIOConfiguration(newIOCfg(), false, scriptVersion);
            }

            // XmlSerializer gives each input its own copy of its actions. Matching by Idx swaps in
            // the instance from IOActions, so editing an action shows on every input that uses it.
            // For example, an input whose ActivationAction has Idx 3 gets the IOActions entry with
            // Idx 3.
            IOConfiguration.IOActions.ForEach((item) =>
                                                  {
                                                      IOConfiguration.IOModules.SelectMany(c => c.Inputs).ToList().ForEach(c =>
                                                          {
                                                              if (c.ActivationAction != null && c.ActivationAction.Idx == item.Idx)
                                                                  c.ActivationAction = item;

                                                              if (c.DeactivationAction != null && c.DeactivationAction.Idx == item.Idx)
                                                                  c.DeactivationAction = item;
                                                          });
                                                  });
            return ConvertIoConfiguration(scriptVersion);
        }

        /// <summary>
        /// Deserializes the IO file from disk and looks up the Type of every behavior of every
        /// action in the list supported at scriptVersion; exceptions are swallowed.
        /// </summary>
        bool CheckIfIoConfigIsNewerVersion(string fileName, int scriptVersion)
        {
            try
            {
                string[] supportedBehaviors;
                using (Stream sr = File.OpenRead(fileName))
                {
                    supportedBehaviors = IOBehaviorModel.GetBehaviors(scriptVersion); // supported behaviours in current script version
                    XmlSerializer xs = new XmlSerializer(typeof(IOModuleSettings));
                    var deserializedSettings = (IOModuleSettings)xs.Deserialize(sr);
                    foreach (IOActionModel action in deserializedSettings.IOActions) // go through actions in io config file
                    {
                        for (int i = action.Behavior.Count - 1; i >= 0; i--) // for each action, go through its behaviours
                        { 
                            //is the behaviour that is used in some of the actions, supported ?
                            var existingBehavior = supportedBehaviors.FirstOrDefault(x => x == action.Behavior[i].Type);
                            if (existingBehavior == null)
                            { 
                                return true;
                            }
                        }
                    }
                }
            }
            catch 
            {
            }
            return true;
        }

        /// <summary>
        /// Removes, in place, every behavior whose Type is not in the list for scriptVersion. The
        /// loop goes backwards so RemoveAt never shifts an index that is still to be visited.
        /// Example: [A, X, B] with X unsupported: i=2 keeps B, i=1 removes X, i=0 keeps A, giving
        /// [A, B] and true.
        /// </summary>
        bool ConvertIoConfiguration(int scriptVersion)
        {
            // Converter: creates logic to support low script version with high data -- use low script version to interpret data (remove 
            //            unsupported behaviors - behaviours with higher index in dropdown list (shown in Configuration Tool)

            // Returns true if some behaviors were removed, meaning that config should be re-saved
            
            string[] supportedBehaviors = IOBehaviorModel.GetBehaviors(scriptVersion);
            bool needsToReSaveIoConfig = false;
            //  go through actions in io config file
            foreach (IOActionModel action in IOConfiguration.IOActions)
            {
                // Actions with no behavior list are skipped rather than treated as errors.
                if (action.Behavior != null)
                {
                    // for each action, go through its behaviours
                    for (int i = action.Behavior.Count - 1; i >= 0; i--)
                    {
                        // check if the behaviour that is used in some of the actions, is supported
                        var existingBehavior = supportedBehaviors.FirstOrDefault(x => x == action.Behavior[i].Type);
                        if (existingBehavior == null)
                        { // remove unsupported behaviors!
                            action.Behavior.RemoveAt(i);
                            needsToReSaveIoConfig = true; // if unsupported behavior was removed -> save it back to cu !!!
                        }
                    }
                }
            }
            return needsToReSaveIoConfig;
        }
        
        /// <summary>
        /// The override always reports changes, including the failure event.
        /// </summary>
        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            LoadFromDevice(doneAction, true);
        }

        /// <summary>
        /// Asks the device for the CRC of /cfg/settings.xsd first, then passes it to GetSettings as
        /// the schema cache key. reportChanges only controls whether a CRC failure raises
        /// OnRepoChanged; Done is called either way.
        /// </summary>
        public void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction, bool reportChanges)
        {
            SetDoneAction(doneAction);

            var sq = new Sequence(
                true,
                coll => { },
                (tran, err, source) =>
                {
                    if (err)
                    {
                        var evErr = new RepositoryResultEventArgs
                        {
                            Success = false,
                            DisconnectedByHost = source == TransactionErrorSourceType.DisconnectedByHost,
                            Info = SharedStrings.Resources.CannotComputeCrc
                        };
                        if (reportChanges) OnRepoChanged(evErr);
                        Done(evErr);
                        return;
                    }

                    // The completed transaction is the FileCRC added below, which carries the CRC
                    // the device computed.
                    var crcTran = tran as FileCRC;

                    // load xsd and settings
                    GetSettings(crcTran.Crc);
                });
            sq.TargetId = TargetId;
            sq.Tunnel = TargetTunnel;
            sq.Add(new FileCRC("/cfg/settings.xsd"));
            sq.Start();
        }

        /// <summary>
        /// Order matters: SaveScriptsHelper writes the IO and notification temp files,
        /// SaveCfgHelper writes the settings file, and then all of them go into the package.
        /// Returns false only on a script error; exceptions pass to the caller.
        /// </summary>
        public override bool SaveToFile(string fileName)
        {
            // A script error stops the save before the file is opened, so the file is left as it was.
            if (IoModulesSupported && !string.IsNullOrEmpty(SaveScriptsHelper()))
            {
                DeleteTmpScriptFiles();
                return false;
            }

            // FileMode.Create truncates an existing file, so the package is rebuilt from scratch.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                SaveCfgHelper();
                var pkg = ZipPackage.Create(fs);

                // The schema comes from the db cache by the current version and CRC and is stored
                // as "scheme.xsd", the name LoadFromFileAsync looks for.
                pkg.AddStream(db.GetSchemaStream(Configuration.Version, Configuration.Crc), "scheme.xsd");

                // Entry names match those LoadFromFileAsync searches, so a saved package loads
                // back.
                pkg.Add(tmpFileHelper.FullName, "/cfg/settings.xml");

                if (IoModulesSupported)
                {
                    pkg.Add(tmpIOFileHelper.FullName, "/cfg/io_module_settings.xml");
                    pkg.Add(tmpNotificationsFileHelper.FullName, "/cfg/notifications_settings.xml");

                    tmpScriptsVersionFileHelper = new FileInfo(Path.GetTempFileName());
                    tmpScriptsVersionFileHelper.Attributes = FileAttributes.Temporary;

                    using (StreamWriter sw = tmpScriptsVersionFileHelper.CreateText())
                    {
                        // Writes the smaller of ScriptVersion and the supported version. For
                        // example, with 6 supported, a ScriptVersion of 9 is written as 6 and 4
                        // stays 4, so the tool that saved the package never rejects it on load.
                        sw.Write(ScriptVersion <= luaLibCS.External.GetScriptVersion() ? ScriptVersion : luaLibCS.External.GetScriptVersion());
                        sw.Close();
                    }
                    
                    pkg.Add(tmpScriptsVersionFileHelper.FullName, SCRIPT_VERSION_FILE_NAME);
                }

                pkg.Close(true);
                // Temp files are removed only after the package is closed.
                tmpFileHelper.Delete();

                if (IoModulesSupported)
                {
                    tmpIOFileHelper.Delete();
                
                    tmpNotificationsFileHelper.Delete();
                    tmpScriptsVersionFileHelper.Delete();
                
                }
                // Marks the saved values as the new baseline that Revert returns to.
                Commit();

                return true;
            }
        }

        /// <summary>
        /// Converts IO and notifications to the unit's script version, compiles the scripts, then
        /// uploads notifications, IO settings and scripts, and the settings file last. A compile
        /// error ends the call with Done(false) before anything is sent.
        /// </summary>
        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            SetDoneAction(doneAction);

            var sq = new Sequence(
                false,
                coll =>
                {
                    var seq = (Sequence)coll;
                    // Runs when the sequence finishes; the settings and IO XML temp files are
                    // deleted whatever the result.
                    tmpFileHelper.Delete();
                    if (IoModulesSupported)
                    {
                        tmpIOFileHelper.Delete();
                    }

                    RepositoryResultEventArgs ev;
                    // Success needs the settings upload (always the last transaction). When IO
                    // data was sent, it also needs transaction 0, the notifications XML. Example:
                    // IO supported and unit scripts supported, notifications upload failed,
                    // settings succeeded: the save fails. If the unit has unsupported scripts,
                    // only the settings result counts.
                    if (!seq.Transactions[seq.Transactions.Count - 1].Error
                        && (!IoModulesSupported || (NotSupportedScriptsInTheUnit || IoModulesSupported && (!NotSupportedScriptsInTheUnit) && (!seq.Transactions[0].Error))))
                    {
                            ev = new RepositoryResultEventArgs { Success = true };
                            // Commit runs only on success, so a failed upload keeps the old
                            // baseline for Revert.
                            Commit();
                    }
                    else
                    {
                            ev = new RepositoryResultEventArgs
                        {
                            Success = false,
                                Info = SharedStrings.Resources.CannotUploadSettings,
                        };
                    }

                    Done(ev);

                    // Conversion may have removed behaviors or notifications, so listeners are
                    // told to refresh after the upload.
                    if (RemovedFromScript)
                    {
                        OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
                    }
                });
            sq.TargetId = TargetId;
            sq.Tunnel = TargetTunnel;
            
            // IO and notifications are handled only when the unit's scripts are supported;
            // otherwise only settings are uploaded.
            if (IoModulesSupported && !NotSupportedScriptsInTheUnit)
            {
                RemovedFromScript = false;
                 // unsupported notifications removal has effect on all characters in script - serializing has to be done all over again!
                int removedConfiguration = 0;
                // Each conversion adds one when it removed something, which sets RemovedFromScript
                // for the completion callback.
                removedConfiguration += _notifRepo.ConvertNotifications(diRepo.DeviceInfo.ScriptVersion)? 1:0;
                removedConfiguration += ConvertIoConfiguration(diRepo.DeviceInfo.ScriptVersion) ? 1 : 0; 

                // From here on the data is at the unit's script version, so a later SaveToFile
                // records that version.
                ScriptVersion = diRepo.DeviceInfo.ScriptVersion;

                RemovedFromScript = removedConfiguration > 0;
                
                // Compiling after conversion makes the scripts match what the unit can run.
                string headerWithErrorMessages = SaveScriptsHelper();

                // Any non-empty message counts as a failure; temp files are removed and the
                // sequence is never started.
                if (!string.IsNullOrEmpty(headerWithErrorMessages))
                {
                    tmpFileHelper.Delete();
                    DeleteTmpScriptFiles();

                    var ev = new RepositoryResultEventArgs
                    {
                        Success = false,
                        Info = SharedStrings.Resources.InvalidScript,
                    };
                    
                    Done(ev);
                    return;
                }
            }
            
            SaveCfgHelper();
            sq.BusyString = Resources.ConfigurationRepositorySavingBusyString;
            
            if (IoModulesSupported && !NotSupportedScriptsInTheUnit)
            {
                sq.Add(new SendFile("/cfg/notifications_settings.xml", tmpNotificationsFileHelper.FullName));
                // IO settings and the IO events script are sent only when the remote host reports
                // "CENTRAL_UNIT".
                if (lnMain.RemoteHostSupportedDescription == "CENTRAL_UNIT")
                {
                    sq.Add(new SendFile("/cfg/io_module_settings.xml", tmpIOFileHelper.FullName));
                    // The IO script is uploaded only if some input has an activation or
                    // deactivation action; otherwise the device copy is removed so no stale script
                    // remains.
                    if (IOConfiguration.IOModules.Any(c => c.Inputs.Any(i => i.ActivationAction != null || i.DeactivationAction != null)))
                    {
                        sq.Add(new SendFile("/usr/io_events.luc", tmpIOScriptFileHelper.FullName));
                    }
                    else
                    {
                        sq.Add(new FileRemove("/usr/io_events.luc"));
                    }

                }

                // Likewise, notif.luc is sent when notifications exist and deleted on the device
                // when none do.
                if (_notifRepo.ContainsNotifs())
                {
                    sq.Add(new SendFile("/usr/notif.luc", tmpNotificationsScriptFileHelper.FullName));
                }
                else
                {
                    sq.Add(new FileRemove("/usr/notif.luc"));
                }
            }

            // Added last, so the success check reads its result from the final transaction.
            sq.Add(new SendFile("/cfg/settings.xmn", tmpFileHelper.FullName));

            sq.Start();
        }

        /// <summary>
        /// Creates four new temp files on every call, writes the IO and notifications XML, and
        /// compiles both into script files. Returns null when Compile returns true with no message.
        /// Otherwise it returns the compiler's message, "Compile error." when Compile fails without
        /// one, or "Empty string" for an activated blank IO script.
        /// </summary>
        private string SaveScriptsHelper()
        {
            //io config
            tmpIOFileHelper = new FileInfo(Path.GetTempFileName());
            tmpIOFileHelper.Attributes = FileAttributes.Temporary;

            //io config script
            tmpIOScriptFileHelper = new FileInfo(Path.GetTempFileName());
            tmpIOScriptFileHelper.Attributes = FileAttributes.Temporary;

            //notifications file
            tmpNotificationsFileHelper = new FileInfo(Path.GetTempFileName());
            tmpNotificationsFileHelper.Attributes = FileAttributes.Temporary;

            //notifications script
            tmpNotificationsScriptFileHelper = new FileInfo(Path.GetTempFileName());
            tmpNotificationsScriptFileHelper.Attributes = FileAttributes.Temporary;

            // Checked before writing: an activated IO script that is empty or whitespace is
            // rejected, and the temp files stay empty for the caller to delete.
            if (string.IsNullOrWhiteSpace(IOConfiguration.IOScript.Script) && IOConfiguration.IOScript.IsActivated)
            {
                return "Empty string";
            }

            using (StreamWriter sw = tmpIOFileHelper.CreateText())
            {
                var xs = new XmlSerializer(typeof(IOModuleSettings));
                // The serialized IO configuration is the compiler's input for the IO script.
                xs.Serialize(sw, IOConfiguration);
                sw.Close();
            }

            string headerWithErrorMessages = null;

            using (StreamWriter sw = tmpNotificationsFileHelper.CreateText())
            {
                _notifRepo.Serialize(sw);
                sw.Close();
            }

            // Any message from the compiler counts as an error even when Compile returns true;
            // only a true result with no message means success.
            if (luaLibCS.External.Compile(tmpIOFileHelper.FullName, tmpIOScriptFileHelper.FullName, tmpNotificationsFileHelper.FullName, tmpNotificationsScriptFileHelper.FullName, ref headerWithErrorMessages) ||
                headerWithErrorMessages != null)
            {
                return headerWithErrorMessages; // there are error messages
            }

            return "Compile error.";
        }

        /// <summary>
        /// A dry run of the compile: returns null when the scripts compile, or an error message,
        /// and deletes the temp files in both cases.
        /// </summary>
        public string VerifyScript()
        {
            string ret = SaveScriptsHelper();
            DeleteTmpScriptFiles();
            return ret;
        }

        /// <summary>
        /// Relies on SaveScriptsHelper having set all four fields in this object; FileInfo.Delete
        /// does nothing if a file is already gone.
        /// </summary>
        private void DeleteTmpScriptFiles()
        {
            tmpIOFileHelper.Delete();
            tmpIOScriptFileHelper.Delete();

            tmpNotificationsScriptFileHelper.Delete();
            tmpNotificationsFileHelper.Delete();
        }

        /// <summary>
        /// Writes the settings XML to a new temp file: a root element with the version as its first
        /// attribute and a namespace that includes the device name, then one line per option from
        /// serialize. Parsers read the version back as the first attribute.
        /// </summary>
        void SaveCfgHelper()
        {
            tmpFileHelper = new FileInfo(Path.GetTempFileName());
            tmpFileHelper.Attributes = FileAttributes.Temporary;

            using (StreamWriter sw = tmpFileHelper.CreateText())
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                sb.AppendLine(
                    string.Format(
                        "<LN2Database version=\"{0}\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"urn:brilevio.cz:{1}:database:1.0\" xsi:schemaLocation=\"urn:brilevio.cz:{1}:database:1.0 scheme.xsd\">",
                        Configuration.Version, _deviceName));

                foreach (var item in Configuration.Options)
                    sb.AppendLine(serialize(item));

                sb.AppendLine("</LN2Database>");

                sw.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Passed to XmlSchema.Read in setupRepo; with a handler given, schema read errors go here
        /// and are dropped instead of thrown.
        /// </summary>
        void OnValidationError(object sender, ValidationEventArgs e)
        {
        }

        /// <summary>
        /// Moves the current values to the schema of the unit's firmware version and schema CRC.
        /// Options with the same Code keep their value, cut to the new limits by truncateValue; new
        /// options keep their defaults, and options missing from the new schema are dropped.
        /// </summary>
        public void ConvertCfg()
        {
            var newVersion = diRepo.DeviceInfo.FwVersion.ToShortVersionString();
            var newcfg = newCfg(newVersion, diRepo.DeviceInfo.SchemeCrc);
            var olddict = newcfg.Options.ToDictionary(it => it.Code);

            foreach (var item in Configuration.Options)
            {
                CentralModelLib.Model.ConfigurationItem newitem;
                if (olddict.TryGetValue(item.Code, out newitem))
                {
                    newitem.Value = item.Value;
                    newitem.truncateValue();
                }
            }
            // The whole Configuration object is replaced, so OldValue of every item is whatever
            // newCfg set, not the previous baseline.
            Configuration = newcfg;
            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
        }

        /// <summary>
        /// Builds a default configuration from the newest schema version in db. Passing crc null
        /// makes newCfg get the CRC through the ref overload.
        /// </summary>
        public void NewCfg()
        {
            Configuration = newCfg(db.GetLatestVersion(), null);
            SetIOConfiguration(newIOCfg(), true, luaLibCS.External.GetScriptVersion());
            // Notifications are reset too, and ScriptVersion takes the value NewNotifications
            // returns.
            ScriptVersion = _notifRepo.NewNotifications(); 

            logger.Info("configuration repository - new cfg end.");
            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
        }

        /// <summary>
        /// Default layout of 8 modules with Idx 1..8, each with 4 inputs and 4 outputs numbered
        /// 1..4, giving 32 inputs in all, and no actions or script.
        /// </summary>
        private IOModuleSettings newIOCfg()
        {
            IOModuleSettings io = new IOModuleSettings();
            io.IOActions = new List<IOActionModel>();
            io.IOScript = new IOScriptModel();
            io.IOModules = new List<IOModuleModel>();


            for (int i = 0; i < 8; i++)
            {
                IOModuleModel md = new IOModuleModel();
                md.Idx = i + 1;
                md.Inputs = new IOInputModel[4];
                md.Outputs = new IOOutputModel[4];
                for (int x = 0; x < 4; x++)
                {
                    md.Inputs[x] = new IOInputModel();
                    md.Inputs[x].Idx = x + 1;
                    md.Outputs[x] = new IOOutputModel();
                    md.Outputs[x].Idx = x + 1;
                }

                io.IOModules.Add(md);
            }

            return io;
        }

        // create new config from schema
        private Model.Configuration newCfg(string version, uint? crc)
        {
            uint crcVal = crc ?? 0;
            XmlSchema schema = null;
            if (crc.HasValue)
                schema = db.GetSchema(version, crcVal);
            else
                schema = db.GetSchema(version, ref crcVal);

            var cfg = new Model.Configuration
            {
                Version = version,
                Crc = crcVal
            };

            // Uses the complex type of the first global element; if its content is not xs:all, the
            // configuration is returned with no options.
            var allElements = ((XmlSchemaComplexType)((XmlSchemaElement)schema.Elements.Values.Cast<XmlSchemaElement>().First()).ElementSchemaType).ContentTypeParticle as XmlSchemaAll;
            if (allElements != null)
            {
            foreach (XmlSchemaElement elemContainer in allElements.Items)
            {
                var elem = elemContainer.ElementSchemaType as XmlSchemaComplexType;
                if (elem != null)
                {
                    // first need to get the element name and interpretation
                    IEnumerable<XmlSchemaAttribute> attrs = elem.AttributeUses.Values.Cast<XmlSchemaAttribute>();

                    var item = new CentralModelLib.Model.ConfigurationItem(diRepo.DeviceInfo.UnitType);
                    cfg.Options.Add(item);

                    item.Code = elemContainer.Name;
                    // First throws when the attribute is absent, so each option in the schema
                    // needs a "name" attribute.
                    item.Name = attrs.Where(att => att.Name == "name").First().DefaultValue;
                    // The type attribute's schema type name must be a key in typeSchemaDeserDict;
                    // an unknown name throws KeyNotFoundException.
                    item.Type = typeSchemaDeserDict[attrs.Where(att => att.Name == "type").First().SchemaTypeName.Name];


                    var isVisibleAttr = attrs.Where(c => c.Name == "is_visible").FirstOrDefault();
                    // Only the default "0" hides an item; a missing attribute or any other value
                    // shows it.
                    item.IsVisible = (isVisibleAttr == null) ? true : (isVisibleAttr.DefaultValue == "0") ? false : true;
                    // handle enums first
                    var enumerationDefinition = attrs.Where(c => c.Name == "enum_values").FirstOrDefault();
                    if (enumerationDefinition != null)
                    {
                        item.Type = SettingsType.EnumType;
                        
                        item.DefaultValue = long.Parse( attrs.Where(att => att.Name == "value").First().DefaultValue);

                        item.Value = long.Parse(attrs.Where(att => att.Name == "value").First().DefaultValue);
                        
                        item.EnumValues = new List<IntegerTypeEnumItem>();
                        // enum_values has the form "(key:val,key:val)". For example "(off:0,on:1)"
                        // is trimmed of its parentheses, split on commas into "off:0" and "on:1",
                        // and becomes the items (off, 0) and (on, 1).
                        foreach (var valPart in enumerationDefinition.DefaultValue.Trim(new char[] { '(', ')' }).Split(new char[] { ',' }))
                        {
                            var keyAndVal = valPart.Split(':');
                            item.EnumValues.Add(new IntegerTypeEnumItem(keyAndVal[0], long.Parse(keyAndVal[1])));
                        }

                        item.IsDefaultValueVisible = true;
                        item.Validator = new ConfigurationItemValidator() { Required = false };
                    }
                    else
                    {
                        // first test the special case: the time interval decoration:
                        if(item.Type == SettingsType.TimeIntervalType)
                        {
                            // left and right bounds of the interval must be sought for in startvalue and endvalue, resp.
                            item.DefaultValue = new DateTimeInterval()
                            {
                                StartValue = (DateTime?) parseValue(attrs.Where(att => att.Name == "startvalue").First().DefaultValue, SettingsType.TimeType),
                                EndValue   = (DateTime?)parseValue(attrs.Where(att => att.Name == "endvalue").First().DefaultValue, SettingsType.TimeType)
                            };
                            // Value gets its own clone so editing it does not change DefaultValue.
                            item.Value = (item.DefaultValue as DateTimeInterval).Clone();

                            item.Validator = new ConfigurationItemValidator() { Required = true };
                        }
                        else if(item.Type == SettingsType.PasswordType)
                        {
                            var passwordAtr = attrs.Where(att => att.Name == "value").First();
                            item.DefaultValue = passwordAtr.DefaultValue;

                            // When the second component of VersionInt is below 5 the plain default
                            // is kept as Hash. From 5 up Hash is the first 30 characters of
                            // ComputeHash, or null for an empty default. So "1.4" keeps plain text
                            // and "1.5" hashes.
                            if (int.Parse(cfg.VersionInt[1]) < 5)
                                item.Hash = item.DefaultValue;
                            else
                                item.Hash = item.DefaultValue == null || string.IsNullOrEmpty(item.DefaultValue.ToString()) ? null : pclibCS.External.Externals.ComputeHash(item.DefaultValue.ToString()).Substring(0, 30);
                            //value is actual value - the password hash of the value set in renote GUI
                            item.IsDefaultValueVisible = true;


                            item.Validator = new ConfigurationItemValidator();
                            // Reads declared attributes rather than AttributeUses, which is where
                            // the password limits are defined.
                            foreach (var o in elem.Attributes)
                            {
                                var attr = (XmlSchemaAttribute)o;
                                if (attr.Name == "min_len")
                                {
                                    item.Validator.MinLength = int.Parse(attr.DefaultValue);
                                    // A positive min_len makes the password required; min_len 0
                                    // leaves it optional.
                                    item.Validator.Required = (item.Validator.MinLength.GetValueOrDefault() > 0);
                                }
                                else if (attr.Name == "max_len")
                                {
                                    item.Validator.MaxLength = int.Parse(attr.DefaultValue);
                                }
                                else if (attr.Name == "pattern")
                                {
                                    item.Validator.RegExpr = attr.DefaultValue;
                                    // A pattern can carry a help key after it. For example
                                    // "abc(?#HELP_KEY)" splits on "(?#" into "abc" and
                                    // "HELP_KEY)", and cutting at ')' leaves "HELP_KEY".
                                    string[] tokens = attr.DefaultValue.Split(new string[] { "(?#" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (tokens.Length > 1)
                                    {
                                        string reHelpToken = tokens[1].Remove(tokens[1].IndexOf(')'));
                                        item.Validator.RegExprHelpKey = reHelpToken;
                                    }
                                }
                                else if (attr.Name == "default_password")
                                {
                                    item.DefaultValue = attr.DefaultValue;
                                    // A default_password attribute replaces the default and is
                                    // always hashed, whatever the version.
                                    item.Hash = pclibCS.External.Externals.ComputeHash(attr.DefaultValue).Substring(0, 30);
                                }
                            }

                            // The default is shown only when it is empty or null.
                            item.IsDefaultValueVisible = string.IsNullOrEmpty((string)item.DefaultValue);
                        }
                        else
                        {
                            var defaultPropertyDescriptor = attrs.Where(att => att.Name == "value").First();
                            // Both start equal, so a new configuration holds its defaults.
                            item.DefaultValue = item.Value = parseValue(defaultPropertyDescriptor.DefaultValue, item.Type);
                            item.Validator = new ConfigurationItemValidator() { Required = (defaultPropertyDescriptor.Use == XmlSchemaUse.Required) };
                            if (defaultPropertyDescriptor.SchemaType != null)
                            {
                                var interprPropertyDescriptor = attrs.Where(att => att.Name == "interpretation").FirstOrDefault();
                                if (interprPropertyDescriptor != null)
                                {
                                    // The interpretation text is a resource key
                                    // "ConfigurationEditor_" plus the attribute value; a key that
                                    // is not found gives null.
                                    item.Interpr = Resources.ResourceManager.GetString("ConfigurationEditor_" + interprPropertyDescriptor.DefaultValue);
                                }

                                var restriction = defaultPropertyDescriptor.SchemaType.Content as XmlSchemaSimpleTypeRestriction;
                                if (restriction != null)
                                {
                                    foreach (var f in restriction.Facets)
                                    {
                                        // add facets
                                        if (f is XmlSchemaPatternFacet)
                                        {
                                            var pattern = ((XmlSchemaPatternFacet)f).Value;
                                            item.Validator.RegExpr = pattern;

                                            // pattern can contain help key after the pattern: pattern(?#REGULAR_EXPRESSION_HELP)
                                            string[] tokens = pattern.Split(new string[] { "(?#" }, StringSplitOptions.RemoveEmptyEntries);
                                            if (tokens.Length > 1)
                                            {
                                                string reHelpToken = tokens[1].Remove(tokens[1].IndexOf(')'));
                                                item.Validator.RegExprHelpKey = reHelpToken;
                                            }
                                        }
                                        else
                                        {
                                            // Any facet other than a pattern is parsed as a long,
                                            // so a non-integer facet value throws.
                                            var val = long.Parse(((XmlSchemaFacet)f).Value);
                                            if (f is XmlSchemaMinInclusiveFacet)
                                                item.Validator.MinVal = val;
                                            else if (f is XmlSchemaMaxInclusiveFacet)
                                                item.Validator.MaxVal = val;
                                            else if (f is XmlSchemaMinLengthFacet)
                                                item.Validator.MinLength = val;
                                            else if (f is XmlSchemaMaxLengthFacet)
                                                item.Validator.MaxLength = val;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            }

            return cfg;
        }

        /// <summary>
        /// Builds options from the schema and fills their values from the settings document. The
        /// DataSet gives one table per option element; the compiled XmlSchema gives attribute
        /// defaults, types and facets. Any exception sets setupRepoFailed, clears Options and
        /// raises NotProperScheme.
        /// </summary>
        void setupRepo(XmlDocument sett, Stream schemaStr)
        {
            // Reset on each call so a failure from an earlier load does not stick.
            setupRepoFailed = false;
            try
            {
                var opts = new Dictionary<string, CentralModelLib.Model.ConfigurationItem>();
                DataSet dec = new DataSet();
                dec.ReadXmlSchema(schemaStr);
                // The settings are read through the DataSet typed by the schema, so each option
                // element becomes a table named after it.
                dec.ReadXml(new XmlNodeReader(sett));

                // ReadXmlSchema consumed the stream, so it is rewound before the second read.
                schemaStr.Seek(0, SeekOrigin.Begin); // now set again to be sure...
                XmlSchema schema = XmlSchema.Read(schemaStr, OnValidationError);

                XmlSchemaSet schemaSet = new XmlSchemaSet();
                schemaSet.Add(schema);
                // Compiling fills ElementSchemaType and AttributeUses, which the code below reads.
                schemaSet.Compile();

                schema = schemaSet.Schemas().Cast<XmlSchema>().First();
                var allElements = ((XmlSchemaComplexType)((XmlSchemaElement)schema.Elements.Values.Cast<XmlSchemaElement>().First()).ElementSchemaType).ContentTypeParticle as XmlSchemaAll;
                if (allElements != null)
                {
                foreach (XmlSchemaElement elem in allElements.Items)
                {
                    // first need to get the element name and interpretation
                    var item = new CentralModelLib.Model.ConfigurationItem(diRepo.DeviceInfo.UnitType);
                    // Keyed by element name, which is also each DataTable's name, so the values
                    // loop below can find the item.
                    opts[elem.Name] = item;
                    var t = elem.ElementSchemaType as XmlSchemaComplexType;
                    if (t != null)
                    {
                        var attrs = t.AttributeUses.Values.Cast<XmlSchemaAttribute>();
                        item.Name = attrs.Where(att => att.Name == "name").First().DefaultValue;
                        item.Type = typeSchemaDeserDict[attrs.Where(att => att.Name == "type").First().SchemaTypeName.Name];

                        var isVisibleAttr = attrs.Where(c => c.Name == "is_visible").FirstOrDefault();
                        item.IsVisible = (isVisibleAttr == null) ? true : (isVisibleAttr.DefaultValue == "0") ? false : true;

                        var enumerationDefinition = attrs.Where(c => c.Name == "enum_values").FirstOrDefault();
                        if (enumerationDefinition != null)
                        {
                            item.Type = SettingsType.EnumType;
                            
                            // Only the default is set here; deserialize picks the stored value or
                            // falls back to this default.
                            item.DefaultValue = (long) parseValue(attrs.Where(att => att.Name == "value").First().DefaultValue, SettingsType.EnumType);

                            item.EnumValues = new List<IntegerTypeEnumItem>();
                            foreach (var valPart in enumerationDefinition.DefaultValue.Trim(new char[] { '(', ')' }).Split(new char[] { ',' }))
                            {
                                var keyAndVal = valPart.Split(':');
                                item.EnumValues.Add(new IntegerTypeEnumItem(keyAndVal[0], long.Parse(keyAndVal[1])));
                            }

                            item.IsDefaultValueVisible = true;
                            item.Validator = new ConfigurationItemValidator() { Required = false };
                        }
                        else
                        {
                            // first test the special case: the time interval decoration:
                            if (item.Type == SettingsType.TimeIntervalType)
                            {
                                // left and right bounds of the interval must be sought for in startvalue and endvalue, resp.
                                item.DefaultValue = new DateTimeInterval()
                                {
                                    StartValue = (DateTime?)parseValue(attrs.Where(att => att.Name == "startvalue").First().DefaultValue, SettingsType.TimeType),
                                    EndValue = (DateTime?)parseValue(attrs.Where(att => att.Name == "endvalue").First().DefaultValue, SettingsType.TimeType)
                                };

                                // Value is not set here; deserialize builds it from the stored
                                // start and end values.
                                item.Validator = new ConfigurationItemValidator() { Required = true };
                            }
                            else
                            {
                                var defaultPropertyDescriptor = attrs.Where(att => att.Name == "value").First();
                                item.DefaultValue = parseValue(defaultPropertyDescriptor.DefaultValue, item.Type);
                                item.Validator = new ConfigurationItemValidator() { Required = (defaultPropertyDescriptor.Use == XmlSchemaUse.Required) };

                                //xsd-defined restrictions (min/max, length, pattern)
                                if (defaultPropertyDescriptor.SchemaType != null)
                                {
                                    var interprPropertyDescriptor = attrs.Where(att => att.Name == "interpretation").FirstOrDefault();
                                    if (interprPropertyDescriptor != null)
                                    {
                                        item.Interpr = Resources.ResourceManager.GetString("ConfigurationEditor_" + interprPropertyDescriptor.DefaultValue);
                                    }

                                    var restriction = defaultPropertyDescriptor.SchemaType.Content as XmlSchemaSimpleTypeRestriction;
                                    // Password limits come from declared attributes, as in newCfg,
                                    // but no hash is computed here; deserialize loads the stored
                                    // hash.
                                    if (item.Type == SettingsType.PasswordType)
                                    {
                                        foreach (var o in t.Attributes)
                                        {
                                            var attr = (XmlSchemaAttribute)o;
                                            if (attr.Name == "min_len")
                                            {
                                                item.Validator.MinLength = int.Parse(attr.DefaultValue);
                                                item.Validator.Required = (item.Validator.MinLength.GetValueOrDefault() > 0);
                                            }
                                            else if (attr.Name == "max_len")
                                            {
                                                item.Validator.MaxLength = int.Parse(attr.DefaultValue);
                                            }
                                            else if (attr.Name == "pattern")
                                            {
                                                item.Validator.RegExpr = attr.DefaultValue;
                                                string[] tokens = attr.DefaultValue.Split(new string[] { "(?#" }, StringSplitOptions.RemoveEmptyEntries);
                                                if (tokens.Length > 1)
                                                {
                                                    string reHelpToken = tokens[1].Remove(tokens[1].IndexOf(')'));
                                                    item.Validator.RegExprHelpKey = reHelpToken;
                                                }
                                            }
                                            else if (attr.Name == "default_password")
                                            {
                                                // This overrides the default from the value
                                                // attribute.
                                                item.DefaultValue = attr.DefaultValue;
                                            }
                                        }

                                        // The default is shown only when there is no default
                                        // password.
                                        item.IsDefaultValueVisible = string.IsNullOrEmpty((string)(item.DefaultValue));
                                    }
                                    else
                                    {
                                        foreach (var o in restriction.Facets)
                                        {
                                            // add facets
                                            if (o is XmlSchemaPatternFacet)
                                            {
                                                var pattern = ((XmlSchemaPatternFacet)o).Value;
                                                item.Validator.RegExpr = pattern;

                                                // pattern can contain help key after the pattern: pattern(?#REGULAR_EXPRESSION_HELP)(?#VALUE_TYPE)
                                                string[] tokens = pattern.Split(new string[] { "(?#" }, StringSplitOptions.RemoveEmptyEntries);
                                                if (tokens.Length > 1)
                                                {
                                                    string reHelpToken = tokens[1].Remove(tokens[1].IndexOf(')'));
                                                    item.Validator.RegExprHelpKey = reHelpToken;
                                                }

                                                // A third token can change the type. For example
                                                // "p(?#HELP)(?#attr:masked)" gives the tokens "p",
                                                // "HELP)" and "attr:masked)", so the type becomes
                                                // MaskedStringType. Names not in typeSchemaDeserDict
                                                // are ignored.
                                                if (tokens.Length > 2)
                                                {
                                                    string typestr = tokens[2].Remove(tokens[2].IndexOf(')'));
                                                    if (typeSchemaDeserDict.Any(c => c.Key == typestr))
                                                    {
                                                        item.Type = typeSchemaDeserDict[typestr];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var val = long.Parse(((XmlSchemaFacet)o).Value);
                                                if (o is XmlSchemaMinInclusiveFacet)
                                                    item.Validator.MinVal = val;
                                                else if (o is XmlSchemaMaxInclusiveFacet)
                                                    item.Validator.MaxVal = val;
                                                else if (o is XmlSchemaMinLengthFacet)
                                                    item.Validator.MinLength = val;
                                                else if (o is XmlSchemaMaxLengthFacet)
                                                    item.Validator.MaxLength = val;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                }

                // deserialize config options
                for (int i = 1; i < dec.Tables.Count; ++i)
                    deserialize(dec.Tables[i], opts[dec.Tables[i].TableName]);
                // update the UI


                Application.Current.Dispatcher.Invoke(new Action<List<CentralModelLib.Model.ConfigurationItem>>((d) =>
                    {
                        // Options is replaced on the UI dispatcher because setupRepo also runs on
                        // the LoadFromFileAsync worker thread.
                        Configuration.Options = d;
                    }), new object[] { opts.Select(e => e.Value).ToList() });

            }
            catch
            {
                // The catch is also reached from the UI-thread Invoke, so even a failed swap
                // clears Options.
                setupRepoFailed = true;
                var ev = new RepositoryResultEventArgs { Success = false, Info = SharedStrings.Resources.NotProperScheme };
                Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Configuration.Options.Clear();
                        OnRepoChanged(ev);
                    }));
            }
        }

        /// <summary>
        /// Reports, without changing anything, what ConvertCfg would do against the unit's firmware
        /// version and schema CRC. Options only in the new schema are ADDED, values outside the new
        /// limits are TRUNCATION, and old options left over are REMOVED.
        /// </summary>
        public ConfigurationConversionReport TryConvertCfg()
        {
            var newVersion = diRepo.DeviceInfo.FwVersion.ToShortVersionString();
            var newCrc = diRepo.DeviceInfo.SchemeCrc;

            var schema = db.GetSchema(newVersion, newCrc);

            ConfigurationConversionReport report = new ConfigurationConversionReport();

            // Codes are compared without their first character; two codes that differ only there
            // would make ToDictionary throw.
            var oldConfigItems = Configuration.Options.ToDictionary(it => it.Code.Substring(1));

            foreach (XmlSchemaElement elem in (((XmlSchemaComplexType)((XmlSchemaElement)schema.Elements.Values.Cast<XmlSchemaElement>().First()).ElementSchemaType).ContentTypeParticle as XmlSchemaAll).Items)
            {
                var attrs = ((XmlSchemaComplexType)elem.ElementSchemaType).AttributeUses.Values.Cast<XmlSchemaAttribute>();
                var name = attrs.Where(att => att.Name == "name").First().DefaultValue;

                var typename = attrs.Where(att => att.Name == "type").First();
                var defaultAttrDescriptor = attrs.Where(c => c.Name == "value").FirstOrDefault();
                string val = defaultAttrDescriptor != null ? defaultAttrDescriptor.DefaultValue : null;
                string code = elem.Name.Substring(1);

                CentralModelLib.Model.ConfigurationItem existingItem = null;
                if (!oldConfigItems.TryGetValue(code, out existingItem))
                {
                    if (typeSchemaDeserDict[typename.SchemaTypeName.Name] == SettingsType.TimeIntervalType)
                    {
                        // add also default value for such intervals (not a generic approach)
                        string intervalstartval = attrs.Where(att => att.Name == "startvalue").First().DefaultValue;
                        string intervalendval = attrs.Where(att => att.Name == "endvalue").First().DefaultValue;
                        // An interval's default is shown as "start-end", for example
                        // "00:00:00-10:00:00".
                        val = intervalstartval + "-" + intervalendval;
                        report.Changes.Add(new ConfigurationConversionChange()
                        {
                            Type = ConfigurationConversionType.ADDED,
                            Message = string.Format(SharedStrings.Resources.Cfg_OptionAdded, name, val)
                        });
                        continue;
                    }
                    report.Changes.Add(new ConfigurationConversionChange()
                    {
                        Type = ConfigurationConversionType.ADDED,
                        Message = string.Format(SharedStrings.Resources.Cfg_OptionAdded, name, val)
                    });
                    continue;
                }
                
                oldConfigItems.Remove(code); // pokud jsme chvili vedle, tak vymaz tuto polozku ze seznamu tech, co chceme porovnat

                // now truncate 
                if (defaultAttrDescriptor != null && defaultAttrDescriptor.SchemaType != null)
                {
                    var restriction = defaultAttrDescriptor.SchemaType.Content as XmlSchemaSimpleTypeRestriction;
                    if (restriction != null)
                    {
                        // Integer values are checked against min and max: a value of 500 with
                        // maxInclusive 255 gives a TRUNCATION entry showing 500 and 255.
                        if (existingItem.Type == SettingsType.IntegerType ||
                            existingItem.Type == SettingsType.LongIntegerType)
                        {
                            foreach (var f in restriction.Facets)
                            {
                                var value = long.Parse(((XmlSchemaFacet)f).Value);
                                if (f is XmlSchemaMinInclusiveFacet)
                                {
                                    if ((long)existingItem.Value < value)
                                    {
                                        report.Changes.Add(new ConfigurationConversionChange()
                                        {
                                            Type = ConfigurationConversionType.TRUNCATION,
                                            Message = string.Format(SharedStrings.Resources.Cfg_OptionTruncated, name, existingItem.Value, value)
                                        });
                                    }
                                }
                                else if (f is XmlSchemaMaxInclusiveFacet)
                                {
                                    if ((long)existingItem.Value > value)
                                    {
                                        report.Changes.Add(new ConfigurationConversionChange()
                                        {
                                            Type = ConfigurationConversionType.TRUNCATION,
                                            Message = string.Format(SharedStrings.Resources.Cfg_OptionTruncated, name, existingItem.Value, value)
                                        });
                                    }
                                }
                            }

                            // Integer options are done once their facets are checked.
                            continue;
                        }
                        else if (existingItem.Type == SettingsType.StringType || existingItem.Type == SettingsType.TelephoneNrType
                            || existingItem.Type == SettingsType.MaskedStringType)
                        {
                            foreach (var o in restriction.Facets)
                            {
                                if (!(o is XmlSchemaPatternFacet))
                                {
                                    var value = int.Parse(((XmlSchemaFacet)o).Value);

                                    if (o is XmlSchemaMaxLengthFacet)
                                    {
                                        // Example: a 40-character value with maxLength 32 is
                                        // reported with its first 32 characters as the new value.
                                        if (existingItem.Value.ToString().Length > value)
                                        {
                                            report.Changes.Add(new ConfigurationConversionChange()
                                            {
                                                Type = ConfigurationConversionType.TRUNCATION,
                                                Message = string.Format(SharedStrings.Resources.Cfg_OptionTruncated, name, existingItem.Value, existingItem.Value.ToString().Substring(0, value))
                                            });
                                        }
                                    }
                                }
                            }

                            continue;
                        }
                        else if (existingItem.Type == SettingsType.PasswordType)
                        {
                            foreach (var o in restriction.Facets)
                            {
                                if (!(o is XmlSchemaPatternFacet))
                                {
                                    var value = int.Parse(((XmlSchemaFacet)o).Value);

                                    if (o is XmlSchemaMaxLengthFacet)
                                    {
                                        // Password length is checked on the stored hash, and the
                                        // message leaves out the value.
                                        if (existingItem.Hash.ToString().Length > value)
                                        {
                                            report.Changes.Add(new ConfigurationConversionChange()
                                            {
                                                Type = ConfigurationConversionType.TRUNCATION,
                                                Message = string.Format(SharedStrings.Resources.Cfg_OptionTruncatedShort, name)
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                } // end truncate
            }

            // items in original cfg that are not supported anymore in the new one -- report this fact
            foreach (var c in oldConfigItems)
            {
                var e = c.Value;
                report.Changes.Add(new ConfigurationConversionChange()
                {
                    Type = ConfigurationConversionType.REMOVED,
                    Message = string.Format(SharedStrings.Resources.Cfg_OptionRemoved, e.Name, e.Value)
                });
            }

            return report;
        }

        /// <summary>
        /// Copies OldValue back to Value for every option; intervals are cloned so later edits do
        /// not change OldValue. Raises a change so views reload.
        /// </summary>
        public void Revert()
        {
            foreach (var item in Configuration.Options)
            {
                if (item.Type == SettingsType.TimeIntervalType)
                {
                    item.Value = (item.OldValue as DateTimeInterval).Clone();
                }
                else
                {
                    item.Value = item.OldValue;
                }
            }

            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
        }

        /// <summary>
        /// Sets the current values as the baseline; intervals are cloned so the baseline does not
        /// follow later edits.
        /// </summary>
        public void Commit()
        {
            foreach (var item in Configuration.Options)
            {
                if (item.Type == SettingsType.TimeIntervalType)
                {
                    item.OldValue = (item.Value as DateTimeInterval).Clone();
                }
                else
                {
                    item.OldValue = item.Value;
                }
            }
        }

        //-------------------
        // serialize config item
        string serialize(CentralModelLib.Model.ConfigurationItem item)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<");
            sb.Append((item.Code.StartsWith("_") ? "" : "_") + item.Code);

            if (item.Type == SettingsType.TimeIntervalType)
            {
                //<_oneway_end_action_delay startvalue="00:00:00" endvalue="10:00:00"

                sb.Append(" startvalue=\"");
                // A null interval or a missing bound leaves that attribute empty.
                if (item.Value != null && ((DateTimeInterval)item.Value).StartValue.HasValue)
                {
                    sb.Append(((DateTimeInterval)item.Value).StartValue.Value.ToString(TIME_FORMAT));
                }
                sb.Append("\" endvalue=\"");
                if (item.Value != null && ((DateTimeInterval)item.Value).EndValue.HasValue)
                {
                    sb.Append(((DateTimeInterval)item.Value).EndValue.Value.ToString(TIME_FORMAT));
                }
                sb.Append('"');
            }
            else
            { // end serialize intervals
                sb.Append(" value=\"");
                if (item.Value != null || item.Type == SettingsType.PasswordType)  // we need to put an empty string value if the password type and item. Value = null since this password is ommited
                {
                    switch (item.Type)
                    {
                        case SettingsType.DateTimeType:
                            sb.Append(((DateTime)item.Value).ToString(DATETIME_FORMAT));
                            break;
                        case SettingsType.DateType:
                            sb.Append(((DateTime)item.Value).ToString(DATE_FORMAT));
                            break;
                        case SettingsType.TimeType:
                            sb.Append(((DateTime)item.Value).ToString(TIME_FORMAT));
                            break;
                        case SettingsType.PasswordType:
                            // For version 1 below minor 5 the plain value is written. Otherwise it
                            // is the first 30 characters of ComputeHash. A null Value means the
                            // password was not changed, so the stored Hash is written back.
                            if (int.Parse(Configuration.VersionInt[0]) == 1 && int.Parse(Configuration.VersionInt[1]) < 5)
                                sb.Append(item.Value == null ? item.Hash : item.Value);
                            else
                                sb.Append(item.Value == null ? item.Hash : pclibCS.External.Externals.ComputeHash(item.Value.ToString()).Substring(0, 30));
                            break;
                        case SettingsType.StringType:
                        case SettingsType.MaskedStringType:
                            string strr = item.Value.ToString();
                            // Strings are escaped for XML because the element is built by
                            // concatenation; for example "a&b" becomes "a&amp;b".
                            strr = strr.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
                            sb.Append(strr);
                            break;
                        case SettingsType.TelephoneNrType:
                            string str = item.Value.ToString();
                            // A phone number that passes IP address validation is stored with dots
                            // turned into '*', colons into '#', and a "pp" prefix; parseValue
                            // reverses this.
                            if (ConfigurationItemValidator.ValidateIpAddress(str))
                            {
                                str = str.Replace('.', '*');
                                str = str.Replace(':', '#');
                                sb.Append("pp" + str);
                            }
                            else
                            {
                                sb.Append(str);
                            }
                            break;
                        default:
                            sb.Append(item.Value.ToString());
                            break;
                    }
                }

                sb.Append('"');
            }


            // store the hash in case of a password
            if (item.Type == SettingsType.PasswordType && int.Parse(Configuration.VersionInt[1]) < 5)
            {
                sb.Append(" hash=\"");
                sb.Append("md5");
                sb.Append('"');
            }


            sb.Append(" />");

            return sb.ToString();
        }

        //-------------------
        // deserialize config item
        void deserialize(DataTable table, CentralModelLib.Model.ConfigurationItem item)
        {
            DataRow dr = null;
            if (table.Rows.Count != 0)
                dr = table.Rows[0];

            item.Code = table.TableName;
            if (item.Type == SettingsType.TimeIntervalType)
            {
                // deserialize interval and add to the option
                var ix = new DateTimeInterval();
                ix.StartValue = (DateTime?)parseValue(dr != null ? dr["startvalue"].ToString() : table.Columns["startvalue"].DefaultValue.ToString(), SettingsType.TimeType);
                ix.EndValue = (DateTime?)parseValue(dr != null ? dr["endvalue"].ToString() : table.Columns["endvalue"].DefaultValue.ToString(), SettingsType.TimeType);
                item.Value = ix;

                return;
            }
            else if (item.Type == SettingsType.PasswordType)
            {
                // nejdriv se rozhodneme, ktery z parametru se ma nacist
                // pokusime se nacist hash
                item.Hash = parseValue(dr != null ? dr["value"].ToString() : table.Columns["value"].DefaultValue.ToString(), item.Type);
                return;
            }
            else if (item.Type == SettingsType.EnumType)
            {
                long val = (long)parseValue(dr != null ? dr["value"].ToString() : table.Columns["value"].DefaultValue.ToString(), item.Type);

                // the value is used only if it belongs to the allowed values
                item.Value = item.EnumValues.FirstOrDefault( e=> e.Value == val) != null? val : long.Parse(table.Columns["value"].DefaultValue.ToString());

                return;
            }
            else if (item.Type == SettingsType.TelephoneNrType)
            {
                item.Value = parseValue(dr != null ? dr["value"].ToString() : table.Columns["value"].DefaultValue.ToString(), item.Type);
                return;
            }

            item.Value = parseValue(dr != null ? dr["value"].ToString() : table.Columns["value"].DefaultValue.ToString(), item.Type);
        }

        /// <summary>
        /// Parses text into the CLR value for a type. Integer-like types become long, date and time
        /// types are parsed exactly with the invariant culture, and text-like types are returned as
        /// they are. Other types, such as TimeIntervalType, give null; bad text throws.
        /// </summary>
        object parseValue(string value, SettingsType type)
        {
            switch (type)
            {
                case SettingsType.IntegerType:
                case SettingsType.LongIntegerType:
                case SettingsType.EnumType:
                    return long.Parse(value);
                case SettingsType.StringType:
                case SettingsType.PasswordType:
                case SettingsType.Ipv4Type:
                case SettingsType.Ipv6Type:
                case SettingsType.MaskedStringType:
                    return value;
                case SettingsType.DateTimeType:
                    return DateTime.ParseExact(value, DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                case SettingsType.DateType:
                    return DateTime.ParseExact(value, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                case SettingsType.TimeType:
                    return DateTime.ParseExact(value, TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);

                case SettingsType.TelephoneNrType:
                    // Undoes serialize's encoding. "pp" plus text that decodes to a valid IP
                    // address returns the decoded address; otherwise the original text is kept,
                    // "pp" included.
                    if (value.StartsWith("pp"))
                    {
                        string res = value.Substring(2);
                        res = res.Replace('*', '.');
                        res = res.Replace('#', ':');
                        if (ConfigurationItemValidator.ValidateIpAddress(res))
                        {
                            return res;
                        }
                        else
                        {
                            return value;
                        }
                    }
                    else
                    {
                        return value;
                    }
            }

            return null;
        }

        /// <summary>
        /// Looks a name up in typeDeserDict; unknown names give UnknownType instead of throwing.
        /// </summary>
        SettingsType parseType(string type)
        {
            SettingsType res;
            if (!typeDeserDict.TryGetValue(type, out res))
                return SettingsType.UnknownType;
            
            return res;
        }

        /// <summary>
        /// Empties the options and clears version and CRC, raises a change, then lets the base
        /// class reset its own state.
        /// </summary>
        public override void Reset()
        {
            Configuration.Options.Clear();
            Configuration.Version = "";
            Configuration.Crc = 0;
            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
            base.Reset();
        }


    }
}
