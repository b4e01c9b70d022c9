using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// Who starts pclib, passed by pointer to ln_pclib_init. C layout: { char* p_app_name; }.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnPclibStartInfo
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string p_app_name;
    }
}
