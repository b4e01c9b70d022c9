/*
 * Pairs a column name with the id of the table it points to.
 */
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    class Reference
    {
        public string ColumnName;
        public GenTABLE_TYPE TableId;
    }
}
