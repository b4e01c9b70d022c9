/*
 * Moves the RTSP and SIP logging flags and the log files between the device and local temp files
 * by queuing RecvFile or SendFile transactions on a Sequence and starting it. Each flag is stored
 * on the device as a file whose first byte is '1' when enabled. LoadFromDevice copies both flags
 * into the shared ProtocolLogsModel and raises OnRepoChanged, and SaveVoIPLogsToDevice writes the
 * model back. LoadSipLogs and LoadRtspLogs download a whole log to a temp file and pass its path
 * to a callback. File-based load and save return false.
 */
using System;
using System.IO;

using SharedStrings;


using AppLib;

using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;


namespace ServiceToolIP.Model
{
  public class ProtocolLogsRepository : RepositoryBase
  {
    ProtocolLogsModel _model;
    public ProtocolLogsModel Model { get { return _model; } }

    public ProtocolLogsRepository()
    {
      _model = new ProtocolLogsModel();
    }
    
    public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
    {
      // Create temp file.
      FileInfo tmpSip = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };
      FileInfo tmpRtsp = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };


      Sequence seq =
        new Sequence(false,
          delegate(TransactionCollBase x)
          {
            bool success = false;

            try
            {
              // Transactions[0] is the RTSP transfer and Transactions[1] the SIP one, matching the
              // order they are added below.
              Sequence s = (x as Sequence);
              // Flags are parsed only if both transfers succeeded; otherwise both fall back to
              // false, so a partial read never leaves one flag updated.
              if (!s.Transactions[0].Error && !s.Transactions[1].Error)
              {
                try
                {
                  byte[] rtsp = File.ReadAllBytes(tmpRtsp.FullName);
                  byte[] sip = File.ReadAllBytes(tmpSip.FullName);

                  // Only the first byte counts: a file starting with '1' means enabled and
                  // anything else means disabled. An empty file throws here, and the catch resets
                  // both flags.
                  _model.RTSPLogEnabled = rtsp[0] == (byte)'1' ? true : false;
                  _model.SIPLogEnabled = sip[0] == (byte)'1' ? true : false;
                  success = true;

                }
                catch (Exception)
                {
                  this._model.SetDefault();
                }
              }
              else
              {
                this._model.SetDefault();
              }

              // Each temp file is deleted only when its own transfer reported no error.
              if (!s.Transactions[0].Error)
              {
                File.Delete(tmpRtsp.FullName);
              }

              if (!s.Transactions[1].Error)
              {
                File.Delete(tmpSip.FullName);
              }
            }
            catch { this._model.SetDefault(); }

            // Raised in every case, with Success true only when both flags were parsed; the view
            // model listens to it to refresh VoIPLoggingIsEnabled.
            OnRepoChanged(new RepositoryResultEventArgs() { Success = success });
          });

      seq.Add(new RecvFile("/call_log/rtsp_log_enable", tmpRtsp.FullName));
      seq.Add(new RecvFile("/call_log/sip_log_enable", tmpSip.FullName));

      seq.Start();


    }

    /// <summary>
    /// Returns false only when writing the local temp files fails. True means the send was started,
    /// not that the device accepted it, and the delegate only removes the temp files.
    /// </summary>
    public Boolean SaveVoIPLogsToDevice()
    {
      // Create temp file.
      FileInfo tmpSip = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };
      FileInfo tmpRtsp = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };

      Sequence seq =
        new Sequence(false,
          delegate(TransactionCollBase x)
          {
            // Delete temp files
            try
            {
              File.Delete(tmpRtsp.FullName);
              File.Delete(tmpSip.FullName);
            }
            catch { }
          });

      // The transactions are queued before the files are filled, but Start runs after the writes,
      // so each file already holds its byte when sending begins.
      seq.Add(new SendFile("/call_log/rtsp_log_enable", tmpRtsp.FullName));
      seq.Add(new SendFile("/call_log/sip_log_enable", tmpSip.FullName));

      // Create file
      try
      {
        // Each file holds a single ASCII byte, '1' or '0', the same format that LoadFromDevice
        // parses.
        File.WriteAllBytes(tmpRtsp.FullName, new byte[] { (byte)(this._model.RTSPLogEnabled ? '1' : '0') });
        File.WriteAllBytes(tmpSip.FullName, new byte[] { (byte)(this._model.SIPLogEnabled ? '1' : '0') });
      }
      catch
      {
        return false;
      }
      // Run transactions
      seq.Start();
      return true;
    }


    /// <summary>
    /// Downloads the device's SIP log into a new temp file, then calls done with the sequence's
    /// success flag and that file's path. The file is not deleted here, so the callback can open
    /// it.
    /// </summary>
    public void LoadSipLogs(Action<Boolean /*success*/, string /*path to file*/> done)
    {
      // Create temp file.
      FileInfo tmp = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };


      // read sip logs
      Sequence seq =
        new Sequence(true,
          delegate(TransactionCollBase x)
          {
            if (done != null) done(x.Success, tmp.FullName);
          });

      seq.RunBusyIndicator = true;
      seq.Add(new RecvFile("/call_log/sip.log", tmp.FullName));

      seq.Start();


    }

    /// <summary>
    /// Works like LoadSipLogs, but for the RTSP log file.
    /// </summary>
    public void LoadRtspLogs(Action<Boolean /*success*/, string /*path to file*/> done)
    {
      // Create temp file.
      FileInfo tmp = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };


      // read rtsp logs
      Sequence seq =
        new Sequence(true,
          delegate(TransactionCollBase x)
          {
            if (done != null) done(x.Success, tmp.FullName);
          });

      seq.RunBusyIndicator = true;
      seq.Add(new RecvFile("/call_log/rtsp.log", tmp.FullName));

      seq.Start();


    }




    /// <summary>
    /// Does nothing and never calls doneAction; flag writes go through SaveVoIPLogsToDevice.
    /// </summary>
    public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
    {
    }

    public override bool SaveToFile(string fileName)
    {
      return false;
    }

    public override bool LoadFromFile(string fileName)
    {
      return false;
    }


  }
}
