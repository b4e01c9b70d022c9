/*
 * Builds up to eight CameraModule objects from configuration options selected by numeric code
 * ranges and keeps their connection flags in step with real-time data. A configuration repository
 * change clears and rebuilds every module. A real-time repository change re-reads all CameraNState
 * flags, and a single CameraNState property change updates only module N. State values are read by
 * reflection from RealTimeData property names built from "Camera", the index and "State".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AppLib;
using CentralModelLib.Repository;
using CentralModelLib.Model.RealTime;

namespace CentralViewModelLib
{
    public class CameraViewModel : ViewModelBase
    {
        #region Fields

        private ConfigurationRepository configRepo;

        private Window _window;
        private LnMain lnMain;
        private RealTimeDataRepository _repo;
        private RealTimeData _realTimeData;

        private const string CAMERA = "Camera";
        private const string STATE = "State";

        private DeviceInfoRepository _devInfoRepo;

        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        private ObservableCollection<CameraModule> cameraModules;

        #endregion

        #region Constructors

        public CameraViewModel(LnMain lnMain, ConfigurationRepository configRepo, RealTimeDataRepository repo,
            DeviceInfoRepository devInfoRepo, Window window)
        {
            this.lnMain = lnMain;
            _repo = repo;
            _realTimeData = repo.Data;
            this.configRepo = configRepo;
            this.configRepo.RepoChanged += configRepo_RepoChanged;
            _window = window;

            _devInfoRepo = devInfoRepo;
            var g = new GlobalConfigRepository(lnMain, configRepo, window);
            ContextMenuItems = g.ContextMenuItems;

            cameraModules = new ObservableCollection<CameraModule>();

            _repo.RepoChanged += repo_RepoChanged;
            _realTimeData.PropertyChanged += _realTimeData_PropertyChanged;

            // Fills the collection initially; later rebuilds come from configRepo_RepoChanged.
            if (CameraModules.Count == 0)
            {
                GetModules();
            }
        }

        #endregion

        #region EventHandlers

        private void configRepo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            GetModules();
        }

        private void repo_RepoChanged(object sender, RepositoryResultEventArgs e)
        {
            if (CameraModules.Count > 0)
            {
                BuildModel();
            }
        }
        private void _realTimeData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only properties named like "Camera3State" are handled. The digits between the prefix
            // and "State" give the zero-based module position.
            if (e.PropertyName.StartsWith(CAMERA) && CameraModules.Count > 0)
            {
                int offset = CAMERA.Length;

                int id = -1;

                if (e.PropertyName.EndsWith(STATE))
                {
                    int i = e.PropertyName.IndexOf(STATE);
                    // Example: "Camera3State" gives offset 6 and i 7, so Substring(6, 1) is "3".
                    // It updates CameraModules[3], whose Idx is 4.
                    id = int.Parse(e.PropertyName.Substring(offset, i - offset));

                    if (id < CameraModules.Count)
                    {
                        var prop = _realTimeData.GetType().GetProperty(e.PropertyName);
                        CameraModules[id].IsConnected = (bool)prop.GetValue(_realTimeData, null);
                    }
                }
            }
        }

        #endregion

        #region Methods

        private void BuildModel()
        {
            // Capped at eight because state properties exist per camera index 0–7, matching the
            // module limit in InitModules.
            for (int i = 0; i < 8 && i < CameraModules.Count; i++)
            {
                var mi = _realTimeData.GetType().GetProperty(CAMERA + i + STATE);
                CameraModules[i].IsConnected = (bool)mi.GetValue(_realTimeData, null); ;
            }
        }

        private void GetModules()
        {
            CameraModules.Clear();
            InitModules();
        }


        private void InitModules()
        {
            int count = 0;
            int start;
            for (int i = 0; i < 8; i++)
            {
                // count equals 5*i at this point, so start is 1300 + 10*i. For i = 1 this takes
                // codes 1310–1317 here and 1410–1414 below. Each option code is parsed as an
                // integer after dropping its first character.
                start = 1300 + i * 5 + count;
                var list1= configRepo.Configuration.Options.Where(
                    c => int.Parse(c.Code.Substring(1)) >= start && (int.Parse(c.Code.Substring(1)) <= start + 7)).
                    Select(c => new ConfigurationItemViewModel(c, _devInfoRepo.DeviceInfo.UnitType)).ToList();

                start = 1400 + i * 5 + count;
                var list2 = configRepo.Configuration.Options.Where(
                    c => (int.Parse(c.Code.Substring(1)) >= start) && (int.Parse(c.Code.Substring(1)) <= start + 4)).
                    Select(c => new ConfigurationItemViewModel(c, _devInfoRepo.DeviceInfo.UnitType)).ToList();

                // Stops at the first camera with no options in its first range, so modules stay
                // contiguous and list position equals Idx - 1.
                if (list1.Count == 0)
                {
                    break;
                }

                // The first-range items come first, followed by the second range, each in the
                // order of the configuration options. CameraDetailViewModel and
                // CameraImageViewModel depend on these positions.
                list1.AddRange(list2);
                CameraModules.Add(new CameraModule(list1, lnMain, _repo) { Idx = i + 1 });
                count += 5;
            }
            
            if (CameraModules.Count > 0)
            {
                BuildModel();
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<CameraModule> CameraModules
        {
            get { return cameraModules; }
            set
            {
                if(cameraModules != value)
                {
                    cameraModules = value;
                    OnPropertyChanged("CameraModules");
                }
            }
        }

        #endregion
    }
}
