/*
 * Tracks the installed license record and how many user and intercom slots the lift groups claim,
 * raising LicenseChanged when either changes. A lazily created singleton subscribes to the LICENSE
 * and LIFT_GROUP repositories when the entity manager exists. It then replays their current rows
 * as Add notifications so existing data is counted. Group additions and removals, and changes to a
 * group's license_users or license_intercoms, recompute the static usage totals from the private
 * group list. Dispose unhooks the group handlers and resets the static state so the next Instance
 * read builds a fresh tracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib.Model;
using serverModelLib;

namespace ServerViewModelLib
{
    public class License : IDisposable
    {
        #region Repositories

        IEntityRepository<LICENSE> _licenseRepo = null;
        IEntityRepository<LIFT_GROUP> _groupsRepo = null;

        #endregion

        List<LIFT_GROUP> _groups = new List<LIFT_GROUP>();

        /// <summary>
        /// Static so callers can read them without Instance, but only the Sum methods and Dispose
        /// write them.
        /// </summary>
        static int _usersUsed = 0;
        static int _intercomsUsed = 0;

        public static int Users
        {
            get
            {
                if (LicenseEntity != null)
                {
                    return LicenseEntity.users;
                }
                return 0;
            }
        }

        public static int Intercoms
        {
            get
            {
                if (LicenseEntity != null)
                {
                    return LicenseEntity.lifts;
                }
                return 0;
            }
        }

        public static int UsersUsed
        {
            get { return _usersUsed; }
        }

        public static int IntercomsUsed
        {
            get 
            { 
                return _intercomsUsed; 
            }
        }

        /// <summary>
        /// Set from the first LICENSE notification while still null; rows added after that are
        /// ignored.
        /// </summary>
        public static LICENSE LicenseEntity { get;  private set; }

        public LicenseType Type { get; set; }

        /// <summary>
        /// If EntityManagerProxy.Manager is null on first access, nothing is hooked and the counts
        /// stay zero; that instance is cached, so later Instance reads do not retry.
        /// </summary>
        private License()
        {
            if (EntityManagerProxy.Manager != null)
            {
                _licenseRepo = EntityManagerProxy.Manager.GetRepository<LICENSE>();
                _licenseRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(LicenseRepoItems_CollectionChanged);
                
                _groupsRepo = EntityManagerProxy.Manager.GetRepository<LIFT_GROUP>();
                _groupsRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(GroupsRepoItems_CollectionChanged);
                // Rows loaded before the first read of Instance count as if just added.
                LicenseRepoItems_CollectionChanged(_licenseRepo.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _licenseRepo.Items.ToList()));
                GroupsRepoItems_CollectionChanged(_groupsRepo.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _groupsRepo.Items.ToList()));
            }
        }

        #region Events

        private void GroupsRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (LIFT_GROUP group in e.NewItems)
                {
                    group.PropertyChanged += new PropertyChangedEventHandler(group_PropertyChanged);
                    _groups.Add(group);
                    // Both totals are recomputed once per group, so adding three groups in one
                    // notification raises LicenseChanged six times.
                    SumUsersUsed();
                    SumIntercomsUsed();
                }
            }

            // Only Add and Remove are handled; other collection actions leave _groups and the
            // totals unchanged.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (LIFT_GROUP group in e.OldItems)
                {
                    group.PropertyChanged -= new PropertyChangedEventHandler(group_PropertyChanged);
                    _groups.Remove(group);
                    SumUsersUsed();
                    SumIntercomsUsed();
                }
            }
        }

        void group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so they must equal the LIFT_GROUP
            // property names exactly.
            if (e.PropertyName == "license_users")
            {
                SumUsersUsed();
            }

            if (e.PropertyName == "license_intercoms")
            {
                SumIntercomsUsed();
            }
        }

        private void SumUsersUsed()
        {          
            // Full recount over every tracked group rather than an increment, e.g. groups with 5
            // and 3 users give 8 regardless of which one changed.
            _usersUsed = _groups.Sum(x => x.license_users);
            LicenseHasChanged();
        }

        private void SumIntercomsUsed()
        {
            _intercomsUsed = _groups.Sum(x => x.license_intercoms);
            LicenseHasChanged();
        }

        private void LicenseRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (LicenseEntity == null)
                {
                    // The null check sits outside the loop, so with several rows in one
                    // notification each is assigned in turn, the last one wins, and the event
                    // fires once per row.
                    foreach (LICENSE license in e.NewItems)
                    {
                        LicenseEntity = license;
                        LicenseHasChanged();
                    }
                }
            }
        }

        private void LicenseHasChanged()
        {
            if (LicenseChanged != null)
            {
                LicenseChanged();
            }
        }

        #endregion

        static License _instance = null;

        /// <summary>
        /// After Dispose clears _instance, the next read constructs a new tracker that subscribes
        /// and replays the repositories again.
        /// </summary>
        public static License Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new License();
                }
                return _instance;
            }
        }

        public event Action LicenseChanged;

        #region IDisposable Members

        public void Dispose()
        {
            if (_groups != null)
            {
                // Removal works by delegate equality: a new delegate for the same method and
                // target matches the one added earlier.
                foreach (LIFT_GROUP group in _groups)
                {
                    group.PropertyChanged -= new PropertyChangedEventHandler(group_PropertyChanged);
                }
            }
            // Until a new instance loads a license, Users, Intercoms and both used counts read 0.
            LicenseEntity = null;
            _instance = null;
            _usersUsed = 0;
            _intercomsUsed = 0;
        }

        #endregion
    }
}
