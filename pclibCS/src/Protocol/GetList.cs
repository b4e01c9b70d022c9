using System;
using pclibCS.External;
using pclibCS.Generated;

namespace pclibCS.Protocol
{
    /// <summary>
    /// Reads a whole configuration table (limit 0 = all rows); the finished data is an
    /// ELnListData of GenDb rows of that table, copied to Data as GenTableBase[].
    /// </summary>
    public class GetList : Transaction
    {
        public GeneratedTables.GenTABLE_TYPE TableId { get; private set; }

        public GetList(GeneratedTables.GenTABLE_TYPE tableId)
        {
            TableId = tableId;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.DbGetList(TableId, 0, 0, out error), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                var list = ELnListData.Read(data);
                Data = Utils.StructArrayFromIntPtr(list.items, list.count, GeneratedTables.GetInstance().TableTypes[TableId]);
            }
        }
    }
}
