/*
 * Holds two flags for whether RTSP and SIP call logging is on; both start false, and SetDefault
 * resets them to false.
 */
using System;


using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

using AppLib;

namespace ServiceToolIP.Model
{
  public class ProtocolLogsModel
  {
    public Boolean RTSPLogEnabled { get; set; }
    public Boolean SIPLogEnabled { get; set; }

    public ProtocolLogsModel()
    {
      SetDefault();
    }

    public void SetDefault()
    {
      RTSPLogEnabled = false;
      SIPLogEnabled = false;
    }
  }
}
