/*
 * Observable list of row models that callers can handle without knowing T. Items are added and
 * removed as IModelBase and found by their row's id, and CreateInstance builds the collection for
 * an item type chosen at run time.
 */
using System.Collections.Generic;
using static pclibCS.Generated.GeneratedTables;
using System;
using pclibCS;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace pclibCS.Database.Model
{
    public class ModelCollectionBase<T> : ObservableCollection<T>, IModelCollectionBase where T : IModelBase
    {
        public Type GetItemType()
        {
            return typeof(T);
        }

        public void AddItem(IModelBase item)
        {
            // Throws InvalidCastException if item is not a T.
            base.Add((T)item);
        }

        public void RemoveItem(IModelBase item)
        {
            base.Remove((T)item);
        }

        public IModelBase GetRow(GenTableBase row)
        {
            return this.Items.Where(x => x.GetRow().id == row.id).FirstOrDefault();
        }

        public void RemoveRow(GenTableBase row)
        {
            // The matches are copied with ToList before any removal, because removing while
            // enumerating Items would fail; every item with the id is removed.
            var items = this.Items.Where(x => x.GetRow().id == row.id).ToList();
            for (int i = items.Count - 1; i > -1; i--)
            {
                RemoveItem(items[i]);
            }
        }

        public static IModelCollectionBase CreateInstance(Type type)
        {
            Type genericType = typeof(ModelCollectionBase<>).MakeGenericType(new Type[] {type});
            return (IModelCollectionBase)Activator.CreateInstance(genericType);
        }

        public IModelBase GetRow(uint id)
        {
            return this.Items.Where(x => x.GetRow().id == id).FirstOrDefault();
        }

        public void RemoveRow(uint id)
        {
            // Unlike RemoveRow(GenTableBase), this removes only the first item with the id.
            base.Remove(this.Items.Where(x => x.GetRow().id == id).FirstOrDefault());
        }
    }
}
