using System;
using System.Runtime.InteropServices;
using pclibCS.Generated;

namespace pclibCS.External
{
    /// <summary>
    /// Result of one save action, in the order the actions were sent. C layout: { int32 action_type;
    /// int32 table_id; uint32 new_row_id; int32 result; char error_str[256]; }. result is an ELnRet;
    /// new_row_id is the id the server gave a created row.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ELnSaveResult
    {
        public ELnCRUDType ActionType;
        public GeneratedTables.GenTABLE_TYPE TableId;
        public UInt32 NewRowId;
        public ELnRet Result;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Externals.LN_DP_MAX_PATH_LEN + 1)]
        public string ErrorString;
    }
}
