/*
 * Contract for an enumerable set of models that reports its item type and lets items be added, or
 * found and removed by row or numeric id.
 */
using System;
using System.Collections.Generic;
using static pclibCS.Generated.GeneratedTables;
using System.Collections;

namespace pclibCS.Database.Model
{
    public interface IModelCollectionBase : IEnumerable
    {
        Type GetItemType();
        void AddItem(IModelBase item);
        IModelBase GetRow(GenTableBase row);
        IModelBase GetRow(UInt32 id);
        void RemoveRow(GenTableBase item);
        void RemoveRow(UInt32 id);
        void RemoveItem(IModelBase item);
    }
}
