/*
 * Holds the TCP connection settings as a tree of items, plus an address history and the name of
 * the selected item. The nesting lives in each item's Items list, and SetParents rebuilds the
 * Parent links from it. RemoveInvalid depends on those links to prune the items whose Validate
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppLib.Connect
{
    #region ConnectTcp
    
    [Serializable]
    public class ConnectTcp
    {
        public List<AddressHistoryItem> AddressHistory { get; set; }
        public List<TcpHiearchicalItem> Items { get; set; }
        public string SelectedItemName { get; set; }
        public int DeviceNameCounter;
        public int GroupNameCounter;
        
        public bool AdvancedSettings;

        public ConnectTcp()
        {
            AddressHistory = new List<AddressHistoryItem>();
            Items = new List<TcpHiearchicalItem>();
            SelectedItemName = null;
            AdvancedSettings = false;
        }
        
        /// <summary>
        /// Tries name + " " + idx and recurses with idx + 1 while that exact name exists in coll;
        /// for example, with "Group 1" and "Group 2" present, name "Group" and idx 1 yield "Group
        /// 3".
        /// </summary>
        public string GetUniqueName(IEnumerable<TcpHiearchicalItem> coll, string name, int idx)
        {
            var newName = name + " " + idx;
            if (coll.Any(x => x.Name == newName))
            {
                idx++;
                newName = GetUniqueName(coll, name, idx);
            }
            return newName;
        }

        /// <summary>
        /// Walks the tree depth first and sets each item's Parent to its container; top-level items
        /// get the passed parent, which is null when called from LoadFromFile.
        /// </summary>
        internal static void SetParents(List<TcpHiearchicalItem> items, TcpHiearchicalItem parent)
        {
            foreach (var item in items)
            {
                item.Parent = parent;
                SetParents(item.Items, item);
            }
        }

        internal void RemoveInvalid()
        {
            // Invalid items are gathered first and removed afterwards, because removing from a
            // list while a foreach runs over it throws. Children of an invalid item are still
            // checked and may be listed too.
            var itemsToRemove = new List<TcpHiearchicalItem>();
            ValidateItems(Items, itemsToRemove);
            if (itemsToRemove.Count > 0)
            {
                foreach (var item in itemsToRemove)
                {
                    if (item.Parent == null)
                    {
                        Items.Remove(item);
                    }
                    else
                    {
                        item.Parent.Items.Remove(item);
                    }
                }
            }
        }

        private void ValidateItems(List<TcpHiearchicalItem> items, List<TcpHiearchicalItem> itemsToRemove)
        {
            foreach (var item in items)
            {
                if (!item.Validate())
                {
                    itemsToRemove.Add(item);
                }
                if (item.Items.Count > 0)
                {
                    ValidateItems(item.Items, itemsToRemove);
                }
            }
        }
        
    }
    #endregion
}
