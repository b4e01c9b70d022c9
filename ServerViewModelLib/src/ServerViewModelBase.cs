/*
 * Tracks view models whose save failed and hands them to a subclass when the entity manager
 * reports an undo-all. SaveToRepo runs the supplied save predicate, stores the result on the view
 * model and keeps failed ones in _vmItems. A RowAccepted event for an entity drops its view model
 * from the list. The undo-all event passes the remaining list to UndoAllOccured and then clears
 * it. The entity manager must exist before construction.
 */
using AppLib;
using serverModelLib;
using System;
using System.Collections.Generic;

namespace ServerViewModelLib
{
    public abstract class ServerViewModelBase : ViewModelBase
    {
        List<EntityViewModelBase> _vmItems;

        public
        ServerViewModelBase()
            : base()
        {
            EntityManagerProxy.Manager.UndoAllOccured += Instance_UndoAllOccured;
            EntityManagerProxy.Manager.RowAccepted += Instance_RowAccepted;
            EntityManagerProxy.Manager.RegisterCanUndoAllFunc(CanUndo);
            _vmItems = new List<EntityViewModelBase>();
        }

        /// <summary>
        /// Registered with the manager, so undo-all is offered only while at least one failed save
        /// is pending.
        /// </summary>
        private bool
        CanUndo()
        {
            return _vmItems.Count > 0;
        }

        private void
        Instance_RowAccepted(IEntityBase obj)
        {
            if (_vmItems.Count > 0)
            {
                var vm = _vmItems.Find(a => a.Entity == obj);

                if (vm != null)
                {
                    _vmItems.Remove(vm);
                }
            }
        }
        private void
        Instance_UndoAllOccured()
        {
            if (_vmItems.Count > 0)
            {
                UndoAllOccured(_vmItems);
            }
            _vmItems.Clear();
        }

        public abstract void UndoAllOccured(List<EntityViewModelBase> notAcceptedEntities);

        public bool
        SaveToRepo(EntityViewModelBase viewModel, IEntityBase entity, Predicate<IEntityBase> save)
        {
            var res = save(entity);

            viewModel.Accepted = res;

            // The Contains check keeps a view model listed once, even after repeated failed saves.
            if (!res && !_vmItems.Contains(viewModel))
            {
                _vmItems.Add(viewModel);
            }

            return res;
        }
    }
}
