using System.Collections.Generic;

namespace CentralModelLib.Model
{
    /// <summary>
    /// One line of the unit's bus statistics (/proc/lnbus): its comma-separated values in
    /// column order. The first line names the columns.
    /// </summary>
    public class LnBusLogRow
    {
        public LnBusLogRow(IList<string> values)
        {
            Values = values;
        }

        public IList<string> Values { get; private set; }
    }
}
