/*
 * Records one pending create, update or delete on a cached row, holding the row, its earlier copy,
 * the table and, for updates, the changed column; ContainsError starts false.
 */
using pclibCS.External;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    public class CRUDAction
    {
        public GenTableBase Row;
        public GenTABLE_TYPE TableId;
        public string Column;
        public ELnCRUDType ActionType;
        public GenTableBase OriginalRow;
        public bool ContainsError;

        public CRUDAction(ELnCRUDType actionType, GenTableBase row, GenTableBase originalRow, GenTABLE_TYPE tableId, string column)
        {
            Row = row;
            OriginalRow = originalRow;
            TableId = tableId;
            Column = column;
            ActionType = actionType;
        }
    }
}
