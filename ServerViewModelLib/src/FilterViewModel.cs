/*
 * Keeps the Groups list of a shared FilterFactory in step with the LIFT_GROUP repository, limited
 * to the groups the logged-in user may see. The constructor fills the list once from the
 * repository's current items. It then subscribes to the repository's collection changes, so groups
 * are added or dropped as they appear or vanish. If no entity manager exists at construction,
 * nothing is wired up and Filter returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AppLib;
using serverModelLib;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class FilterViewModel : ViewModelBase
    {
        private IEntityRepository<LIFT_GROUP> _liftGroupRepo;
        private FilterFactory _filter;

        public
        FilterViewModel (FilterFactory filter)
        {
            if (EntityManagerProxy.Manager != null)
            {
                _liftGroupRepo = EntityManagerProxy.Manager.GetRepository <LIFT_GROUP>();
                _liftGroupRepo.Items.CollectionChanged += LiftGroupRepo_CollectionChanged;
                _filter = filter;
                FillGroups();
            }
        }

        public void
        Reset ()
        {
            _filter.Reset();
        }

        public FilterFactory
        Filter
        {
            get { return _filter; }
        }

        private void
        FillGroups ()
        {
            foreach (var item in _liftGroupRepo.Items)
            {
                // Groups already in the filter are skipped, so running this against a filter that
                // was filled earlier adds no duplicates.
                if (!_filter.Groups.Any (x => x.Group.Equals (item)))
                {
                    // A non-admin sees every group only when they have lift-management rights and
                    // no assigned groups. Otherwise they see only their assigned groups. For
                    // example, a manager with no groups gets all groups, but the same manager with
                    // one assigned group gets only that one.
                    if (LoggedUser.User.IsAdmin == false)
                    {
                        if ((!LoggedUser.User.Rights.LiftManagement || LoggedUser.User.LiftGroups.Count > 0) && !LoggedUser.User.LiftGroups.Any(x => x.Equals(item)))
                        {
                            continue;
                        }
                    }
                        
                    _filter.Groups.Add(new FilterLiftGroup(item));
                }
            }

            // Remove deleted items from filter
            var except = new List<LIFT_GROUP>(_filter.Groups.Select (x => x.Group).Except(_liftGroupRepo.Items));

            // Entries whose group is no longer in the repository are dropped. The difference is
            // copied into a List first, so removing from Groups does not disturb the query that
            // enumerates it.
            foreach (var item in except)
            {
                var deletedItem = _filter.Groups.FirstOrDefault(x => x.Group.Equals(item));

                if (deletedItem != null)
                {
                    _filter.Groups.Remove(deletedItem);
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled. Replace, Move and Reset notifications leave the filter
        /// unchanged.
        /// </summary>
        private void
        LiftGroupRepo_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (LIFT_GROUP item in e.NewItems)
                {
                    if (!_filter.Groups.Any(x => x.Group.Equals(item)))
                    {
                        if (LoggedUser.User.IsAdmin == false)
                        {
                            if ((!LoggedUser.User.Rights.LiftManagement || LoggedUser.User.LiftGroups.Count > 0) && !LoggedUser.User.LiftGroups.Any(x => x.Equals(item)))
                            {
                                continue;
                            }
                        }

                        _filter.Groups.Add(new FilterLiftGroup(item));
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (LIFT_GROUP item in e.OldItems)
                {
                    // SingleOrDefault expects at most one entry per group. The Any checks before
                    // every Add in this class keep it that way.
                    var itemToRemove = _filter.Groups.SingleOrDefault(x => x.Group.Equals(item));

                    if (itemToRemove != null)
                    {
                        _filter.Groups.Remove(itemToRemove);
                    }
                }
            }
        }
    }
}
