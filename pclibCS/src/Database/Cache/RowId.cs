/*
 * Identifies a row by table and numeric id; also declares the handler delegate for table changes.
 */
using System;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    struct RowId
    {
        public GenTABLE_TYPE TableId;
        public UInt32 Id;
    }

    internal delegate void TablesChangedEventHandler(TablesChangedEventArgs e);
}
