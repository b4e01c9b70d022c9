using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using AppLib;
using AppLib.Cfg;
using CentralModelLib.Repository;
using Microsoft.Win32;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using SharedStrings;

namespace CentralViewModelLib
{
    /// <summary>
    /// Firmware upgrade page: the user picks an upgrade package, which is sent to the unit and
    /// installed there by the UpgradeFw transaction. The outcome is shown on the page (Result,
    /// ResultSugg); on success the unit restarts and SuccessfullyUpgraded tells the host.
    /// </summary>
    public class UpgradeFwViewModel : ViewModelBase
    {
        /// <summary>
        /// Where the package is put on the unit before the upgrade starts.
        /// </summary>
        public const string REMOTE_PACKAGE = "/tmp/upgrade.pkg";

        private readonly DeviceInfoRepository _devInfoRepo;
        private readonly Func<bool> _canUpgrade;
        private readonly string _successSugg;
        private bool _isUpgrading;
        private string _fileName;
        private string _result;
        private string _resultSugg;

        public event Action SuccessfullyUpgraded;

        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }
        public RelayCommand UpgradeCmd { get; private set; }

        /// <summary>
        /// Form of the ServiceToolIP, whose menu shows the page only while connected; the
        /// settings schemas of db stay valid across an upgrade.
        /// </summary>
        public UpgradeFwViewModel(CfgDb db, DeviceInfoRepository devInfoRepo)
            : this(devInfoRepo, () => true, Resources.FWSuccessLiftIPSucc)
        {
            AddMenu(() => ChoosePackage(null));
        }

        /// <summary>
        /// Form of the ServisMan: the menu asks for the package over the given window and offers
        /// the upgrade while lnMain is connected.
        /// </summary>
        public UpgradeFwViewModel(Window window, LnMain lnMain, DeviceInfoRepository devInfoRepo)
            : this(devInfoRepo, () => lnMain.IsConnected, Resources.FWSuccessSucc)
        {
            AddMenu(() => ChoosePackage(window));
        }

        private UpgradeFwViewModel(DeviceInfoRepository devInfoRepo, Func<bool> canUpgrade, string successSugg)
        {
            _devInfoRepo = devInfoRepo;
            _canUpgrade = canUpgrade;
            _successSugg = successSugg;
            UpgradeCmd = new RelayCommand(p => Upgrade(FileName), p => CanUpgrade(), "UpgradeFw");
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; OnPropertyChanged("FileName"); }
        }

        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            private set { _isUpgrading = value; OnPropertyChanged("IsUpgrading"); }
        }

        /// <summary>
        /// Outcome of the last upgrade, and what to do next.
        /// </summary>
        public string Result
        {
            get { return _result; }
            private set { _result = value; OnPropertyChanged("Result"); }
        }

        public string ResultSugg
        {
            get { return _resultSugg; }
            private set { _resultSugg = value; OnPropertyChanged("ResultSugg"); }
        }

        private bool CanUpgrade()
        {
            return !IsUpgrading && !string.IsNullOrEmpty(FileName) && _canUpgrade();
        }

        private void AddMenu(Action choose)
        {
            ContextMenuItems = new ObservableCollection<ContextMenuItem>
            {
                new ContextMenuItem
                {
                    Content = Resources.MainMenu2UpgradeFw,
                    StringIcon = "\uE118",
                    Command = new RelayCommand(p => choose(), p => !IsUpgrading && _canUpgrade(), "ChooseFw")
                }
            };
        }

        private void ChoosePackage(Window owner)
        {
            var dlg = new OpenFileDialog();
            if (dlg.ShowDialog(owner) == true)
            {
                FileName = dlg.FileName;
                Upgrade(FileName);
            }
        }

        /// <summary>
        /// Sends the package to the unit and starts the upgrade there.
        /// </summary>
        public void Upgrade(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                Show(Resources.FWNotFound, Resources.FWNotFoundSugg);
                return;
            }
            IsUpgrading = true;
            Show(null, null);
            var seq = new Sequence(true, Upgraded)
            {
                TargetId = _devInfoRepo.TargetId,
                Tunnel = _devInfoRepo.TargetTunnel,
                BusyString = Resources.Upgrading
            };
            seq.Add(new SendFile(REMOTE_PACKAGE, fileName));
            seq.Add(new UpgradeFw(0));
            seq.Start();
        }

        private void Upgraded(TransactionCollBase coll)
        {
            Transaction failed = coll.Transactions.Find(t => t.Error);
            if (coll.Success)
                Show(Resources.FWSuccess, _successSugg);
            else if (failed != null && failed.ErrorCode == (int)ELnDpErrorCodes.LN_DP_ERR_CODE_UPGRADE_PKG_NOT_VALID)
                Show(Resources.FWCorrupted, Resources.FWCorruptedSugg);
            else
                Show(Resources.FwError, Resources.FwErrorSucc);
            IsUpgrading = false;
            if (coll.Success && SuccessfullyUpgraded != null)
                SuccessfullyUpgraded();
        }

        private void Show(string result, string sugg)
        {
            Result = result;
            ResultSugg = sugg;
        }
    }
}
