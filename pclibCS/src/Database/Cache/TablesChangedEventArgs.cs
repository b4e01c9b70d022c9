/*
 * Carries a batch of changed rows to handlers; Changes returns the very list given to the
 * constructor, not a copy.
 */
using System.Collections.Generic;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    class TablesChangedEventArgs
    {
        List<ChangedRow> _ChangedRows;
        public List<ChangedRow> Changes
        { 
            get
            {
                return _ChangedRows;
            }
        }

        public TablesChangedEventArgs(List<ChangedRow> changedRows)
        {
            _ChangedRows = changedRows;
        }
    }
}
