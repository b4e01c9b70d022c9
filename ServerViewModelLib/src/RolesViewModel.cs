/*
 * Shows ROLE entities as Role wrappers in Roles, and lets the user create roles, delete unused
 * non-default roles and open a role's detail. InitializeMembers subscribes to repository changes
 * before InitializeData fills the list. Later Add and Remove events keep Roles in step with the
 * repository, using the same visibility rule as the initial load. Selecting a role sets
 * RolesStateView and sends a RoleDetailRequest through the default Messenger, and OnDispose
 * detaches the handler and disposes the wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using AppLib;
using AppLib.ModalDialogs;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib
{
    public class RolesViewModel : ServerViewModelBase
    {
        #region Fields

        private IEntityRepository<ROLE> _roleRepo;

        private RelayCommand _createRoleCmd;

        private RelayCommand _deleteCmd;

        /// <summary>
        /// Selection reported by the view; Delete uses it when called with null.
        /// </summary>
        private ObservableCollection<IBaseItem> _selectedItems;

        /// <summary>
        /// Role wrappers, at most one per ROLE entity; the Add handler compares entities with
        /// Equals before adding.
        /// </summary>
        private ObservableCollection<IBaseItem> _roles;

        private RolesStateEnum _rolesStateView;

        private IBaseItem _selectedItem;

        #endregion Fields

        #region Constructors

        public RolesViewModel()
        {
            // The repository must be set up here before InitializeData enumerates its items.
            InitializeMembers();
            InitializeCommands();
            InitializeData();
        }

        #endregion Constructors

        #region Enums

        public enum RolesStateEnum
        {
            /// <summary>
            ///   No role detail is displayed
            /// </summary>
            Unknown,

            /// <summary>
            ///   RoleDetailView is displayed right next to this view
            /// </summary>
            RoleDetail
        }

        #endregion Enums

        #region Properties

        public RelayCommand CreateRoleCmd
        {
            get { return _createRoleCmd; }
        }

        public RelayCommand DeleteCmd
        {
            get { return _deleteCmd; }
        }

        public ObservableCollection<IBaseItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        public ObservableCollection<IBaseItem> Roles
        {
            get { return _roles; }
        }

        public RolesStateEnum RolesStateView
        {
            get
            {
                return _rolesStateView;
            }

            set
            {
                // Notification is raised only on a real change.
                if (value != _rolesStateView)
                {
                    _rolesStateView = value;
                    OnPropertyChanged("RolesStateView");
                }
            }
        }

        public IBaseItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                // Each assignment re-evaluates the detail state with fromView false, so setting a
                // role from code opens its detail.
                _selectedItem = value;
                SetRoleStateView(false);
            }
        }

        #endregion Properties

        #region Methods

        private void InitializeMembers()
        {
            _roles = new ObservableCollection<IBaseItem>();
            _selectedItems = new ObservableCollection<IBaseItem>();
            _roleRepo = EntityManagerProxy.Manager.GetRepository<ROLE>();
            _roleRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(RoleRepoItems_CollectionChanged);
        }

        private void InitializeCommands()
        {
            // Create has no CanExecute predicate, so it is always enabled.
            _createRoleCmd = new RelayCommand(param => CreateRole());

            _deleteCmd = new RelayCommand(
                    param => Delete(null),
                    param => CanDelete());
        }

        private void InitializeData()
        {
            foreach (ROLE rl in _roleRepo.Items)
            {
                // Non-admins never see the role named DB_ADMIN. Users with assigned lift groups
                // also lose every role whose license, checking_calls_settings or storages flag
                // equals 1.
                if (!(LoggedUser.User.IsAdmin == false && rl.name == "DB_ADMIN"))
                {
                    if (!(LoggedUser.User.LiftGroups.Count > 0 && (rl.license == 1 || rl.checking_calls_settings == 1 || rl.storages == 1)))
                    {
                        Role role = new Role(rl);
                        _roles.Add(role);
                    }
                }
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            if (_roleRepo != null)
            {
                // Detaching stops repository events from reaching this view model after disposal.
                _roleRepo.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(RoleRepoItems_CollectionChanged);
            }

            if (_roles != null)
            {
                foreach (Role r in _roles)
                {
                    r.Dispose();
                }
            }
        }

        private void RoleRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ROLE ro in e.NewItems)
                {
                    // Added entities get the duplicate check and the same visibility rule as
                    // InitializeData.
                    if (!(LoggedUser.User.IsAdmin == false && ro.name == "DB_ADMIN"))
                    {
                        if (_roles.Any(x => ((Role)x).RoleEntity.Equals(ro)) == false)
                        {
                            if (!(LoggedUser.User.LiftGroups.Count > 0 && (ro.license == 1 || ro.checking_calls_settings == 1 || ro.storages == 1)))
                            {
                                Role r = new Role(ro);
                                _roles.Add(r);
                            }
                        } 
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ROLE ro in e.OldItems)
                {
                    // The matching wrapper is removed; SingleOrDefault throws if two wrappers
                    // share one entity.
                    var role = (Role)_roles.SingleOrDefault(x => ((Role)x).RoleEntity.Equals(ro));
                    if (role != null)
                    {
                        _roles.Remove(role);
                    }
                }
            }
        }

        /// <summary>
        ///   Creates new role
        /// </summary>
        public void CreateRole()
        {
            // Clearing earlier selections leaves the new role as the only selected one.
            DeselectAll();
            ROLE rl = _roleRepo.New();

            // The wrapper is added before Save, so an Add event raised for this entity finds it
            // already wrapped and does not create a second one.
            Role role = NewRole(rl, true);
            _roles.Add(role);

            _roleRepo.Save(rl);
        }

        /// <summary>
        ///    Deselects all items in Role repository, does not change new ROLE object
        /// </summary>
        private void DeselectAll()
        {
            foreach (Role r in _roles.Where(x => x.IsSelected == true))
            {
                r.IsSelected = false;
            }
        }

        /// <summary>
        ///   Create new Role object with pre-settet parametres
        /// </summary>
        /// <param name = "roleEntity">ROLE object</param>
        /// <param name = "isSelected">setter for Role.IsSelected</param>
        /// <returns>New Role object</returns>
        private Role NewRole(ROLE roleEntity, bool isSelected)
        {
            string deafaultRole = "Role";

            // New roles are named Role plus the lowest free number starting at 1, for example
            // Role3 when Role1 and Role2 exist.
            return new Role(roleEntity)
            {
                Name = GetUniqueRoleName(_roles, deafaultRole, 1),
                IsSelected = isSelected
            };
        }

        private string GetUniqueRoleName(IEnumerable<IBaseItem> coll, string defaultName, int idx)
        {
            string newName = string.Format("{0}{1}", defaultName, idx);
            // Casts each item to Role, so the collection must hold only Role wrappers. The
            // comparison is exact and recursion increments idx until a free name is found.
            if (coll.Count(x => ((Role)x).Name == newName) > 0)
            {
                idx++;
                newName = GetUniqueRoleName(coll, defaultName, idx);
            }

            return newName;
        }

        /// <summary>
        ///   Deletes selected roles
        /// </summary>
        public void Delete(IEnumerable<IBaseItem> items)
        {
            // A null argument means the current SelectedItems; the items are copied into a list
            // before any work starts.
            List<IBaseItem> itemsToDelete = null;
            if (items != null)
            {
                itemsToDelete = new List<IBaseItem>(items);
            }
            else
            {
                itemsToDelete = new List<IBaseItem>(SelectedItems);
            }

            // 1) zjistit zda ROLE má přiřazeného USERA
            var qry = itemsToDelete.Join(EntityManagerProxy.Manager.GetRepository<USER>().Items, x => ((Role)x).RoleEntity, y => y.role, (x, y) => x).Distinct().Where(x => !((Role)x).IsDefault);
            var lstUsed = new List<IBaseItem>(qry);

            // If any chosen role is in use, nothing is deleted and an error window lists the used
            // roles' names, comma-separated.
            if (lstUsed.Count > 0)
            {
                // 2) pokud ano tak hláška
                var bwModalDialog = new ErrorWindow();
                bwModalDialog.ShowDialog(Application.Current.MainWindow, Resources.Server_RolesViewModel_DeleteError, Resources.Server_RolesViewModel_UsedRoles, string.Join(", ", lstUsed.Select(x => x.Name)));
            }
            else
            {
                // 3) pokud ne tak vymaže
                foreach (IBaseItem item in itemsToDelete)
                {
                    var role = (Role)item;
                    // Default roles are skipped even when nothing is in use. Each repository
                    // deletion raises a Remove event that takes the wrapper out of Roles.
                    if (!role.IsDefault)
                    {
                        _roleRepo.Delete(role.RoleEntity);
                    }
                }
            }
        }

        public bool CanDelete()
        {
            // Enabled only when SelectedItem is a non-default role; SelectedItems is not
            // consulted.
            return SelectedItem == null || ((Role)SelectedItem).IsDefault ? false : true;
        }

        /// <summary>
        ///   Change helper property _rolesStateView to fit current state (no item selected, role selected)
        /// </summary>
        /// <param name = "fromView">if selection is changed by user in view</param>
        public void SetRoleStateView(bool fromView)
        {
            // A null selection, or a selection made in the view, closes the detail; otherwise the
            // detail opens and the selected role is sent to the detail view.
            if (_selectedItem == null)
            {
                RolesStateView = RolesStateEnum.Unknown;
                return;
            }

            if (fromView == true)
            {
                RolesStateView = RolesStateEnum.Unknown;
                return;
            }

            RolesStateView = RolesStateEnum.RoleDetail;
            Messenger.Default.Send<RoleDetailRequest>(new RoleDetailRequest() { Message = (Role)_selectedItem });
        }

        #endregion Methods

        #region IUndoable methods

        /// <summary>
        /// UndoAll command occured
        /// </summary>
        /// <param name="notAcceptedEntities">parameters for undo operation</param>
        public override void UndoAllOccured(List<EntityViewModelBase> notAcceptedEntities)
        {
            // Roles that were not accepted are deleted; Cast throws InvalidCastException during
            // the copy if an entity is not an IBaseItem, and used roles block the whole deletion.
            Delete(notAcceptedEntities.Cast<IBaseItem>());
        }

        #endregion
    }
}
