/*
 * Holds the process-wide plans and firmware storages as static slots, and InitStorages fills them
 * from the FS_STORAGE repository. Its handler keeps the first storage of each type seen on Add. It
 * clears a slot when any storage of that type is removed. Unlike the view model's handler, it
 * raises no property notifications. The entity manager must exist before the call, and each call
 * attaches one more handler to the repository.
 */
using serverModelLib;
using serverModelLib.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ServerViewModelLib
{
    public class Storages
    {
        public static Storage PlansStorage { get; set; }
        public static Storage FirmwareStorage { get; set; }

        public static void
        InitStorages()
        {
            var items = EntityManagerProxy.Manager.GetRepository<FS_STORAGE>().Items;
            // The lambda is kept in a variable so that one handler can be both subscribed and
            // invoked directly for the items already loaded.
            NotifyCollectionChangedEventHandler handler =
                ( o, e ) =>
                {
                    if( e.Action == NotifyCollectionChangedAction.Add )
                    {
                        foreach( FS_STORAGE item in e.NewItems )
                        {
                            // The null check keeps an existing storage, so only the first
                            // DB_LIFT_SCHEMES entry seen is wrapped.
                            if( item.type == pclibCS.Generated.GeneratedTables.GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES && PlansStorage == null )
                            {
                                PlansStorage = new Storage( item );
                            }
                            if( item.type == pclibCS.Generated.GeneratedTables.GenFS_STORAGE_TYPE.DB_LIFT_FWS && FirmwareStorage == null )
                            {
                                FirmwareStorage = new Storage( item );
                            }
                        }
                    }
                    // Removal clears a slot by type alone, even when the removed entry is not the
                    // one the slot wraps.
                    if( e.Action == NotifyCollectionChangedAction.Remove )
                    {
                        foreach( FS_STORAGE item in e.OldItems )
                        {
                            if( item.type == pclibCS.Generated.GeneratedTables.GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES )
                            {
                                PlansStorage = null;
                            }
                            if( item.type == pclibCS.Generated.GeneratedTables.GenFS_STORAGE_TYPE.DB_LIFT_FWS )
                            {
                                FirmwareStorage = null;
                            }
                        }
                    }
                };
            // Subscribing before the replay below means items added from then on are caught by the
            // event, and items already present are caught by the direct call.
            items.CollectionChanged += handler;
            // Storages loaded before this call count as if just added.
            handler( items, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add, new List<FS_STORAGE>( items ) ) );
        }
    }
}
