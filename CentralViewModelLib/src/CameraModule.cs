/*
 * Represents one camera as a list of configuration items plus its connection state. Each item's
 * PropertyChanged is re-raised as ValueChanged with that item's code and current value, which lets
 * views observe edits without subscribing to every item. Both disconnect events of LnMain set
 * IsConnected to false. The target id and tunnel used for device transfers are read live from the
 * real-time repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLib;
using CentralModelLib.Repository;
using pclibCS.Protocol;

namespace CentralViewModelLib
{
    public class CameraModule : ViewModelBase
    {
        private LnMain lnMain;
        /// <summary>
        /// Size of ParameterIsExist: up to 8 items from the first code block and up to 5 from the
        /// second.
        /// </summary>
        private const int PARAMETER_COUNT = 13;

        public event Action<string, object> ValueChanged;

        private RealTimeDataRepository _repo;

        private bool isConnected;
        private int idx;

        #region TargetInfo

        public Tunnel TargetTunnel
        {
            get 
            {
                return _repo.TargetTunnel;
            }
        }

        public uint? TargetId
        {
            get
            {
                return _repo.TargetId;
            }
        }

        #endregion

        public CameraModule(List<ConfigurationItemViewModel> config, LnMain lnMain, RealTimeDataRepository repo)
        {
            this.lnMain = lnMain;
            Config = config;
            // Creates an array of all-false flags. The loop below then sets the first Config.Count
            // entries to true.
            ParameterIsExist = Enumerable.Range(0, PARAMETER_COUNT).Select(c => false).ToArray();

            for (int i = 0; i < Config.Count; i++)
            {
                if (Config.Count > i)
                {
                    ParameterIsExist[i] = true;
                }
            }

            _repo = repo;
            lnMain.DisconnectedByHost += lnMain_DisconnectedByHost;
            // Host and user disconnects share one handler, since either way the camera is no
            // longer reachable.
            lnMain.DisconnectedByUser += lnMain_DisconnectedByHost;

            foreach (var item in config)
            {
                item.PropertyChanged += item_PropertyChanged;
            }
        }

        /// <summary>
        /// Fires for any property change on an item, not just Value. The sender is assumed to be a
        /// ConfigurationItemViewModel.
        /// </summary>
        void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged((sender as ConfigurationItemViewModel).Code, (sender as ConfigurationItemViewModel).Value);
            }
        }

        private void lnMain_DisconnectedByHost()
        {
            IsConnected = false;
        }

        public bool[] ParameterIsExist { get; private set; }

        public LnMain LnMain
        {
            get { return lnMain; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                if(isConnected != value)
                {
                    isConnected = value;
                    OnPropertyChanged("IsConnected");
                }
            }
        }
        /// <summary>
        /// 1-based camera number, assigned as loop index + 1 when modules are built.
        /// </summary>
        public int Idx
        {
            get { return idx; }
            set
            {
                if(idx != value)
                {
                    idx = value;
                    OnPropertyChanged("Idx");
                }
            }
        }
        public List<ConfigurationItemViewModel> Config { get; private set; }

    }
}
