using System;
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// One entry of a remote folder listing. C layout: { char name[256]; uint32 attr; uint32 size; }.
    /// attr holds one bit per ELnFileAttr member, the member's value (bit 9 = directory).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnFileData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Externals.LN_DP_MAX_PATH_LEN + 1)]
        public string name;
        public UInt32 attr;
        public UInt32 size;

        public bool Directory
        {
            get { return (attr & (uint)ELnFileAttr.LN_FILE_ATTR_DIR) != 0; }
        }
    }
}
