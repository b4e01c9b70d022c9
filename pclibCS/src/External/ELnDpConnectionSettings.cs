using System;
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// Link settings handed to ln_pclib_start_communication by pointer. C layout, natural
    /// alignment: { int32 type; char* address; uint32 port; int32 baud_rate, data_bits, parity,
    /// stop_bits, flow_control; }. address is the host for TCP and the port name for COM.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnDpConnectionSettings
    {
        public ELnDpConnectionType type;
        [MarshalAs(UnmanagedType.LPStr)]
        public string address;
        public UInt32 port;
        public ELibwrapComBaudRate baud_rate;
        public ELibwrapComDatabits data_bits;
        public ELibwrapParity parity;
        public ELibwrapStopbits stop_bits;
        public ELibwrapComFlowControl flow_control;
    }
}
