/*
 * Maintains the user management list: every visible USER entity from the repository is wrapped in
 * a User object and kept in an observable list, and that list's default collection view applies
 * the search filter. Repository collection-changed events keep the list in step with entities
 * added or removed elsewhere, and undo-all notifications from the database cache let restored
 * users bypass the lift-group visibility rule. Commands create, delete, import and export users,
 * writing through the repository and driving dialogs and other views through Messenger requests.
 * Changing the selection decides whether the view shows user detail.
 */
using AppLib;
using AppLib.ModalDialogs;
using CsvHelper;
using CsvHelper.Configuration;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using pclibCS.Database.Cache;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Reflection;
using System.Text;

namespace ServerViewModelLib
{
    /// <summary>
    /// Depends on EntityManagerProxy.Manager and LoggedUser.User being ready before construction,
    /// because the constructor reads the user repository and the logged user's rights and lift
    /// groups at once.
    /// </summary>
    public class UsersViewModel : ServerViewModelBase
    {
        /// <summary>
        /// State the view is switched into: Unknown when nothing usable is selected, UserDetail
        /// when one user's details should be shown.
        /// </summary>
        public enum UsersStateEnum
        {
            Unknown,
            UserDetail
        }

        #region members

        /// <summary>
        /// Repository of USER entities; it is only assigned when EntityManagerProxy.Manager exists,
        /// and InitializeData and every create, import and delete path use it.
        /// </summary>
        private IEntityRepository<USER> _userRepo;
        /// <summary>
        /// Backing list of wrappers; _collViewUsers is built over it, so adding or removing here
        /// updates the filtered view.
        /// </summary>
        private ObservableCollection<User> _usersList;
        private string _filterString;
        /// <summary>
        /// Non-null only while Export has its save dialog open; CanExport checks it so a second
        /// export cannot start meanwhile.
        /// </summary>
        private SaveFileDialog _saveDialog;
        private DbCache _dbCache;
        /// <summary>
        /// True between the cache's BeforeUndoAll and AfterUndoAll events; while it is set,
        /// UserRepoItems_CollectionChanged adds users outside the logged user's lift groups.
        /// </summary>
        private bool _isUndoingAll;

        private RelayCommand _createUserRootCmd;
        private RelayCommand _deleteCmd;
        private RelayCommand _exportCmd;
        private RelayCommand _importCmd;
        private UsersExportContextContent _exportContextContent;

        /// <summary>
        /// Default view of _usersList with FilterUsers as its filter; Export, OnDispose and the
        /// Users property go through it, so they see only users that pass the current search.
        /// </summary>
        private ListCollectionView _collViewUsers;

        private UsersStateEnum _usersStateView = UsersStateEnum.Unknown;
        private ObservableCollection<IHierarchicalItem> _selectedItems;
        private IHierarchicalItem _selectedItem;

        #endregion

        #region construction

        /// <summary>
        /// Order matters: InitializeMembers creates _exportContextContent and _userRepo, which
        /// InitializeCommands and InitializeData then use.
        /// </summary>
        public UsersViewModel()
        {
            InitializeMembers();
            InitializeCommands();
            InitializeData();
        }

        private void InitializeMembers()
        {
            _selectedItems = new ObservableCollection<IHierarchicalItem>();
            _usersList = new ObservableCollection<User>();
            // GetDefaultView returns the shared default view for this list, so any binding to the
            // same list shares this filter.
            _collViewUsers = CollectionViewSource.GetDefaultView(_usersList) as ListCollectionView;
            _collViewUsers.Filter = new Predicate<object>(FilterUsers);
            _exportContextContent = new UsersExportContextContent();

            // menu navigation
            MenuNavigator.NavigatingConcreteEntity += MenuNavigator_NavigatingConcreteEntity;

            // Without a manager no repository or undo-all handlers are attached; InitializeData
            // still enumerates _userRepo right after, so the manager has to be present.
            if (EntityManagerProxy.Manager != null)
            {
                _userRepo = EntityManagerProxy.Manager.GetRepository<serverModelLib.Model.USER>();
                _userRepo.Items.CollectionChanged += UserRepoItems_CollectionChanged;
                _dbCache = DbCache.GetInstance();
                _dbCache.AfterUndoAll += _dbCache_AfterUndoAll;
                _dbCache.BeforeUndoAll += _dbCache_BeforeUndoAll;
            }

            // Users with neither the admin role nor the user-management right start in the detail
            // state rather than the list state.
            if (!LoggedUser.User.IsAdmin && !LoggedUser.User.Rights.UserManagement)
            {
                UsersStateView = UsersStateEnum.UserDetail;
            }
        }

        /// <summary>
        /// Reacts to menu navigation to a specific USER entity: finds the wrapper for that entity,
        /// makes it the only selected user and asks the view to scroll to it and select it.
        /// Entities of other types, or users not in the list, are ignored.
        /// </summary>
        private void MenuNavigator_NavigatingConcreteEntity(IEntityBase entity)
        {
            if (entity is USER)
            {
                User user = _usersList.FirstOrDefault(x => x.UserEntity.Equals(entity));
                if (user != null)
                {
                    DeselectAll();
                    user.IsSelected = true;
                    Messenger.Default.Send(new BringItemIntoViewRequest() { Message = user, SelectItem = true });
                }
            }
        }

        private void _dbCache_BeforeUndoAll()
        {
            _isUndoingAll = true;
        }

        private void _dbCache_AfterUndoAll()
        {
            _isUndoingAll = false;
        }

        /// <summary>
        /// Fills the list from the repository. Someone without the admin flag who belongs to at
        /// least one lift group sees only users who belong to one of those groups. Someone with no
        /// lift groups, or with the admin flag, sees every user.
        /// </summary>
        private void InitializeData()
        {
            foreach (USER user in _userRepo.Items)
            {
                if (!LoggedUser.User.HasAdminFlag && LoggedUser.User.LiftGroups.Count > 0)
                {
                    if (!LoggedUser.User.LiftGroups.Any(x => x.users.Contains(user)))
                        continue;
                }
                User newUser = NewUser(user, User.UserState.Saved);
                _usersList.Add(newUser);
            }
        }

        /// <summary>
        /// Delete is called with null so it works on SelectedItems. The export command is also
        /// handed to the export context content, so its UI runs the same command and can-execute
        /// check.
        /// </summary>
        private void InitializeCommands()
        {
            _createUserRootCmd = new RelayCommand(param => CreateUser());
            _deleteCmd = new RelayCommand(param => Delete(null), param => CanDelete());
            _exportCmd = new RelayCommand(p => Export(p), p => CanExport());
            _exportContextContent.ExportCmd = _exportCmd;
            _importCmd = new RelayCommand(p => Import(), p => CanImport());
        }

        /// <summary>
        /// Detaches the menu and repository handlers and disposes the wrappers still reachable
        /// through the filtered view.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            MenuNavigator.NavigatingConcreteEntity -= MenuNavigator_NavigatingConcreteEntity;
            if (_userRepo != null)
                _userRepo.Items.CollectionChanged -= UserRepoItems_CollectionChanged;
            if (_collViewUsers != null)
            {
                foreach (User user in _collViewUsers)
                    user.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Mirrors repository changes into the wrapper list. For Add, an entity that already has a
        /// wrapper is skipped, which keeps CreateNewUser and Import from getting duplicates when
        /// they add their own wrapper. For Remove, the matching wrapper is dropped if one exists.
        /// Other actions such as Reset or Replace are ignored.
        /// </summary>
        private void UserRepoItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (USER user in e.NewItems)
                {
                    if (_usersList.Count(x => x.UserEntity.Equals(user)) == 0)
                    {
                        // Applies the same lift-group visibility rule as InitializeData, except
                        // during an undo-all, when every re-added entity is shown.
                        if (!LoggedUser.User.HasAdminFlag && LoggedUser.User.LiftGroups.Count > 0)
                        {
                            if (!LoggedUser.User.LiftGroups.Any(x => x.users.Contains(user)) && !_isUndoingAll)
                                continue;
                        }

                        User newUser = NewUser(user, User.UserState.Saved);
                        _usersList.Add(newUser);
                    }
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (USER user in e.OldItems)
                {
                    // When Delete has already removed the wrapper, this finds nothing and the
                    // removal is a no-op.
                    User userToRemove = _usersList.SingleOrDefault(x => x.UserEntity.Equals(user));
                    if (userToRemove != null)
                        _usersList.Remove(userToRemove);
                }
            }
        }

        #region public methods

        /// <summary>
        /// Creation with lift groups needs a free licence slot: at least one group whose
        /// license_users exceeds its current user count. For example, groups at 5/5 and 3/4 allow
        /// it, while groups at 5/5 and 4/4 show the licence error. When it is allowed, a
        /// CreateUserRequest is sent instead of creating the user here. A user with no lift groups
        /// creates the user directly with no group assignment.
        /// </summary>
        public void CreateUser()
        {
            if (LoggedUser.User.LiftGroups.Count > 0)
            {
                if (!LoggedUser.User.LiftGroups.Any(x => x.license_users > x.users.Count))
                {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.Server_UsersViewModel_LicenseErrorTitle, Resources.Server_UsersViewModel_LicenseErrorMessage, Resources.Server_UsersViewModel_LicenseErrorSolution);
                    return;
                }

                Messenger.Default.Send(new CreateUserRequest());
            }
            else
            {
                CreateNewUser(null);
            }
        }

        /// <summary>
        /// Creates the entity, wraps it as New and selected with a generated unique login name and
        /// a fixed initial password, adds it to the list and hands it to the base SaveToRepo with a
        /// delegate that saves the entity. When groups are given, the new entity is added to each
        /// group and to every lift of the logged user that does not already include it.
        /// </summary>
        public void CreateNewUser(IEnumerable<LIFT_GROUP> groups)
        {
            // Clearing the previous selection first leaves the new wrapper, created with
            // isSelected true, as the only selected user.
            DeselectAll();
            USER userEntity = _userRepo.New();
            User newUser = NewUser(userEntity, 
                User.UserState.New,
                true,
                GetUniqueName(_userRepo.Items, Resources.User, 1),
                "brilevio");
            _usersList.Add(newUser);
            SaveToRepo(newUser, userEntity,
                param => { return _userRepo.Save(userEntity); });

            if (groups != null)
            {
                foreach (LIFT_GROUP group in groups)
                {
                    group.users.Add(newUser.UserEntity);
                }

                foreach (LIFT lift in LoggedUser.User.Lifts)
                {
                    if (!lift.users.Contains(newUser.UserEntity))
                        lift.users.Add(newUser.UserEntity);
                }
            }

            Messenger.Default.Send(new BringItemIntoViewRequest() { Message = newUser });
        }

        /// <summary>
        /// Optional arguments are applied only when non-null, so the two-argument overload leaves
        /// the entity's own name and password untouched. IsSelected is assigned only when it
        /// differs from the wrapper's current value.
        /// </summary>
        private User NewUser(USER modelEntity,
            User.UserState state,
            bool isSelected,
            string name,
            string password)
        {
            User newUser = new User(modelEntity, state);

            if (name != null)
                newUser.Name = name;
            if (newUser.IsSelected != isSelected)
                newUser.IsSelected = isSelected;

            if (password != null)
                newUser.Password = password;

            return newUser;
        }

        private User NewUser(USER modelEntity, User.UserState state)
        {
            return NewUser(modelEntity, state, false, null, null);
        }

        /// <summary>
        /// Opens a CSV file and counts its data lines before importing. A logged user with lift
        /// groups gets an ImportUserRequest carrying the open stream and line count, and the import
        /// runs later from that request. Otherwise the stream is imported at once.
        /// </summary>
        public void Import()
        {
            // Configure open file dialog box
           
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.ValidateNames = true;
            dlg.Filter = String.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");
            // Show open file dialog box
            if (dlg.ShowDialog().Value)
            {
                StreamReader stream = null;

                try
                {
                    stream = new StreamReader(dlg.FileName, Encoding.Default);

                    //Count number of lines
                    int lines = File.ReadAllLines(dlg.FileName).Length - 1;

                    if (lines < 1)
                        throw new FileFormatException();

                    if (LoggedUser.User.LiftGroups.Count > 0)
                    {
                        // Fails only when every group lacks room: remaining slots equal
                        // license_users minus the listed users in that group. For example, a group
                        // with 10 licences and 4 members has 6 free slots, so a 7-record file
                        // fails unless some other group has at least 7. The bare Exception thrown
                        // here lands in the last catch, which shows the licence error.
                        if(LoggedUser.User.LiftGroups.All(x => (x.license_users - _usersList.Count(y => y.LiftGroups.Contains(x)) < lines)))
                            throw new Exception();
                        
                        Messenger.Default.Send(new ImportUserRequest()
                        {
                            Stream = stream,
                            NumberOfLines = lines
                        });
                    }
                    else
                    {
                        Import(stream, LoggedUser.User.LiftGroups);
                    }
                }
                catch (FileFormatException)
                {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.Server_UsersViewModel_ImportErrorFileFormatTitle, Resources.Server_UsersViewModel_ImportErrorFileFormatMessage, Resources.Server_UsersViewModel_ImportErrorFileFormatSolution);
                }
                catch (IOException)
                {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow,
                                                 Resources.ImportCantOpenFileHeader,
                                                 Resources.ImportCantOpenFileMessage,
                                                 Resources.ImportCantOpenFileSolution);
                }
                catch(Exception)
                {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.Server_UsersViewModel_LicenseErrorImportTitle, Resources.Server_UsersViewModel_LicenseErrorImportMessage, Resources.Server_UsersViewModel_LicenseErrorImportHeader);
                }
            }
        }

        /// <summary>
        /// Reads a semicolon-delimited CSV with a header row and imports one user per record. A
        /// failing record is caught on its own and logged as an ImportItem with its row number,
        /// trimmed raw text and error message, and the loop goes on. At the end a report is shown
        /// if any record failed, otherwise an information dialog with the record count.
        /// </summary>
        public void Import(StreamReader stream, IEnumerable<LIFT_GROUP> groups)
        {
            IsBusyWindow.IsBusyForced = true;
            List<ImportItem> importData = new List<ImportItem>();

            using (CsvReader reader = new CsvReader(stream, new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
            {
                reader.Configuration.RegisterClassMap<UserImportMapping>();
                // The first Read plus ReadHeader consume the header row, so the loop below only
                // sees data records and fields can be looked up by column name.
                reader.Read(); reader.ReadHeader();
                while (reader.Read())
                {
                    try
                    {
                        // Password and the SIP columns are read with TryGetField, so files without
                        // those columns still import. The other named columns are required, and a
                        // missing one fails that record.
                        string loginName = reader.GetField<string>("LoginName"); string password = null;
                        reader.TryGetField<string>("Password", out password);
                        string firstName = reader.GetField<string>("FirstName");
                        string surName = reader.GetField<string>("SurName");
                        string desctiption = reader.GetField<string>("Description");
                        string contactNum = reader.GetField<string>("ContactNum");
                        string email = reader.GetField<string>("Email");
                        string company = reader.GetField<string>("Company");
                        // The Role column must match an existing ROLE name exactly; otherwise the
                        // record fails with "Role not found".
                        ROLE role = EntityManagerProxy.Manager.GetRepository<ROLE>().Items.FirstOrDefault(x => x.name == reader.GetField<string>("Role"));
                        if(role == null)
                            throw new Exception("Role not found");

                        string sipServer = null; reader.TryGetField<string>("SIPServer", out sipServer);
                        string sipRegistrar = null; reader.TryGetField<string>("SIPRegistrar", out sipRegistrar);
                        string sipDomain = null; reader.TryGetField<string>("SIPDomain", out sipDomain);
                        string sipUsername = null; reader.TryGetField<string>("SIPUsername", out sipUsername);
                        string sipPassword = null; reader.TryGetField<string>("SIPPassword", out sipPassword);

                        // Login names must be unique across the whole repository, not only among
                        // visible users, so an existing username fails the record as a duplicate.
                        if (_userRepo.Items.Any(x => x.username == loginName))
                            throw new Exception(Resources.ImportDuplicatedRecord);

                        USER user = _userRepo.New();
                        user.username = loginName;
                        // A missing or empty Password column gives the user a fixed initial
                        // password, the same one CreateNewUser assigns.
                        user.password = String.IsNullOrEmpty(password) ? "brilevio" : password;
                        user.firstname = firstName;
                        user.surname = surName;
                        user.description = desctiption;
                        user.tel_num = contactNum;
                        user.email = email;
                        user.company = company;
                        user.role = role;
     
                        // Empty SIP values are skipped, so the new entity keeps whatever SIP
                        // defaults it was created with.
                        if (!String.IsNullOrEmpty(sipServer))
                            user.sip_server = sipServer;
                        if (!String.IsNullOrEmpty(sipRegistrar))
                            user.sip_registrar = sipRegistrar;
                        if (!String.IsNullOrEmpty(sipDomain))
                            user.sip_domain = sipDomain;
                        if (!String.IsNullOrEmpty(sipUsername))
                            user.sip_username = sipUsername;
                        if (!String.IsNullOrEmpty(sipPassword))
                            user.sip_password = sipPassword;
                        
                        // The entity is saved before groups and lifts are attached; a failed save
                        // fails the record with the entity's Error text appended.
                        if (!_userRepo.Save(user))
                            throw new Exception(Resources.ImportCantSave + " " + user.Error);

                        foreach (LIFT_GROUP group in groups)
                        {
                            user.lift_groups.Add(group);
                        }

                        // Lifts are copied and the wrapper is added here only when at least one
                        // group was given. With an empty group list the saved user gets no lifts
                        // and no wrapper from this method.
                        if (user.lift_groups.Count > 0)
                        {
                            foreach (LIFT lift in LoggedUser.User.Lifts)
                            {
                                if (!user.lifts.Contains(lift))
                                    user.lifts.Add(lift);
                            }
                            _usersList.Add(new User(user, User.UserState.Saved));
                        }   
                    }
                    catch (Exception ex)
                    {
                        importData.Add(new ImportItem(reader.Context.Row, reader.Context.RawRecord.Trim(), ex.Message));
                    }

                }

                IsBusyWindow.IsBusyForced = false;
                // Record count reported to the user, taken from the reader's final row counter
                // minus two.
                int numberOfAllRecords = reader.Context.Row - 2;
                if (importData.Count > 0)
                {
                    Messenger.Default.Send(new ShowLiftsImportReportRequest()
                    {
                        Data = importData,
                        NumberOfAllRecords = numberOfAllRecords
                    });
                }
                else
                {
                    if (numberOfAllRecords == 0)
                    {
                        new InformationWindow().ShowDialog(Application.Current.MainWindow, Resources.Import, Resources.ImportInfoMessageNoRecs, "");
                    }
                    else
                    {
                        new InformationWindow().ShowDialog(Application.Current.MainWindow, Resources.Import, String.Format(Resources.ImportInfoMessage, numberOfAllRecords), "");
                    }
                }
            }
        }

        /// <summary>
        /// Exports all users passing the current filter when param is null, otherwise the current
        /// selection, always leaving out a user named "Admin". Rows are written to memory first,
        /// and only then is the save dialog shown, so cancelling the dialog writes nothing.
        /// </summary>
        public void Export(object param)
        {
            UserExportType exportType = _exportContextContent.ExportType;

            List<User> exportedItems = null;
            if (param == null)
                exportedItems = new List<User>(_collViewUsers.Cast<User>());
            else
                exportedItems = new List<User>(SelectedItems.Cast<User>());

            User admin = exportedItems.SingleOrDefault(x => x.Name == "Admin");
            if (admin != null)
                exportedItems.Remove(admin);

            // record export header
            using (MemoryStream memoryStream = new MemoryStream())
            using (StreamWriter streamWriter = new StreamWriter(memoryStream))
            using (StreamReader streamReader = new StreamReader(memoryStream))
            using (CsvWriter csvWriter = new CsvWriter(streamWriter, new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
            {
                csvWriter.Configuration.RegisterClassMap<UserExportMapping>();
                ClassMap classMap = csvWriter.Configuration.Maps[typeof(User)];
                // ExportType is a flag set: each optional column group is written only when its
                // flag is present. Without Sip the five SIP columns are ignored, and without Lifts
                // the Lifts column is ignored.
                if ((exportType & UserExportType.Sip) != UserExportType.Sip)
                {
                    classMap.MemberMaps.Single(x => x.Data.Names.Contains("SIPServer")).Data.Ignore = true;
                    classMap.MemberMaps.Single(x => x.Data.Names.Contains("SIPRegistrar")).Data.Ignore = true;
                    classMap.MemberMaps.Single(x => x.Data.Names.Contains("SIPDomain")).Data.Ignore = true;
                    classMap.MemberMaps.Single(x => x.Data.Names.Contains("SIPUsername")).Data.Ignore = true;
                    classMap.MemberMaps.Single(x => x.Data.Names.Contains("SIPPassword")).Data.Ignore = true;
                }
                if ((exportType & UserExportType.Lifts) != UserExportType.Lifts)
                {
                    MemberMap map = classMap.MemberMaps.Single(x => x.Data.Names.Contains("Lifts"));
                    map.Data.Ignore = true;
                }
                csvWriter.WriteRecords(exportedItems);

                // Flushing and rewinding let streamReader, which shares the same MemoryStream,
                // read back everything written.
                streamWriter.Flush();
                memoryStream.Position = 0;

                try
                {
                    _saveDialog = new SaveFileDialog();
                    _saveDialog.FileName = string.Format("export-{0}-{1}", Resources.ExportUsers, DateTime.Now.ToString("dd-MM-yyyy"));
                    _saveDialog.ValidateNames = true;
                    _saveDialog.OverwritePrompt = true;
                    _saveDialog.Filter = string.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");

                    if (_saveDialog.ShowDialog().Value)
                    {
                        File.WriteAllText(_saveDialog.FileName,
                            streamReader.ReadToEnd(),
                            Encoding.Default);
                        new InformationWindow().ShowDialog(Application.Current.MainWindow, Resources.Export, String.Format(Resources.ExportFinished, exportedItems.Count), "");
                    }
                }
                catch (Exception ex)
                {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.ExportErrorHeader, Resources.ExportErrorMessage, ex.Message);
                }
                finally
                {
                    // Resetting the field re-enables the export command whether the save
                    // succeeded, failed or was cancelled.
                    _saveDialog = null;
                }
            }
        }

        #endregion

        #region can execute command

        /// <summary>
        /// Import and export are allowed for admins or users with the matching right; export is
        /// also blocked while a save dialog from Export is open.
        /// </summary>
        public bool CanImport()
        {
            return (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.ImportUsers);
        }

        public bool CanExport()
        {
            return (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.ExportUsers) && _saveDialog == null;
        }

        /// <summary>
        /// Case-insensitive substring match on the wrapper's Name. An empty or null search string
        /// accepts every item; with a search string, items that are not User wrappers are rejected.
        /// </summary>
        public bool FilterUsers(object item)
        {
            if (!String.IsNullOrEmpty(_filterString))
            {
                User userFilter = item as User;
                if (userFilter != null && userFilter.Name.IndexOf(_filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                else
                    return false;
            }

            return true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Appends idx to name and increases it until no repository user has that username, so with
        /// prefix P and P1 and P2 taken, starting at 1 returns P3. Recursion depth grows by one per
        /// taken name.
        /// </summary>
        private string GetUniqueName(IEnumerable<USER> coll, string name, int idx)
        {
            string newName = name + idx;
            if (coll.Any(x => x.username == newName))
            {
                ++idx;
                newName = GetUniqueName(coll, name, idx);
            }

            return newName;
        }

        /// <summary>
        /// Clears SelectedItems and the IsSelected flag of every wrapper in the full list,
        /// including users hidden by the filter.
        /// </summary>
        private void DeselectAll()
        {
            _selectedItems.Clear();

            foreach (User user in _usersList.Where(x => x.IsSelected))
            {
                user.IsSelected = false;
            }
        }

        #endregion

        #region delete

        /// <summary>
        /// Delete is offered only when something is selected and the focused item is not an
        /// admin-flag user; the cast assumes SelectedItem is a User.
        /// </summary>
        public bool CanDelete()
        {
            return SelectedItems.Count > 0 && SelectedItem != null && !((User)SelectedItem).HasAdminFlag;
        }

        /// <summary>
        /// Removes each non-admin User from the given items, or from the current selection when
        /// items is null. Items that are not User wrappers and admin-flag users are skipped. Each
        /// removal sends a RemoveUserResponse, drops the wrapper and then deletes the entity, so
        /// the repository's Remove event finds no wrapper left to remove.
        /// </summary>
        public void Delete(IEnumerable<IHierarchicalItem> items)
        {
            IsBusyWindow.IsBusyForced = true;
            //To prevent underlying colection changed exception in foreach
            List<IHierarchicalItem> sel = null;
            if (items != null)
                sel = new List<IHierarchicalItem>(items);
            else
                sel = new List<IHierarchicalItem>(SelectedItems);

            foreach (IHierarchicalItem user in sel)
            {
                if (user is User)
                {
                    User userItem = (User)user;
                    if (!userItem.HasAdminFlag)
                    {
                        Messenger.Default.Send<RemoveUserResponse>(new RemoveUserResponse() { user = user as User });
                        _usersList.Remove(userItem);
                        _userRepo.Delete(userItem.UserEntity);
                    }
                }
            }

            // Brings the detail state in line with the selection once the deletions are done.
            SetUserStateView(false);
            IsBusyWindow.IsBusyForced = false;
        }

        #endregion

        #region change views

        /// <summary>
        /// With no selected item the state becomes Unknown. fromView also forces Unknown. Otherwise
        /// the state becomes UserDetail and a UserDetailRequest for the selected user is sent,
        /// which assumes the selected item is a User.
        /// </summary>
        public void SetUserStateView(bool fromView)
        {
            if(!(_selectedItem is IHierarchicalItem))
            {
                UsersStateView = UsersStateEnum.Unknown;
                return;
            }

            if (fromView)
            {
                UsersStateView = UsersStateEnum.Unknown;
            }
            else if (_selectedItem is IHierarchicalItem)
            {
                UsersStateView = UsersStateEnum.UserDetail;
                Messenger.Default.Send(new UserDetailRequest() { Message = (User)_selectedItem });
            }
        }

        #endregion

        /// <summary>
        /// Deselecting before refreshing keeps users that the new filter hides from staying
        /// selected.
        /// </summary>
        public void Search(string searchString)
        {
            DeselectAll();
            _filterString = searchString;
            _collViewUsers.Refresh();
        }

        /// <summary>
        /// Entities the user did not accept in an undo-all are removed through the normal Delete
        /// path; each entry must be castable to IHierarchicalItem.
        /// </summary>
        public override void UndoAllOccured(List<EntityViewModelBase> notAcceptedEntities)
        {
            Delete(notAcceptedEntities.Cast<IHierarchicalItem>());
        }

        #region properties
        public RelayCommand CreateUserRootCmd
        {
            get { return _createUserRootCmd; }
        }

        public RelayCommand DeleteCmd
        {
            get { return _deleteCmd; }
        }

        public RelayCommand ExportCmd
        {
            get { return _exportCmd; }
        }

        public RelayCommand ImportCmd
        {
            get { return _importCmd; }
        }

        public UsersExportContextContent ExportContextContent
        {
            get { return _exportContextContent; }
        }

        public ListCollectionView Users
        {
            get { return _collViewUsers; }
        }

        /// <summary>
        /// Raises the change notification only when the value actually changes.
        /// </summary>
        public UsersStateEnum UsersStateView
        {
            get { return _usersStateView; }
            set
            {
                if (value != _usersStateView)
                {
                    _usersStateView = value;

                    OnPropertyChanged("UsersStateView");
                }
            }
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

            // Every assignment, even of the same item, re-runs SetUserStateView(false), so
            // re-selecting a user sends a new UserDetailRequest.
            set
            {
                _selectedItem = value;
                SetUserStateView(false);
            }
        }


        #endregion
    }

}
