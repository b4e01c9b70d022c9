using System;
using System.Runtime.InteropServices;
using pclibCS.Generated;

namespace pclibCS.External
{
    /// <summary>
    /// One row change the server announces in a CNF_NOTIFY server transaction. C layout:
    /// { int32 action_type; int32 table_id; uint32 row_id; }.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ELnNotifyResult
    {
        public ELnCRUDType ActionType;
        public GeneratedTables.GenTABLE_TYPE TableId;
        public UInt32 RowId;
    }
}
