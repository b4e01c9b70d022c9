using System;
using System.Runtime.InteropServices;
using pclibCS.Generated;

namespace pclibCS.External
{
    /// <summary>
    /// One action of a cnf save, marshalled as { int32 action_type; int32 table_id; void* row; }
    /// (natural alignment). row points to the GenDb row, whose struct_len gives its size. Row's
    /// backing field follows as a fourth, null pointer (DbSave clears Row while marshalling).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ELnCRUDAction
    {
        public ELnCRUDType ActionType;
        public GeneratedTables.GenTABLE_TYPE TableId;
        public IntPtr RowPtr;

        public GeneratedTables.GenTableBase Row { get; set; }

        public ELnCRUDAction(ELnCRUDType actionType, GeneratedTables.GenTABLE_TYPE tableId, GeneratedTables.GenTableBase row)
        {
            ActionType = actionType;
            TableId = tableId;
            Row = row;
        }
    }
}
