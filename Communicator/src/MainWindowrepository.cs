/*
 * Persists main-window settings as XML and groups the connect and audio settings repositories.
 * MainWindow holds the serialized data, and only CultureInfo is written because both state
 * properties are excluded from XML. MainWindowRepository loads that data in its constructor and
 * creates the two child repositories in the program's config folder. On Dispose it disposes the
 * children and then saves the main-window data.
 */
using AppLib;
using AppLib.Settings;
using NLog;
using pclibCS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Communicator
{
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor; its defaults of the Connect state
    /// and "en-US" remain for any value the file does not supply.
    /// </summary>
    [Serializable]
    public class MainWindow
    {
        private MainWindowState _ActState;
        private MainWindowState _PrevState;

        /// <summary>
        /// Not persisted, so after a restart the state always comes from the constructor default.
        /// </summary>
        [XmlIgnore]
        public MainWindowState ActState
        {
            get { return _ActState; }
            set { _ActState = value; }
        }
        
        [XmlIgnore]
        public MainWindowState PrevState
        {
            get { return _PrevState; }
            set { _PrevState = value; }
        }

        public string CultureInfo { get; set; }

        public MainWindow()
        {
            _ActState = MainWindowState.Connect;
            CultureInfo = "en-US";
        }
    }


    /// <summary>
    /// Only file persistence is supported; the device load and save operations throw
    /// NotSupportedException.
    /// </summary>
    public class MainWindowRepository : RepositoryBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private MainWindow _MainWindow;
        private PagesFactory _pages;
        private IList<RepositoryBase> _repos = new List<RepositoryBase>();
        private readonly LnMain lnMain;

        public MainWindow MainWindow
        {
            get
            {
                return _MainWindow;
            }
        }

        public PagesFactory Pages
        {
            get { return _pages; }
        }
 
        /// <summary>
        /// ConnectRepository and AudioRepository are also held in _repos so that Dispose reaches
        /// them.
        /// </summary>
        public Repository.ConnectRepository ConnectRepository { get; private set; }

        public Repository.AudioSettingsRepository AudioRepository { get; private set; }

        public MainWindowRepository(string fileName, LnMain lnMain)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            this.lnMain = lnMain;
            _MainWindow = new MainWindow();
            // _fileName must be set before LoadFromFile runs, because loading reads _fileName
            // rather than its argument.
            _fileName = fileName;
            LoadFromFile(_fileName);

            ConnectRepository = new Repository.ConnectRepository(Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connect.config"));
            AudioRepository = new Repository.AudioSettingsRepository(Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "audio.config"));

            _repos.Add(ConnectRepository);
            _repos.Add(AudioRepository);
        }

        /// <summary>
        /// Pages stays null until this is called; passing null is rejected.
        /// </summary>
        public void SetPageFactory(PagesFactory pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException(nameof(pages));
            }
            _pages = pages;
        }

        private string _fileName;

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The fileName argument is ignored here; the file named in the constructor is always the
        /// target.
        /// </summary>
        public override bool SaveToFile(string fileName)
        {
            return Serializer.Serialize<MainWindow>(_fileName, _MainWindow);
        }

        public override bool LoadFromFile(string fileName)
        {
            return Serializer.Deserialize<MainWindow>(_fileName, ref _MainWindow);
        }

        public override void Dispose()
        {
            logger.Info("Disposing of the MainWindowRepository");
            foreach (var repo in _repos)
            {
                repo.Dispose();
            }

            // The child repositories are disposed first, and then the main-window settings are
            // written back to the file they were loaded from.
            SaveToFile(_fileName);
        }
    }
}
