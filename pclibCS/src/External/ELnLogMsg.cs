using System;
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// One device log record as pclib returns it in an array. C layout, natural alignment:
    /// { uint32 time; int32 level; uint32 group_id; char* msg; }, time in seconds since 1970 UTC.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnLogMsg
    {
        public UInt32 time;
        public ELnLogLevel level;
        public UInt32 group_id;
        [MarshalAs(UnmanagedType.LPStr)]
        public string msg;
    }

    /// <summary>
    /// Managed copy of an ELnLogMsg.
    /// </summary>
    public class LnLogMsg
    {
        public DateTime Time { get; private set; }
        public ELnLogLevel Level { get; private set; }
        public byte GroupId { get; private set; }
        public string Message { get; private set; }

        public LnLogMsg(ELnLogMsg msg)
        {
            Time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(msg.time).ToLocalTime();
            Level = msg.level;
            GroupId = (byte)msg.group_id;
            Message = msg.msg;
        }
    }
}
