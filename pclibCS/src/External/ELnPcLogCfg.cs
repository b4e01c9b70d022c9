using System;
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// Log settings of a native library, passed by pointer. C layout, natural alignment:
    /// { char* p_logs_dir; uint32 max_log_files_count; uint32 max_log_files_size; }.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnPcLogCfg
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string p_logs_dir;
        public UInt32 max_log_files_count;
        public UInt32 max_log_files_size;
    }
}
