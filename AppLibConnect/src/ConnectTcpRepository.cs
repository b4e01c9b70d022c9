/*
 * Loads and saves one ConnectTcp object at the file given to the constructor, and lets callers add
 * and remove tree items, with an event raised for each change. LoadFromFile must run first,
 * because it is what assigns the settings object. It also adds a default device when the tree is
 * empty, rebuilds Parent links and publishes the object through ConnectTcpProvider.Instance.
 * Dispose writes the settings back only once a load has been attempted. The RepositoryBase
 * overloads that take a file name or a device callback throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using AppLib.Annotations;

namespace AppLib.Connect
{
    public class ConnectTcpRepository : RepositoryBase
    {
        private ConnectTcp _connectTcp;
        private string _fileName = null;
        /// <summary>
        /// Set by LoadFromFile before deserializing, and checked by Dispose to decide whether to
        /// save.
        /// </summary>
        private bool IsValid = false;

        public ConnectTcp ConnectTcp
        {
            get { return _connectTcp; }
        }

        public event Action<TcpHiearchicalItem> NewGroupItemAdded;
        public event Action<TcpHiearchicalItem> NewDeviceItemAdded;
        public event Action<TcpHiearchicalItem> ItemRemoved;
        public event Action Loaded;

        public ConnectTcpRepository([NotNull] string fileName)
        {
            if (fileName == null) 
                throw new ArgumentNullException("fileName");
            _fileName = fileName;
        }

        public TcpHiearchicalItem AddDeviceItem(TcpHiearchicalItem parent)
        {
            var item = new TcpHiearchicalItem(TcpHiearchicalItemType.Device);
            
            // Names are unique across the whole tree, not just among siblings, because the check
            // runs over every item that GetAllItems gathers. The name is made before the new item
            // is attached.
            item.Name = GetNewDeviceName();
            item.Parent = parent;

            if (parent != null)
            {
                parent.Items.Add(item);
            }
            else
            {
                ConnectTcp.Items.Add(item);
            }

            OnNewItemAdded(item);
            
            return item;
        }

        public TcpHiearchicalItem AddGroupItem(TcpHiearchicalItem parent)
        {
            var item = new TcpHiearchicalItem(TcpHiearchicalItemType.Group);
         
            item.Name = GetNewGroupName();
            item.Parent = parent;

            if (parent != null)
            {
                parent.Items.Add(item);
            }
            else
            {
                ConnectTcp.Items.Add(item);
            }

            OnNewItemAdded(item);

            return item;
        }

        /// <summary>
        /// The item's Parent decides which list it is removed from, so it must match where the item
        /// actually sits. ItemRemoved is raised whether or not that list held the item.
        /// </summary>
        public void RemoveItem([NotNull] TcpHiearchicalItem item)
        {
            if (item == null) 
                throw new ArgumentNullException("item");

            if (item.Parent != null)
            {
                item.Parent.Items.Remove(item);
            }
            else
            {
                _connectTcp.Items.Remove(item);
            }
            OnItemRemoved(item);
        }

        public bool SaveToFile()
        {
            return Serializer.Serialize(typeof(ConnectTcp), _fileName, _connectTcp);
        }

        public bool LoadFromFile()
        {
            IsValid = true;
            // Deserialize takes the field by ref, so it can replace the object; everything below
            // reads the field only after this call.
            bool result = Serializer.Deserialize(_fileName, ref _connectTcp);
            // An empty tree gets one default device, so after loading the top level holds at least
            // one item.
            if (ConnectTcp.Items.Count == 0)
            {
                AddDefaultTcpConnect();
            }

            // Parent links are rebuilt here from the nesting, and RemoveItem and RemoveInvalid
            // depend on them.
            ConnectTcp.SetParents(_connectTcp.Items, null);
            ConnectTcpProvider.Instance = ConnectTcp;
            OnLoaded();
            return result;
        }

        public override void Dispose()
        {
            if (IsValid)
            {
                SaveToFile();
            }
        }

        #region AddHistoryItem
        public void AddHistoryItem([NotNull] string address)
        {
            // The comparison is exact and case-sensitive. An address already present stays where
            // it is and nothing is added, so the history keeps first-seen order with no
            // duplicates.
            foreach (var item in _connectTcp.AddressHistory)
            {
                if (item.Address == address)
                {
                    return;
                }
            }
            _connectTcp.AddressHistory.Add(new AddressHistoryItem(address));
        }
        #endregion

        #region Implementation of RepositoryBase

        public override bool SaveToFile(string fileName)
        {
            throw new NotSupportedException();
        }

        public override bool LoadFromFile(string fileName)
        {
            throw new NotSupportedException();
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region On[..]

        protected void OnLoaded()
        {
            if (Loaded != null)
            {
                Loaded();
            }
        }

        protected void OnNewItemAdded(TcpHiearchicalItem item)
        {
            // Any type other than Group is reported through NewDeviceItemAdded.
            if (item.Type == TcpHiearchicalItemType.Group)
            {
                if (NewGroupItemAdded != null)
                {
                    NewGroupItemAdded(item);
                }
            }
            else
            {
                if (NewDeviceItemAdded != null)
                {
                    NewDeviceItemAdded(item);
                }
            }
        }

        protected void OnItemRemoved(TcpHiearchicalItem item)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(item);
            }
        }

        #endregion
     
        private string GetNewDeviceName()
        {
            // GetAllItems flattens the whole tree into a fresh list, and numbering starts at 1, so
            // when "X 1" is taken the result is "X 2".
            return ConnectTcp.GetUniqueName(GetAllItems(ConnectTcp.Items, new List<TcpHiearchicalItem>()), SharedStrings.Resources.ConnectViewNewDeviceName, 1);
        }

        private string GetNewGroupName()
        {
            return ConnectTcp.GetUniqueName(GetAllItems(ConnectTcp.Items, new List<TcpHiearchicalItem>()), SharedStrings.Resources.ConnectViewNewGroupName, 1);
        }

        private IEnumerable<TcpHiearchicalItem> GetAllItems(IEnumerable<TcpHiearchicalItem> sourceColl, List<TcpHiearchicalItem> targetColl)
        {
            foreach (var item in sourceColl)
            {
                targetColl.Add(item);
                if (item.Items.Count > 0)
                {
                    GetAllItems(item.Items, targetColl);
                }
            }
            return targetColl;
        }

        private void AddDefaultTcpConnect()
        {
            // The default device has no address or credentials and uses LnApp.DefaultHostPort. Its
            // name is also stored as SelectedItemName, so it starts out selected.
            ConnectTcp.Items.Add(new TcpHiearchicalItem(TcpHiearchicalItemType.Device)
            {
                Name = SharedStrings.Resources.DefaultConnectionTitle,
                Address = null,
                Password = null,
                Username = null,
                Port = LnApp.DefaultHostPort,
                IsDefault = true,
            });
            ConnectTcp.SelectedItemName = SharedStrings.Resources.DefaultConnectionTitle;
        }
    }
}
