using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// One entry of the native USB device array. C layout: { char friendly_name[256];
    /// char port_name[256]; }, 512 bytes, elements packed back to back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class EUsbDevice
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Externals.LN_DP_MAX_PATH_LEN + 1)]
        public string friendly_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Externals.LN_DP_MAX_PATH_LEN + 1)]
        public string port_name;
    }
}
