/*
 * Exposes commands that download the RTSP or SIP log through ProtocolLogsRepository and forward
 * the result to the FileLoaded delegate, plus one bool that switches both logging flags together.
 */
using System;
using System.Windows.Input;

using SharedStrings;

using AppLib;
using AppLib.ModalDialogs;
using ServiceToolIP.Model;

namespace ServiceToolIP.ViewModel
{
  public class ProtocolLogsViewModel : ViewModelBase
  {

    #region Commands

    public RelayCommand ShowRTSPLogCmd { get; set; }
    public RelayCommand ShowSIPLogCmd { get; set; }

    #endregion

    public ProtocolLogsViewModel(ProtocolLogsRepository repo)
    {
      // These command bodies use _repo, which is assigned below; that is fine because they run
      // only when executed, after the constructor has finished.
      ShowRTSPLogCmd = new RelayCommand(
        delegate(object x)
        {
          _repo.LoadRtspLogs((a, b) => { if (FileLoaded != null) FileLoaded(a, b); });
        }, delegate(object x)
        {
          return true;
        }
        , "ShowRTSPLog");

      ShowSIPLogCmd = new RelayCommand(
        delegate(object x)
        {
          _repo.LoadSipLogs((a, b) => { if (FileLoaded != null) FileLoaded(a, b); });
        }, delegate(object x)
        {
          return true;
        }
        , "ShowSIPLog");

      _repo = repo;

      _repo.RepoChanged += _repo_RepoChanged;
    }

    ProtocolLogsRepository _repo;

    public Action<bool, string> FileLoaded;


    public bool VoIPLoggingIsEnabled
    {
      // Reads true only when both flags are on. Setting it writes both flags and sends them to the
      // device at once, ignoring the save result.
      get { return _repo.Model.RTSPLogEnabled && _repo.Model.SIPLogEnabled; }
      set { _repo.Model.RTSPLogEnabled = value; _repo.Model.SIPLogEnabled = value; _repo.SaveVoIPLogsToDevice(); }
    }
    

    void _repo_RepoChanged(object sender, RepositoryResultEventArgs e)
    {
      // Runs after LoadFromDevice, so bindings reread the flags and commands re-check whether they
      // can execute.
      OnPropertyChanged("VoIPLoggingIsEnabled");
      System.Windows.Input.CommandManager.InvalidateRequerySuggested();
    }

  }
}
