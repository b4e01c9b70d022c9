using AppLib;
using CentralModelLib.Model.RealTime;
using CentralModelLib.Repository;

namespace CentralViewModelLib.RealTime
{
    /// <summary>
    /// Live data panel of the ServiceToolIP: the unit's state as the real-time repository last
    /// read it from /proc/monitor, with the unit's serial number and external line module. Data
    /// raises its own changes; the module is announced again after each load.
    /// </summary>
    public class RealTimeDataViewModel : ViewModelBase
    {
        private readonly RealTimeDataRepository _repo;
        private readonly DeviceInfoRepository _devInfoRepo;

        public RealTimeDataViewModel(RealTimeDataRepository repo, DeviceInfoRepository devInfoRepo)
        {
            _repo = repo;
            _devInfoRepo = devInfoRepo;
            _repo.RepoChanged += (s, e) =>
            {
                OnPropertyChanged("ModuleType");
                OnPropertyChanged("SerialNumber");
            };
        }

        public RealTimeData Data { get { return _repo.Data; } }

        public ModuleType ModuleType { get { return _repo.ModuleType; } }

        public string SerialNumber { get { return _devInfoRepo.DeviceInfo.SerialNumber; } }
    }
}
