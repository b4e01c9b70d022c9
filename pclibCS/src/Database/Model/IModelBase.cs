/*
 * Contract for a model over one table row: swap the row, accept or cancel it, report data errors,
 * and raise column updates before accepting.
 */
using System;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Model
{
    public interface IModelBase
    {
        GenTableBase GetRow();

        bool AcceptRow();

        void SwitchRow(GenTableBase row);

        void OnDataError(String name, String description);

        event Action<IModelBase, string, object> UpdateColumnBeforeAccept;

        void CancelRow();

        bool Accepted
        {
            get;
        }
    }
}
