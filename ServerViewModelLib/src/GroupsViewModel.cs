/*
 * Presents lift groups from the LIFT_GROUP repository as a filtered, name-sorted list, and lets
 * the user create, delete, search and select them. InitializeMembers subscribes to the
 * repository's item collection and wraps the entities the logged-in user may see into LiftGroup
 * objects in _liftGroupList. SetGroupMode then builds the Groups view over that list. Repository
 * Add and Remove events keep _liftGroupList in step, so deletion only goes through the repository
 * and the list follows. Selecting an item drives GroupsStateView and sends a
 * LiftGroupDetailRequest through the default Messenger, and OnDispose detaches the repository
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AppLib;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib
{
    public class GroupsViewModel : ServerViewModelBase
    {
        #region Fields

        /// <summary>
        /// Source of LIFT_GROUP entities; it stays null when EntityManagerProxy.Manager is null at
        /// construction, and then no change handler is attached.
        /// </summary>
        private IEntityRepository<LIFT_GROUP> _liftGroupRepo;

        /// <summary>
        /// Wrappers shown through Groups. The duplicate checks before each add compare entities
        /// with Equals, so each entity is wrapped at most once.
        /// </summary>
        private ObservableCollection<LiftGroup> _liftGroupList;

        /// <summary>
        /// Search text used by FilterGroups; null or empty lets every group through.
        /// </summary>
        private string _filterString;

        private RelayCommand _createGroupCmd;

        private RelayCommand _deleteCmd;

        /// <summary>
        /// Items the view reports as selected. Delete falls back to them when called with null, and
        /// CanDelete requires at least one.
        /// </summary>
        private ObservableCollection<IHierarchicalItem> _selectedItems;

        private IHierarchicalItem _selectedItem;

        private GroupsStateEnum _groupsStateView;

        /// <summary>
        /// Default collection view of _liftGroupList, assigned in SetGroupMode; Search and
        /// SetGroupMode both call Refresh on it.
        /// </summary>
        private ListCollectionView _groups;

        private GroupModeEnum _selectedGroupMode;

        #endregion Fields

        #region Constructors

        public GroupsViewModel()
        {
            // Members are built first, so the list, repository subscription and Groups view exist
            // before the commands that query them are created.
            InitializeMembers();
            InitializeCommands();
        }

        #endregion

        #region Enums

        public enum GroupModeEnum
        {
            Lifts
        }

        public enum GroupsStateEnum
        {
            /// <summary>
            ///   No group detail is displayed
            /// </summary>
            Unknown,

            /// <summary>
            ///   LiftGroupDetailView is displayed right next to this view
            /// </summary>
            LiftGroupDetail
        }

        #endregion Enums

        #region Properties

        public RelayCommand CreateGroupCmd
        {
            get { return _createGroupCmd; }
        }

        public RelayCommand DeleteCmd
        {
            get { return _deleteCmd; }
        }

        public ObservableCollection<IHierarchicalItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        public IHierarchicalItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Each assignment re-evaluates the detail state with fromView false. Choosing a
                // LiftGroup here therefore opens its detail and sends the detail request, and null
                // closes it.
                _selectedItem = value;
                SetGroupStateView(false);
                OnPropertyChanged("SelectedItem");
            }
        }

        public GroupsStateEnum GroupsStateView
        {
            get
            {
                return _groupsStateView;
            }

            set
            {
                // Notification is raised only on a real change.
                if (value != _groupsStateView)
                {
                    _groupsStateView = value;
                    OnPropertyChanged("GroupsStateView");
                }
            }
        }

        public ListCollectionView Groups
        {
            get { return _groups; }
        }

        public GroupModeEnum SelectedGroupMode
        {
            get
            {
                return _selectedGroupMode;
            }

            set
            {
                // A real mode change notifies first and then rebuilds Groups through SetGroupMode.
                if (value != _selectedGroupMode)
                {
                    _selectedGroupMode = value;
                    OnPropertyChanged("SelectedGroupMode");
                    SetGroupMode();
                }
            }
        }

        public IEnumerable<GroupModeEnum> GroupMode
        {
            get
            {
                // Every GroupModeEnum value, for binding a mode selector; with the single member
                // this yields only Lifts.
                return Enum.GetValues(typeof(GroupModeEnum)).Cast<GroupModeEnum>();
            }
        }

        #endregion Properties

        #region Methods

        #region Initialize

        private void InitializeCommands()
        {
            // The create command is disabled whenever CanCreateGroup is false, that is, for users
            // with assigned lift groups.
            _createGroupCmd = new RelayCommand((p) => { CreateGroup(); }, (p) => CanCreateGroup());
            // Passing null makes Delete work on SelectedItems.
            _deleteCmd = new RelayCommand(param => Delete(null), param => CanDelete());
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Detaching the handler stops the repository from calling into this disposed view
            // model; the LiftGroup wrappers in the view are disposed afterwards.
            if (_liftGroupRepo != null)
            {
                _liftGroupRepo.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(LiftGroupRepoItems_CollectionChanged);
            }

            if (_groups != null)
            {
                foreach (LiftGroup item in _groups)
                {
                    item.Dispose();
                }
            }
        }

        public bool CanDelete()
        {
            // Needs a selection and a user with no assigned lift groups; a user with, say, two
            // assigned groups can never delete.
            return (SelectedItems.Count > 0) && (LoggedUser.User.LiftGroups.Count == 0);
        }

        public bool CanCreateGroup()
        {
            return LoggedUser.User.LiftGroups.Count == 0;
        }

        /// <summary>
        /// Deletes LiftGroup items through the repository; any other item type is skipped. The
        /// items are copied into a list first, so the loop does not depend on collections that the
        /// deletions change.
        /// </summary>
        public void Delete(IEnumerable<IHierarchicalItem> items)
        {
            List<IHierarchicalItem> itemsToDelete = null;
            if (items != null)
            {
                itemsToDelete = new List<IHierarchicalItem>(items);
            }
            else
            {
                itemsToDelete = new List<IHierarchicalItem>(SelectedItems);
            }

            foreach (IHierarchicalItem item in itemsToDelete)
            {
                if (item is LiftGroup)
                {
                    var lftGrp = (LiftGroup)item;

                    // Its reporting page drops the group's unsaved report first.
                    Messenger.Default.Send(new LiftGroupRemoveRequest { Message = lftGrp });
                    // Repository deletion raises a Remove event, and
                    // LiftGroupRepoItems_CollectionChanged then drops the wrapper from
                    // _liftGroupList.
                    _liftGroupRepo.Delete(lftGrp.LiftGroupEntity);
                }
            }

            // The detail state is re-evaluated against the SelectedItem that is still stored.
            SetGroupStateView(false);
        }

        /// <summary>
        ///   Creates new liftgroup
        /// </summary>
        public void CreateGroup()
        {
            // Clearing earlier selections leaves the new group as the only selected one.
            DeselectAll();

            if (_selectedGroupMode == GroupModeEnum.Lifts)
            {
                LIFT_GROUP liftGroupEntity = _liftGroupRepo.New();

                // The name is the Resources.Group text followed by the lowest free number starting
                // at 1, and the wrapper starts selected.
                LiftGroup liftGroup = NewLiftGroup(liftGroupEntity, GetUniqueName(_liftGroupList, Resources.Group, 1), true);
                liftGroup.SchFirstRun = DateTime.Now;
                // The attempt count is taken from the first LINES_CFG row; First throws when that
                // repository has no items.
                liftGroup.SchAttempts = EntityManagerProxy.Manager.GetRepository<LINES_CFG>().Items.First().outgoing_calls_repeat_cnt;

                // The wrapper is added before saving, so if the repository raises an Add for this
                // entity, the handler's duplicate check finds it already wrapped.
                _liftGroupList.Add(liftGroup);
                SaveToRepo(liftGroup, liftGroupEntity, p => _liftGroupRepo.Save(liftGroupEntity));
                // Asks the view to scroll the new group into sight.
                Messenger.Default.Send<BringItemIntoViewRequest>(new BringItemIntoViewRequest() { Message = liftGroup });
            }
        }

        /// <summary>
        ///   Create new LiftGroup object with pre-settet parametres
        /// </summary>
        /// <param name = "modelEntity">LIFT_GROUP object</param>
        /// <param name = "name">specifies LiftGroup.Name, when it is null, original name will be preserved.</param>
        /// <param name = "isSelected">setter for LiftGroup.IsSelected</param>
        /// <returns>New LiftGroup object</returns>
        private LiftGroup NewLiftGroup(LIFT_GROUP modelEntity, string name, bool isSelected)
        {
            LiftGroup liftGroup = new LiftGroup(modelEntity);

            // A null name keeps whatever name the entity already has.
            if (name != null)
            {
                liftGroup.Name = name;
            }

            // IsSelected is written only when it differs, which avoids a needless assignment on
            // the wrapper.
            if (liftGroup.IsSelected != isSelected)
            {
                liftGroup.IsSelected = isSelected;
            }

            return liftGroup;
        }

        private LiftGroup NewLiftGroup(LIFT_GROUP modeEntity)
        {
            // Wraps an existing entity with its own name and unselected, as used when loading from
            // the repository.
            return this.NewLiftGroup(modeEntity, null, false);
        }

        /// <summary>
        ///   Deselects all lift groups in collection, does not change new LIFT_GROUP object
        /// </summary>
        private void DeselectAll()
        {
            // Clears the selection list too; group wrappers are only touched in Lifts mode.
            _selectedItems.Clear();
            if (_selectedGroupMode == GroupModeEnum.Lifts)
            {
                foreach (LiftGroup x in _liftGroupList.Where(x => x.IsSelected == true))
                {
                    x.IsSelected = false;
                }
            }
        }

        private void InitializeMembers()
        {
            _liftGroupList = new ObservableCollection<LiftGroup>();
            _selectedItems = new ObservableCollection<IHierarchicalItem>();

            if (EntityManagerProxy.Manager != null)
            {
                _liftGroupRepo = EntityManagerProxy.Manager.GetRepository<LIFT_GROUP>();
                _liftGroupRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(LiftGroupRepoItems_CollectionChanged);
            }

            FillGroups();
            SetGroupMode();
        }

        private void FillGroups()
        {
            // Adds a wrapper for each repository entity that is not yet wrapped and that the
            // logged-in user may see.
            if (_liftGroupRepo.Items.Count > 0)
            {
                foreach (var liftGroup in _liftGroupRepo.Items)
                {
                    if (_liftGroupList.Any(x => x.LiftGroupEntity.Equals(liftGroup)) == false)
                    {
                        // Admins see every group. A non-admin with LiftManagement rights and no
                        // assigned groups also sees all of them; any other non-admin sees only the
                        // groups in their own LiftGroups.
                        if (LoggedUser.User.IsAdmin == false)
                        {
                            if (!(LoggedUser.User.Rights.LiftManagement && LoggedUser.User.LiftGroups.Count == 0))
                            {
                                if (LoggedUser.User.LiftGroups.Any(x => x.Equals(liftGroup)) == false)
                                {
                                    continue;
                                }
                            }
                        }

                        LiftGroup lftGrp = NewLiftGroup(liftGroup);
                        _liftGroupList.Add(lftGrp);
                    }
                }
            }
        }


        #endregion

        public bool FilterGroups(object item)
        {
            // Null items, items that are not LiftGroup, and an empty filter all pass. Otherwise
            // the name must contain the filter, ignoring case, so the filter "nor" matches
            // "North".
            if (item == null || string.IsNullOrEmpty(_filterString) || !(item is LiftGroup))
            {
                return true;
            }

            var g = item as LiftGroup;
            if (g != null)
            {
                if (g.Name.IndexOf(_filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void LiftGroupRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Added entities get the same duplicate check and visibility rule as FillGroups.
                foreach (LIFT_GROUP liftGroup in e.NewItems)
                {
                    if (_liftGroupList.Any(x => x.LiftGroupEntity.Equals(liftGroup)) == false)
                    {
                        if(LoggedUser.User.IsAdmin == false)
                        {
                            if (! (LoggedUser.User.Rights.LiftManagement && LoggedUser.User.LiftGroups.Count == 0))
                            {
                                if(LoggedUser.User.LiftGroups.Any(x => x.Equals(liftGroup)) == false)
                                {
                                    continue;
                                }
                            }
                        }

                        LiftGroup lftGrp = NewLiftGroup(liftGroup);                        
                        _liftGroupList.Add(lftGrp);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removed entities lose their wrapper. SingleOrDefault throws if two wrappers
                // share one entity, and the duplicate checks on add keep that from happening.
                foreach (LIFT_GROUP liftGroup in e.OldItems)
                {
                    var liftGrp = _liftGroupList.SingleOrDefault(x => x.LiftGroupEntity.Equals(liftGroup));
                    if (liftGrp != null)
                    {
                        _liftGroupList.Remove(liftGrp);
                    }
                }
            }
        }

        private void SetGroupMode()
        {
            if (_selectedGroupMode == GroupModeEnum.Lifts)
            {
                // GetDefaultView returns the same view each time for the same list, so the filter
                // and sort are attached only when missing. Without these checks, every mode change
                // would add another Name sort.
                _groups = (ListCollectionView)CollectionViewSource.GetDefaultView(_liftGroupList);
                if (_groups.Filter == null)
                {
                    _groups.Filter = new Predicate<object>(FilterGroups);
                }

                if (_groups.SortDescriptions.Count == 0)
                {
                    _groups.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
            }

            // Refresh reapplies the filter and sort, and the notification makes bindings pick up
            // Groups.
            _groups.Refresh();

            OnPropertyChanged("Groups");
        }

        /// <summary>
        ///   Change helper property _groupsStateView to fit current state (no item selected, group selected)
        /// </summary>
        /// <param name = "fromView">if selection is changed by user in view</param>
        public void SetGroupStateView(bool fromView)
        {
            // A null selection, or a selection made by the user in the view, closes the detail.
            // Only a LiftGroup selected from code opens the detail and is sent as a
            // LiftGroupDetailRequest; other item types leave the state as it was.
            if (_selectedItem == null)
            {
                GroupsStateView = GroupsStateEnum.Unknown;
                return;
            }

            if (fromView == true)
            {
                GroupsStateView = GroupsStateEnum.Unknown;
                return;
            }

            if (_selectedItem is LiftGroup)
            {
                GroupsStateView = GroupsStateEnum.LiftGroupDetail;

                Messenger.Default.Send(new LiftGroupDetailRequest() { Message = (LiftGroup)_selectedItem });
            }
        }

        public void Search(string searchString)
        {
            // The filter is stored before Refresh, so FilterGroups runs on every item again with
            // the new text.
            _filterString = searchString;

            _groups.Refresh();
        }

        /// <summary>
        ///   Gets unique number for given name
        /// </summary>
        /// <param name = "coll">all collections</param>
        /// <param name = "name">original name</param>
        /// <param name = "idx">number to append</param>
        /// <returns>Concatenation of original name and unique number</returns>
        private string GetUniqueName(IEnumerable<IHierarchicalItem> coll, string name, int idx)
        {
            // Tries name plus idx and recurses with idx + 1 while that name is taken. With
            // existing names P1 and P2, the calls with 1 and 2 both find a match, and the call
            // with 3 returns P3. The comparison is exact and case-sensitive.
            string newName = string.Format("{0}{1}", name, idx);
            if (coll.Count(x => x.Name == newName) > 0)
            {
                idx++;
                newName = GetUniqueName(coll, name, idx);
            }

            return newName;
        }

        #endregion
        #region IUndoable methods

        /// <summary>
        /// UndoAll command occured
        /// </summary>
        /// <param name="notAcceptedEntities">parameters for undo operation</param>
        public override void UndoAllOccured(List<EntityViewModelBase> notAcceptedEntities)
        {
            // Entities that were not accepted are deleted as groups. Cast throws
            // InvalidCastException when Delete copies an entity that is not an IHierarchicalItem.
            Delete(notAcceptedEntities.Cast<IHierarchicalItem>());
        }

        #endregion
    }
}
