/*
 * Fetches one row of a configuration table by table id and row id. Start asks the native library
 * for the row, and Update turns the finished reply into that table's row type.
 */
using System;
using System.Runtime.InteropServices;
using pclibCS.External;
using pclibCS.Generated;

namespace pclibCS.Protocol
{
    /// <summary>
    /// Reads one row of a configuration table; the finished data is that GenDb row, copied to
    /// Data.
    /// </summary>
    public class GetItem : Transaction
    {
        public GeneratedTables.GenTABLE_TYPE TableId { get; private set; }
        public uint RowId { get; private set; }

        public GetItem(GeneratedTables.GenTABLE_TYPE tableId, uint rowId)
        {
            TableId = tableId;
            RowId = rowId;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.DbGetItem(TableId, RowId, out error), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                // The table id picks the managed row type the native bytes are copied into. A zero
                // pointer or an unfinished status leaves Data as it was.
                Data = Marshal.PtrToStructure(data, GeneratedTables.GetInstance().TableTypes[TableId]);
            }
        }
    }
}
