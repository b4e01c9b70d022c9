/*
 * Records one change to a table: the row, the kind of action, the column and the table id.
 */
using pclibCS.External;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    class ChangedRow
    {
        public GenTableBase Row;
        public ELnCRUDType ActionType;
        public string Column;
        public GenTABLE_TYPE TableId;
    }
}
