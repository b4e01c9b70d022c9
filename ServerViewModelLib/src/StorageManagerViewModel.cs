/*
 * Exposes the plans and firmware storages held in the static Storages class and keeps them in step
 * with the FS_STORAGE repository. Initialization subscribes to repository changes and then replays
 * the current items as an Add. For each type, the first storage seen fills the empty slot.
 * Removing any storage of a type clears that slot. CreateNewStorage either creates and saves a new
 * entity for a type, or re-points the existing storage to a tree item's folder. Because the slots
 * are static, disposing this view model disposes and clears both storages for everything that
 * reads Storages.
 */
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using System.Collections.Specialized;

namespace ServerViewModelLib
{
    public class StorageManagerViewModel : ViewModelBase
    {
        IEntityRepository<FS_STORAGE> _fsStorageRepo;

        public
        StorageManagerViewModel()
        {
            InitializeMembers();
        }

        private void
        InitializeMembers()
        {
            // Without an entity manager, _fsStorageRepo stays null. Creating a new storage later
            // goes through this repository, while re-pointing an existing one does not.
            if (EntityManagerProxy.Manager != null)
            {
                _fsStorageRepo = EntityManagerProxy.Manager.GetRepository<FS_STORAGE>();
                _fsStorageRepo.Items.CollectionChanged += FsStorageRepoItems_CollectionChanged;
                // Storages loaded before this view model count as if just added.
                FsStorageRepoItems_CollectionChanged(_fsStorageRepo.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new System.Collections.Generic.List<FS_STORAGE>(_fsStorageRepo.Items)));
            }
        }

        /// <summary>
        /// Unsubscribes first, so clearing the slots below does not interleave with repository
        /// events. It then disposes the shared storages and sets them to null.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (_fsStorageRepo != null)
            {
                _fsStorageRepo.Items.CollectionChanged -= FsStorageRepoItems_CollectionChanged;
            }

            if (Storages.PlansStorage != null)
            {
                Storages.PlansStorage.Dispose();
                Storages.PlansStorage = null;
            }

            if (Storages.FirmwareStorage != null)
            {
                Storages.FirmwareStorage.Dispose();
                Storages.FirmwareStorage = null;
            }
        }

        private void
        FsStorageRepoItems_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach( FS_STORAGE item in e.NewItems )
                {
                    // The null check keeps the first storage of each type, so a second Add of the
                    // same type is ignored.
                    if( item.type == GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES && Storages.PlansStorage == null )
                    {
                        Storages.PlansStorage = new Storage(item);
                        OnPropertyChanged("PlansStorage");
                    }
                    if (item.type == GenFS_STORAGE_TYPE.DB_LIFT_FWS && Storages.FirmwareStorage == null)
                    {
                        Storages.FirmwareStorage = new Storage(item);
                        OnPropertyChanged("FirmwareStorage");
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (FS_STORAGE item in e.OldItems)
                {
                    // The slot is cleared by type, without comparing the removed entity to the one
                    // the slot wraps.
                    if (item.type == GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES)
                    {
                        Storages.PlansStorage = null;
                        OnPropertyChanged("PlansStorage");
                    }
                    if (item.type == GenFS_STORAGE_TYPE.DB_LIFT_FWS)
                    {
                        Storages.FirmwareStorage = null;
                        OnPropertyChanged("FirmwareStorage");
                    }
                }
            }
        }

        /// <summary>
        /// A null tree item, or a type other than the two handled here, leaves everything
        /// unchanged.
        /// </summary>
        public void
        CreateNewStorage (GenFS_STORAGE_TYPE type, StorageTreeViewItem storageTreeViewItem)
        {
            if (storageTreeViewItem == null) return;

            switch (type)
            {
                case GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES:
                    if (Storages.PlansStorage == null)
                    {
                        Storages.PlansStorage = new Storage(_fsStorageRepo.New());
                        Storages.PlansStorage.StorageType = GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES;
                        Storages.PlansStorage.MaximumSize = 100000000;
                        Storages.PlansStorage.Root = FindRoot(storageTreeViewItem);
                        // The path is the item's StoragePath with the root text removed. For
                        // example, root "D:\Data" and item "D:\Data\Plans" give "\Plans". Replace
                        // removes every occurrence of the root text, not only a leading one.
                        Storages.PlansStorage.Path = storageTreeViewItem.StoragePath.Replace(Storages.PlansStorage.Root, "");
                        // The entity is saved only when it is first created. The else branch below
                        // changes Root and Path without saving here.
                        _fsStorageRepo.Save(Storages.PlansStorage.StorageEntity);
                    }
                    else
                    {
                        Storages.PlansStorage.Root = FindRoot(storageTreeViewItem);
                        Storages.PlansStorage.Path = storageTreeViewItem.StoragePath.Replace(Storages.PlansStorage.Root, "");
                    }
                    // Raised in both branches, so bindings reread the storage whether it was just
                    // created or only re-pointed.
                    OnPropertyChanged("PlansStorage");

                    break;
                case GenFS_STORAGE_TYPE.DB_LIFT_FWS:
                    if (Storages.FirmwareStorage == null)
                    {
                        Storages.FirmwareStorage = new Storage(_fsStorageRepo.New());
                        Storages.FirmwareStorage.StorageType = GenFS_STORAGE_TYPE.DB_LIFT_FWS;
                        Storages.FirmwareStorage.MaximumSize = 100000000;
                        Storages.FirmwareStorage.Root = FindRoot(storageTreeViewItem);
                        Storages.FirmwareStorage.Path = storageTreeViewItem.StoragePath.Replace(Storages.FirmwareStorage.Root, "");
                        _fsStorageRepo.Save(Storages.FirmwareStorage.StorageEntity);
                    }
                    else
                    {
                        // Same re-pointing as for plans: the root comes from the tree and the path
                        // is made relative to it.
                        Storages.FirmwareStorage.Root = FindRoot(storageTreeViewItem);
                        Storages.FirmwareStorage.Path = storageTreeViewItem.StoragePath.Replace(Storages.FirmwareStorage.Root, "");
                    }
                    OnPropertyChanged("FirmwareStorage");

                    break;
            }
        }

        /// <summary>
        /// Walks up through Parent until it reaches an item of type Root and returns that item's
        /// StoragePath. Every ancestor must be a StorageTreeViewItem. Reaching a null Parent before
        /// a Root item throws.
        /// </summary>
        private string
        FindRoot(StorageTreeViewItem storageTreeViewItem)
        {
            string root = null;

            if (storageTreeViewItem.Type != StorageTreeViewType.Root)
            {
                 root = FindRoot((StorageTreeViewItem)storageTreeViewItem.Parent);
            }
            else
            {
                root = storageTreeViewItem.StoragePath;
            }

            return root;
        }

        /// <summary>
        /// Both properties read the static slots, so every instance reports the same storages.
        /// </summary>
        public Storage
        PlansStorage
        {
            get { return Storages.PlansStorage; }
        }

        public Storage
        FirmwareStorage
        {
            get { return Storages.FirmwareStorage; }
        }
    }
}
