/*
 * Maintains the lift list shown to the logged-in user. It wraps each visible LIFT entity in a Lift
 * object and shows them through a filtered, sorted ListCollectionView, which is flattened into
 * Lifts together with FakeGroupItem headers. It keeps the list in step with repository change
 * events for lifts, user-lift links, group membership and checking calls. It also handles creation
 * through a clip request and response exchanged over the messenger, CSV import and export,
 * deletion of lifts with their tasks and schedulers, and geocoding of changed addresses just
 * before the cache saves. _liftsList, the two hash sets and Lifts must be changed together, which
 * the helpers AddLiftToHashSet, RemoveLiftFromList, AddNewLiftToView and RemoveOldLiftFromView do.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AppLib;
using AppLib.ModalDialogs;
using CsvHelper;
using CsvHelper.Configuration;
using GalaSoft.MvvmLight.Messaging;
using Google.Maps;
using Google.Maps.Geocoding;
using Microsoft.Win32;
using pclibCS;
using pclibCS.Database.Cache;
using pclibCS.External;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib
{
   public class LiftsViewModel : ServerViewModelBase
   {
      #region Типы
      /// <summary>
      /// Chooses how SelectedTreeViewMode groups the collection view: TelNum groups on the property
      /// path TelNum.TelNum, AuthType groups on AuthType, and NoGrouping shows a plain list.
      /// </summary>
      public enum GroupByModeEnum
      {
         NoGrouping, TelNum, AuthType
      }
      /// <summary>
      /// Set by SetLiftStateView: LiftDetail when a Lift is selected and its detail was requested,
      /// Unknown otherwise.
      /// </summary>
      public enum LiftsStateEnum
      {
         Unknown,
         LiftDetail
      }
      #endregion

      #region Fields
      /// <summary>
      /// Repositories are fetched only when EntityManagerProxy.Manager exists, so they stay null
      /// otherwise.
      /// </summary>
      private IEntityRepository<LIFT_TEL_NUM> _liftTelNumRepo;
      private IEntityRepository<LIFT> _liftRepo;
      private IEntityRepository<SCHEDULER> _schedulerRepo;
      private IEntityRepository<TASK> _taskRepo;
      private IEntityRepository<CHECKING_CALL_LAST> _checkCallRepo;
      private IEntityRepository<USER_LIFT> _userLifts;
      private IEntityRepository<LIFT_GROUP_USER> _liftGroupUsers;
      private ObservableCollection<Lift> _liftsList; //коллекция всех лифтов с сервера
      private ObservableCollection<LIFT_TEL_NUM> _liftTelNums;
      /// <summary>
      /// Live items of the CHECKING_CALL_PROCESSOR repository; Import looks processors up here by
      /// name.
      /// </summary>
      private ObservableCollection<CHECKING_CALL_PROCESSOR> _checkCallProcs;
      private RelayCommand _createLiftRootCmd;
      private RelayCommand _deleteCmd;
      private string _filterString;
      private RelayCommand _searchCmd;
      /// <summary>
      /// Non-null only while the export save dialog is open; CanExport uses this to keep a second
      /// export from starting.
      /// </summary>
      private SaveFileDialog _saveDialog;
      private RelayCommand _exportCmd;
      private RelayCommand _importCmd;
      /// <summary>
      /// Supplies ExportType for Export and receives ExportCmd, so the export context menu and the
      /// toolbar share one command.
      /// </summary>
      private LiftsExportContextContent _exportContextContent = null;
      private LiftsStateEnum _liftsStateView;
      private ObservableCollection<IHierarchicalItem> _selectedItems;
      private IHierarchicalItem _selectedItem;
      /// <summary>
      /// Default view over _liftsList that applies FilterLifts, LiftNameComparer and any grouping;
      /// Lifts is rebuilt from it by FillLiftList.
      /// </summary>
      private ListCollectionView _collViewLifts;
      private GroupByModeEnum _selectedTreeViewMode;
      private LiftFuncFilter _selectedLiftFuncFilter;
      private DbCache _dbCache;
      /// <summary>
      /// Mirrors _liftsList for fast lookups, by wrapper here and by entity in _liftEntityHashSet;
      /// both sets are updated only through AddLiftToHashSet and RemoveLiftFromList.
      /// </summary>
      private HashSet<Lift> _liftsHashSet = new HashSet<Lift>();
      private HashSet<LIFT> _liftEntityHashSet = new HashSet<LIFT>();
      /// <summary>
      /// True only while RemoveOldLiftFromView removes an item from Lifts; SetLiftStateView reports
      /// Unknown while it is set.
      /// </summary>
      private bool _deletingLiftFromView;
      /// <summary>
      /// True between the cache's BeforeUndoAll and AfterUndoAll; LiftRepoItems_CollectionChanged
      /// then re-adds lifts even if the user is not linked to them.
      /// </summary>
      private bool _isUndoingAll;
      /// <summary>
      /// Entity whose USER_LIFT link was last removed. When a link to that same entity is added
      /// back, Items_CollectionChanged brings the lift into view and selects it.
      /// </summary>
      private LIFT removed_lift;
      #endregion

      #region Ctors
      /// <summary>
      /// The order matters: InitializeCommands needs _exportContextContent from InitializeMembers,
      /// and InitializeData reads _liftRepo, which InitializeMembers sets.
      /// </summary>
      public LiftsViewModel()
      {
         InitializeMembers();
         InitializeCommands();
         InitializeData();
         InitializeEventSystem();
      }
      
      /// <summary>
      /// Both registrations are removed again in OnDispose.
      /// </summary>
      private void InitializeEventSystem()
      {
         Messenger.Default.Register<DeleteLiftRequest>(this, DeleteLiftFromDbRequest);
         Messenger.Default.Register<ClipResponse>(this, CreateLiftAfterClip);
      }

      /// <summary>
      /// Creates the collections and the filtered, sorted view. It then subscribes to navigation,
      /// cache save and undo events and to repository change events, and OnDispose removes the
      /// navigation, save and repository handlers.
      /// </summary>
      private void InitializeMembers()
      {
         Lifts = new ObservableCollection<IHierarchicalItem>();

         _liftsList = new ObservableCollection<Lift>();
         // Filter and sort are set on the default view, so every binding to _liftsList through
         // CollectionViewSource shares them.
         _collViewLifts = CollectionViewSource.GetDefaultView(_liftsList) as ListCollectionView;
         _collViewLifts.Filter = FilterLifts;
         _collViewLifts.CustomSort = new LiftNameComparer();

         _selectedItems = new ObservableCollection<IHierarchicalItem>();
         _exportContextContent = new LiftsExportContextContent();
         MenuNavigator.NavigatingConcreteEntity += MenuNavigator_NavigatingConcreteEntity;

         if (EntityManagerProxy.Manager != null)
         {
            _liftRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
            _liftRepo.Items.CollectionChanged += LiftRepoItems_CollectionChanged;

            _liftTelNumRepo = EntityManagerProxy.Manager.GetRepository<LIFT_TEL_NUM>();
            _liftTelNums = _liftTelNumRepo.Items;

            _dbCache = DbCache.GetInstance();
            // BeforeSave geocodes lifts whose address changed before the cache writes the changes.
            _dbCache.BeforeSave += BeforeSave;
            _dbCache.AfterUndoAll += _dbCache_AfterUndoAll;
            _dbCache.BeforeUndoAll += _dbCache_BeforeUndoAll;

            _checkCallProcs = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>().Items;
            _schedulerRepo = EntityManagerProxy.Manager.GetRepository<SCHEDULER>();
            _taskRepo = EntityManagerProxy.Manager.GetRepository<TASK>();
            _checkCallRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>();
            _checkCallRepo.Items.CollectionChanged += CheckingCallRepoItems_CollectionChanged;
            _userLifts = EntityManagerProxy.Manager.GetRepository<USER_LIFT>();
            _userLifts.Items.CollectionChanged += Items_CollectionChanged;
            _liftGroupUsers = EntityManagerProxy.Manager.GetRepository<LIFT_GROUP_USER>();
            _liftGroupUsers.Items.CollectionChanged += liftGroupUsers_Items_CollectionChanged;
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
      /// When navigation targets a LIFT, the code finds its wrapper, clears the selection and any
      /// search text so the lift is present in Lifts, and then selects it and asks the view to
      /// scroll it into view. Setting FilterString already runs UpdateSearch through its setter,
      /// and UpdateSearch is then called once more.
      /// </summary>
      private void MenuNavigator_NavigatingConcreteEntity(IEntityBase entity)
      {
         if (entity is LIFT)
         {
            Lift lift = _liftsList.FirstOrDefault(x => x.LiftEntity.Equals(entity));
            if (lift != null)
            {
               DeselectAll();
               if (!string.IsNullOrEmpty(_filterString))
               {
                  FilterString = null;
                  UpdateSearch();
               }
               lift.IsSelected = true;
               Messenger.Default.Send(new BringItemIntoViewRequest { Message = lift, SelectItem = true });
            }
         }
      }

      /// <summary>
      /// Disposes only the Lift items currently in Lifts and skips FakeGroupItem headers. It then
      /// detaches the handlers that InitializeMembers and InitializeEventSystem attached.
      /// </summary>
      protected override void OnDispose()
      {
         base.OnDispose();
         foreach (var item in Lifts)
         {
            if (item is Lift)
               ((Lift)item).Dispose();
         }
         // The repository handlers exist only when the manager was present, and _dbCache being
         // non-null marks that case.
         if (_dbCache != null)
         {
            _dbCache.BeforeSave -= BeforeSave;
            _liftRepo.Items.CollectionChanged -= LiftRepoItems_CollectionChanged;
            _checkCallRepo.Items.CollectionChanged -= CheckingCallRepoItems_CollectionChanged;
            _userLifts.Items.CollectionChanged -= Items_CollectionChanged;
            _liftGroupUsers.Items.CollectionChanged -= liftGroupUsers_Items_CollectionChanged;
         }
         MenuNavigator.NavigatingConcreteEntity -= MenuNavigator_NavigatingConcreteEntity;
         Messenger.Default.Unregister<DeleteLiftRequest>(this, DeleteLiftFromDbRequest);
         Messenger.Default.Unregister<ClipResponse>(this, CreateLiftAfterClip);
      }
      #endregion

      #region Commands

      /// <summary>
      /// Delete(null) makes Delete work on SelectedItems. A null Export parameter exports every
      /// lift passing the current filter, and a non-null one exports only the selection.
      /// </summary>
      private void InitializeCommands()
      {
         _createLiftRootCmd = new RelayCommand
                                 (
                                    param => CreateLift(),
                                    param => CanCreateLift()
                                 );

         _deleteCmd = new RelayCommand
                                 (
                                    param => Delete(null),
                                    param => CanDelete()
                                 );

         _exportCmd = new RelayCommand
                                 (
                                    p => Export(p),
                                    p => CanExport()
                                 );

         _importCmd = new RelayCommand
                                 (
                                    p => Import(),
                                    p => CanImport()
                                 );
         GenerateLiftsCmd = new RelayCommand(param => GenerateLifts());

         _exportContextContent.ExportCmd = _exportCmd;
      }

      /// <summary>
      /// Admins and users with the LiftManagement right see every lift; other users see only lifts
      /// in their User.Lifts. In both branches, entities without a tel_num are left out.
      /// </summary>
      private void InitializeData()
      {
         if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagement)
         {
            foreach (var liftEntity in _liftRepo.Items)
            {
               if (liftEntity.tel_num != null)
               {
                  var newLift = NewLift(liftEntity);
                  _liftsList.Add(newLift);
                  AddLiftToHashSet(liftEntity, newLift);
               }
            }
         }
         else
         {
            foreach (var liftEntity in _liftRepo.Items)
            {
               if (LoggedUser.User.Lifts.Contains(liftEntity)
                  && liftEntity.tel_num != null)
               {
                  var newLift = NewLift(liftEntity);
                  _liftsList.Add(newLift);
                  AddLiftToHashSet(liftEntity, newLift);
               }
            }
         }
      }

      /// <summary>
      /// Handles added and removed LIFT entities. On Add, an entity that already has a wrapper is
      /// skipped. A non-admin who lacks LiftManagement, or who belongs to any lift group, gets the
      /// lift only if it is in User.Lifts, unless an undo-all is running. For example, a non-admin
      /// with LiftManagement and no groups accepts every new lift that has a tel_num. On Remove,
      /// the wrapper is dropped from the list, both sets and the view.
      /// </summary>
      private void LiftRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Add)
         {
            foreach (LIFT lift in e.NewItems)
            {
               //берет только лифты тех групп к которым принадлежит пользователь
               if (_liftsList.Any(x => x.LiftEntity.Equals(lift)) == false)
               {
                  if (LoggedUser.User.IsAdmin == false)
                  {
                     if (LoggedUser.User.Rights.LiftManagement == false || LoggedUser.User.LiftGroups.Count != 0)
                     {
                        if (LoggedUser.User.Lifts.Any(x => x.Equals(lift)) == false && _isUndoingAll == false)
                        {
                           continue;
                        }
                     }
                  }
                  if (lift.tel_num != null)
                  {
                     var newLift = NewLift(lift);
                     _liftsList.Add(newLift);
                     AddLiftToHashSet(lift, newLift);
                     AddNewLiftToView(newLift, false, false);
                  }
               }
            }
         }
         if (e.Action == NotifyCollectionChangedAction.Remove)
         {
            foreach (LIFT lift in e.OldItems)
            {
               var removingLift = _liftsList.SingleOrDefault(x => x.LiftEntity.Equals(lift));
               if (removingLift != null)
               {
                  RemoveLiftFromList(lift, removingLift);
               }
            }
         }
      }
      
      /// <summary>
      /// Only records with a tel num and a time_stamp later than 100 hours before now are used.
      /// Each such record refreshes the last checking call on every lift sharing that LIFT_TEL_NUM
      /// entity. A record stamped 101 hours ago is ignored.
      /// </summary>
      private void CheckingCallRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Add)
         {
            var lastTime = DateTime.Now.AddHours(-100);
            IEnumerable<Lift> lifts;
            foreach (CHECKING_CALL_LAST chc in e.NewItems)
            {
               if (chc.lift_tel_num == null || chc.time_stamp <= lastTime) continue;
               // One tel num can serve several lifts, so all matches are updated, not just the
               // first.
               lifts = _liftsHashSet.Where(x => x.TelNum.LiftTelNumEntity.Equals(chc.lift_tel_num));
               foreach (Lift lift in lifts)
               {
                  lift.UpdateLastCheckingCall();
               }
            }
         }
      }

      /// <summary>
      /// Any group link of the current user that is added or removed makes the code re-check every
      /// lift entity against User.Lifts, adding wrappers that are missing and removing ones the
      /// user no longer has. When the user's last group link is removed, every lift not yet in the
      /// list is added. AddNewLift does not check tel_num here.
      /// </summary>
      private void liftGroupUsers_Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         foreach (LIFT_GROUP_USER item in e.Action == NotifyCollectionChangedAction.Add ? e.NewItems : e.OldItems)
         {
            if (item.user_id == LoggedUser.User.Id) //с сервера пользователю дали новую группу, надо добавить ей лифты
            {
               foreach (LIFT l in _liftRepo.Items)
               {
                  // если лифт есть у пользователя, но нет в списке лифтов модели, то добавить
                  if (LoggedUser.User.Lifts.Contains(l) && _liftEntityHashSet.Contains(l) == false)
                  {
                     AddNewLift(l);
                  }
                  else if (!LoggedUser.User.Lifts.Contains(l) && _liftEntityHashSet.Contains(l))
                  {
                     // если лифта нету у пользователя, но есть в списке лифтов модели, то убрать
                     Lift oldLift = _liftsList.SingleOrDefault(x => x.LiftEntity.Equals(l));
                     RemoveLiftFromList(l, oldLift);
                  }
               }
            }
         }
         // если нет групп или их количество = 0
         if (e.Action == NotifyCollectionChangedAction.Remove)
         {
            foreach (LIFT_GROUP_USER item in e.OldItems)
            {
               if (item.user_id == LoggedUser.User.Id)
               {
                  var groups = _liftGroupUsers.Items.Where(a => a.user_id == LoggedUser.User.Id);
                  if (groups.Count() == 0)
                  {
                     foreach (LIFT lift in _liftRepo.Items)
                     {
                        if (!_liftEntityHashSet.Contains(lift))
                        {
                           AddNewLift(lift);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Handles USER_LIFT link changes for the current user. An added link wraps and shows the
      /// lift if it is not in the list yet, and a removed link removes it. If a link refers to a
      /// lift id missing from the repository, the handler returns and the remaining items in the
      /// event are not processed.
      /// </summary>
      private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         foreach (USER_LIFT item in (e.Action == NotifyCollectionChangedAction.Add ? e.NewItems : e.OldItems))
         {
            LIFT liftModel = _liftRepo.Items.FirstOrDefault(a => a.Id == item.lift_id);
            if (liftModel == null)
            {
               return;
            }
            if (item.user_id == LoggedUser.User.Id)
            {
               if (e.Action == NotifyCollectionChangedAction.Add && !_liftEntityHashSet.Contains(liftModel))
               {
                  var lift = NewLift(liftModel);
                  _liftsList.Add(lift);
                  AddLiftToHashSet(liftModel, lift);
                  // Both flags are true only when the lift being re-linked is the one whose link
                  // was just removed, so that lift is scrolled into view and selected again.
                  AddNewLiftToView(lift, !(removed_lift != liftModel), removed_lift == liftModel);
               }
               else if (e.Action == NotifyCollectionChangedAction.Remove && _liftEntityHashSet.Contains(liftModel))
               {
                  Lift oldLift = _liftsList.SingleOrDefault(x => x.LiftEntity.Equals(liftModel));
                  removed_lift = oldLift.LiftEntity;
                  RemoveLiftFromList(liftModel, oldLift);
               }
            }
         }
      }
      #endregion

      #region CreateLift
      /// <summary>
      /// Creation is disabled while a search string is set, because AddNewLiftToView does not
      /// insert new lifts into Lifts during a search.
      /// </summary>
      public bool CanCreateLift()
      {
         return (string.IsNullOrEmpty(_filterString)
                 && (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagementCreateLift));
      }

      /// <summary>
      /// Users without lift groups always get a clip request. A user with groups may create only if
      /// at least one group has license_intercoms above its current wrapper count. For example,
      /// group A with licence 5 and 5 lifts and group B with licence 3 and 2 lifts allow creation,
      /// because B has room. The lift itself is created later in CreateLiftAfterClip.
      /// </summary>
      public void CreateLift()
      {
         if(LoggedUser.User.LiftGroups.Count > 0)
         {
            ICollection<LIFT_GROUP> l = LoggedUser.User.LiftGroups;
            if (l.Any(x => x.license_intercoms > _liftsList.Count(y => y.LiftGroupEntity != null && y.LiftGroupEntity.Equals(x))) == false)
            {
               ErrorWindow w = new ErrorWindow();
               w.ShowDialog(Application.Current.MainWindow, Resources.Server_LiftsViewModel_LicenseErrorTitle,
                  Resources.Server_LiftsViewModel_LicenseErrorMessage, 
                  Resources.Server_LiftsViewModel_LicenseErrorSolution);
            }
            else
            {
               Messenger.Default.Send(new ClipRequest { Message = ClipMessageType.Create });
            }
         }
         else
         {
            Messenger.Default.Send(new ClipRequest { Message = ClipMessageType.Create });
         }
      }

      /// <summary>
      /// Only Create responses are handled. The new entity takes its tel num from resp.Data and
      /// defaults for the rest: a unique name, an empty lift id, password "2n", an unknown auth
      /// type, and selected state. The wrapper joins the list and sets before the save, and it is
      /// added to the view and selected whatever SaveToRepo returns.
      /// </summary>
      private void CreateLiftAfterClip(ClipResponse resp)
      {
         if (resp.Message == ClipMessageType.Create)
         {
            DeselectAll();
            LIFT newLiftEntity = _liftRepo.New();
            newLiftEntity.tel_num = resp.Data;
            Lift newLift = NewLift(newLiftEntity, true, GetUniqueName(_liftRepo.Items, Resources.Intercom, 1), string.Empty, "2n", GenLIFT_AUTHORIZATION_TYPE.DB_UNKNOWN);
            _liftsList.Add(newLift);
            AddLiftToHashSet(newLiftEntity, newLift);

            // A user with the create right who is not both admin and lift manager gets the new
            // entity added to User.Lifts.
            if (LoggedUser.User.Rights.LiftManagementCreateLift)
            {
               if (!LoggedUser.User.IsAdmin || !LoggedUser.User.Rights.LiftManagement)
               {
                  LoggedUser.User.Lifts.Add(newLift.LiftEntity);
               }
            }

            Predicate<IEntityBase> saveRule = param => _liftRepo.Save(newLiftEntity);
            if (SaveToRepo(newLift, newLiftEntity, saveRule))
            {
               // если у пользователя есть хотя бы одна группа, то запомним её
               if (LoggedUser.User.LiftGroups.Count > 0)
               {
                  newLift.LiftGroupEntity = resp.Group;
               }
            }
            AddNewLiftToView(newLift, true, true);
         }
      }

      /// <summary>
      /// A null argument keeps whatever the Lift constructor took from the entity. IsSelected is
      /// assigned only when it differs from the requested value.
      /// </summary>
      private Lift NewLift(LIFT modelEntity, bool isSelected, string name, string liftId, string password, GenLIFT_AUTHORIZATION_TYPE? type)
      {
         Lift newLift = new Lift(modelEntity);
         if(name != null) newLift.Name = name;
         if(liftId != null) newLift.LiftId = liftId;
         if (newLift.IsSelected != isSelected) newLift.IsSelected = isSelected;
         if (password != null) newLift.Password = password;
         if (type.HasValue) newLift.AuthType = type.Value;
         return newLift;
      }

      /// <summary>
      /// Removes the lift from the list, both sets and the view in one step, so the four
      /// collections stay consistent.
      /// </summary>
      private void RemoveLiftFromList(LIFT l, Lift oldLift)
      {
         _liftsList.Remove(oldLift);
         _liftsHashSet.Remove(oldLift);
         _liftEntityHashSet.Remove(l);
         RemoveOldLiftFromView(oldLift);
      }

      /// <summary>
      /// Wraps and shows a lift without selecting it or scrolling to it, and does not check
      /// tel_num.
      /// </summary>
      private void AddNewLift(LIFT lift)
      {
         var newLift = NewLift(lift);
         _liftsList.Add(newLift);
         AddLiftToHashSet(lift, newLift);
         AddNewLiftToView(newLift, false, false);
      }

      private void AddLiftToHashSet(LIFT l, Lift newLift)
      {
         _liftsHashSet.Add(newLift);
         _liftEntityHashSet.Add(l);
      }

      private Lift NewLift(LIFT modelEntity)
      {
         return NewLift(modelEntity, false, null, null, null, null);
      }
      #endregion

      #region Import
      /// <summary>
      /// Counts data records as all lines minus the header, and throws FileFormatException when
      /// there are none, which shows the format error. A user with groups is refused when every
      /// group's free licences are fewer than the record count. For example, 3 records against
      /// groups with 2 and 1 free slots both fall short. Otherwise the open stream and count go out
      /// in ImportLiftRequest for another handler to use. Users without groups import directly.
      /// </summary>
      public void Import()
      {
         var openFileDialog = new OpenFileDialog();
         openFileDialog.ValidateNames = true;
         openFileDialog.Filter =
             String.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");
         if (openFileDialog.ShowDialog().Value)
         {
            StreamReader stream = null;
            try
            {
               stream = new StreamReader(openFileDialog.FileName, System.Text.Encoding.Default);
               int lines = File.ReadAllLines(openFileDialog.FileName).Length - 1;//вычитаем единицу, так как в этом колличестве строк учтена запись полей
               if (lines < 1) //если в файле нет ниодной записи
               {
                  throw new FileFormatException();
               }
               if (LoggedUser.User.LiftGroups.Count > 0)
               {
                  ICollection<LIFT_GROUP> l = LoggedUser.User.LiftGroups;
                  // Free licences per group are license_intercoms minus the Lift items of that
                  // group currently in Lifts, so the count follows what the view shows.
                  if (l.All(x => x.license_intercoms - Lifts.Count(y => y is Lift && ((Lift)y).LiftGroupEntity != null && ((Lift)y).LiftGroupEntity.Equals(x)) < lines))
                  {
                     throw new Exception();
                  }
                  Messenger.Default.Send(new ImportLiftRequest { Stream = stream, NumberOfLines = lines });
               }
               else
               {
                  Import(stream, LoggedUser.User.LiftGroups);
               }
            }
            catch (FileFormatException)
            {
               ErrorWindow w = new ErrorWindow();
               w.ShowDialog(Application.Current.MainWindow, Resources.Server_LiftsViewModel_ImportErrorFileFormatTitle,
                  Resources.Server_LiftsViewModel_ImportErrorFileFormatMessage, 
                  Resources.Server_LiftsViewModel_ImportErrorFileFormatSolution);
            }
            catch (IOException)
            {
               ErrorWindow w = new ErrorWindow();
               w.ShowDialog(Application.Current.MainWindow, Resources.ImportCantOpenFileHeader, Resources.ImportCantOpenFileMessage, Resources.ImportCantOpenFileSolution);
            }
            catch
            {
               ErrorWindow w = new ErrorWindow();
               w.ShowDialog(Application.Current.MainWindow, Resources.Server_LiftsViewModel_LicenseErrorImportTitle,
                  Resources.Server_LiftsViewModel_LicenseErrorImportMessage,
                  Resources.Server_LiftsViewModel_LicenseErrorImportHeader);
            }
         }
      }

      /// <summary>
      /// Reads a semicolon-delimited CSV by header names and processes each row on its own. A
      /// failing row is recorded with its row number, raw text and message, and the remaining rows
      /// still run. The busy indicator covers the whole read.
      /// </summary>
      public void Import(StreamReader stream, IEnumerable<LIFT_GROUP> groups)
      {
         IsBusyWindow.IsBusyForced = true;
         List<ImportItem> result = new List<ImportItem>();
         using (CsvReader reader = new CsvReader(stream, new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
         {
            reader.Configuration.RegisterClassMap<LiftImportMapping>();
            reader.Read(); reader.ReadHeader();
            while (reader.Read())
            {
               try
               {
                  string telNum = reader.GetField<string>("ContactNum");
                  GenLIFT_TYPE type = reader.GetField<GenLIFT_TYPE>("Type");
                  string name = reader.GetField<string>("Name");
                  string liftId = reader.GetField<string>("IntercomId");
                  string address = reader.GetField<string>("Address");
                  string geocode = null;
                  // Geocode is the only optional column; a missing or empty value leaves the
                  // entity's geocode untouched.
                  reader.TryGetField<string>("Geocode", out geocode);
                  string description = reader.GetField<string>("Description");
                  int checkCallPeriod = reader.GetField<int>("CheckCallPeriodicity");
                  CHECKING_CALL_PROCESSOR checkCall = _checkCallProcs.FirstOrDefault(x => x.name == reader.GetField<string>("CheckCallRespType"));
                  GenALARM_CALL_EVALUATE_TYPE alarmCall = reader.GetField<GenALARM_CALL_EVALUATE_TYPE>("AlarmCallRespType");

                  // A row counts as a duplicate only when an existing lift has the same tel num
                  // and the same non-empty lift id, so rows without a lift id are never rejected
                  // here.
                  if (_liftRepo.Items.AsParallel().Any(x => x.tel_num != null && x.tel_num.tel_num == telNum && string.IsNullOrEmpty(x.lift_id) == false && x.lift_id == liftId))
                  {
                     throw new Exception(SharedStrings.Resources.ImportDuplicatedRecord); //на случай если записи одинаковы, добавлять только одну.
                  }
                  // An existing tel num entity is reused as it is, and that row's check-call and
                  // alarm settings are then ignored. Only a new tel num needs a known
                  // CHECKING_CALL_PROCESSOR name, and that new entity is saved before the lift.
                  LIFT_TEL_NUM liftTelNum = _liftTelNumRepo.Items.AsParallel().SingleOrDefault(x => x.tel_num == telNum);
                  if (liftTelNum == null)
                  {
                     liftTelNum = _liftTelNumRepo.New();
                     liftTelNum.tel_num = telNum;
                     liftTelNum.checking_call_periodicity = checkCallPeriod;
                     if(checkCall == null)
                     {
                        throw new Exception(SharedStrings.Resources.ImportCheckCallRespTypeIsNotSupported);
                     }
                     liftTelNum.lift_checking_call_resp_type = checkCall.name;
                     liftTelNum.lift_alarm_call_resp_type = alarmCall;
                     if (_liftTelNumRepo.Save(liftTelNum) == false)
                     {
                        throw new Exception(SharedStrings.Resources.ImportCantSave + " " + liftTelNum.Error);
                     }
                  }
                  LIFT lift = _liftRepo.New();
                  lift.lift_auth_type = GenLIFT_AUTHORIZATION_TYPE.DB_UNKNOWN;
                  lift.tel_num = liftTelNum;
                  lift.lift_type = type;
                  lift.name = name;
                  lift.lift_id = liftId;
                  lift.address = address;
                  if (!string.IsNullOrEmpty(geocode))
                  {
                     lift.geocode = geocode;
                  }
                  lift.description = description;
                  lift.password = "2n";
                  if (_liftRepo.Save(lift) == false)
                  {
                     throw new Exception(SharedStrings.Resources.ImportCantSave + " " + lift.Error);
                  }
                  // Only a user with groups gets, within this method, the first group's users
                  // linked, the lift placed in the first given group, and a wrapper added to the
                  // list and view.
                  if (LoggedUser.User.LiftGroups.Count > 0)
                  {
                     foreach (USER user in LoggedUser.User.LiftGroups.First().users)
                     {
                        if(!lift.users.Contains(user))
                        {
                           lift.users.Add(user);
                        }
                     }
                     lift.lift_group = groups.First();
                     Lift newLift = NewLift(lift);
                     _liftsList.Add(newLift);
                     AddLiftToHashSet(lift, newLift);
                     AddNewLiftToView(newLift, false, false);
                  }
               }
               catch (Exception e)
               {
                  result.Add(new ImportItem(reader.Context.Row, reader.Context.RawRecord.Trim(), e.Message));
               }
            }
            IsBusyWindow.IsBusyForced = false;
            // The number of records shown in the report and messages comes from the reader's row
            // counter minus two. A value of zero shows the "no records" message instead.
            int count = reader.Context.Row - 2;
            if (result.Count > 0)
            {
               Messenger.Default.Send(new ShowLiftsImportReportRequest { Data = result, NumberOfAllRecords = count });
            }
            else
            {
               if (count == 0)
               {
                  InformationWindow informationWindow = new InformationWindow();
                  informationWindow.ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Import, SharedStrings.Resources.ImportInfoMessageNoRecs, string.Empty);
               }
               else
               {
                  InformationWindow informationWindow = new InformationWindow();
                  informationWindow.ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Import, String.Format(SharedStrings.Resources.ImportInfoMessage, count), string.Empty);
               }
            }
         }
      }

      public bool CanImport()
      {
         return LoggedUser.User.IsAdmin || LoggedUser.User.Rights.ImportLifts;
      }
      #endregion

      #region Export
      /// <summary>
      /// Exports the filtered lifts in view order when param is null, and otherwise the selected
      /// items. The CSV uses ";" and LiftExportMapping. It is written to a memory stream and then
      /// copied to the chosen file.
      /// </summary>
      public void Export(Object param)
      {
         LiftExportType exportType = this._exportContextContent.ExportType;
         List<Lift> Lifts = null;
         if (param == null) // We are in mass export mode
         {
            Lifts = new List<Lift>(_collViewLifts.Cast<Lift>());
         }
            else
         {
            Lifts = new List<Lift>(SelectedItems.Cast<Lift>());
         }
         //отлавливаем лифты с адресом равным null, и geocode выставляем в null
         Lifts.Where(x => string.IsNullOrEmpty(x.Address) && !string.IsNullOrEmpty(x.Geocode)).ToList().ForEach(Lift => Lift.Geocode = null);
         using (MemoryStream stream = new MemoryStream())
         {
            using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.Default))
            {
               using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.Default))
               {
                  using (var csv = new CsvWriter(writer, new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
                  {
                     csv.Configuration.RegisterClassMap<LiftExportMapping>();
                     // When the Users flag is absent from ExportType, the mapped "Users" column is
                     // set to ignored. Single expects exactly one member map with that name.
                     if ((exportType & LiftExportType.Users) != LiftExportType.Users)
                     {
                        //ищем нужную колонку
                        var classMapping = csv.Configuration.Maps[typeof(Lift)];
                        var columnClassMap = classMapping.MemberMaps.Single(x => x.Data.Names.Contains("Users"));
                        // и игнорим её
                        columnClassMap.Data.Ignore = true;
                     }
                     csv.WriteRecords(Lifts);
                     writer.Flush();
                     // After writing, the position sits at the end of the buffer, so without the
                     // rewind ReadToEnd would return an empty string and an empty file would be
                     // saved.
                     stream.Position = 0;//sets position in stream to first byte. DO NOT REMOVE
                     try
                     {
                        _saveDialog = new SaveFileDialog();
                        // The default name is "export-", the export resource text and the current
                        // date as dd-MM-yyyy.
                        _saveDialog.FileName = string.Format("export-{0}-{1}", Resources.ExportLifts, DateTime.Now.ToString("dd-MM-yyyy"));
                        _saveDialog.ValidateNames = true;
                        _saveDialog.OverwritePrompt = true;
                        _saveDialog.Filter =
                            String.Format("{0} (.{1})|*.{2}", "CSV", "csv", "csv");
                        if (_saveDialog.ShowDialog().Value)
                        {
                           File.WriteAllText(_saveDialog.FileName, reader.ReadToEnd(), System.Text.Encoding.Default);
                           InformationWindow informationWindow = new InformationWindow();
                           informationWindow.ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Export, string.Format(SharedStrings.Resources.ExportFinished, Lifts.Count), string.Empty);
                        }
                     }
                     catch (Exception e)
                     {
                        ErrorWindow w = new ErrorWindow();
                        w.ShowDialog(Application.Current.MainWindow, Resources.ExportErrorHeader, Resources.ExportErrorMessage, e.Message);
                     }
                     finally
                     {
                        // Reset in every case so CanExport enables the command again.
                        _saveDialog = null;
                     }
                  }
               }
            }
         }
      }

      public bool CanExport()
      {
         return (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.ExportLifts) && _saveDialog == null;
      }
      #endregion

      #region Filtering, Grouping and Searching
      /// <summary>
      /// Exposes the repository's live collection itself, so bindings see tel num changes directly.
      /// </summary>
      public ObservableCollection<LIFT_TEL_NUM> LiftTelNums
      {
         get { return _liftTelNums; }
      }

      public LiftsStateEnum LiftsStateView
      {
         get { return _liftsStateView; }
         set
         {
            if (value != _liftsStateView)
            {
               _liftsStateView = value;
               OnPropertyChanged("LiftsStateView");
            }
         }
      }



      public ObservableCollection<IHierarchicalItem> SelectedItems
      {
         get { return _selectedItems; }
      }

      /// <summary>
      /// The setter raises no change notification. It always recomputes LiftsStateView, which
      /// requests the detail view when the value is a Lift.
      /// </summary>
      public IHierarchicalItem SelectedItem
      {
         get { return _selectedItem; }
         set
         {
            _selectedItem = value;
            SetLiftStateView(false);
         }
      }

      public ListCollectionView CollViewLifts
      {
         get { return _collViewLifts; }
      }

      /// <summary>
      /// Flat list shown by the tree: FakeGroupItem headers each followed by their lifts.
      /// FillLiftList rebuilds it, and the add and remove helpers change it one item at a time.
      /// </summary>
      public ObservableCollection<IHierarchicalItem> Lifts { get; private set; }

      public GroupByModeEnum SelectedTreeViewMode
      {
         get { return _selectedTreeViewMode; }
         set
         {
            if (value != _selectedTreeViewMode)
            {
               _selectedTreeViewMode = value;
               // DeferRefresh makes the view regroup once, when the block ends, instead of once
               // for each change to GroupDescriptions.
               using (CollViewLifts.DeferRefresh())
               {
                  CollViewLifts.GroupDescriptions.Clear();

                  if (value == GroupByModeEnum.TelNum)
                  {
                     CollViewLifts.GroupDescriptions.Add(new PropertyGroupDescription("TelNum.TelNum"));
                  }
                  else if (value == GroupByModeEnum.AuthType)
                  {
                     CollViewLifts.GroupDescriptions.Add(new PropertyGroupDescription("AuthType"));
                  }
               }

               // Lifts is a copy of the view's contents, so it must be rebuilt after every
               // grouping or filter change.
               FillLiftList();//обновить список для показа

               OnPropertyChanged("SelectedTreeViewMode");
            }
         }
      }

      public IEnumerable<GroupByModeEnum> TreeViewModeCol
      {
         get { return Enum.GetValues(typeof (GroupByModeEnum)).Cast<GroupByModeEnum>(); }
      }

      public LiftFuncFilter SelectedLiftFuncFilter
      {
         get { return _selectedLiftFuncFilter; }
         set
         {
            if (value != _selectedLiftFuncFilter)
            {
               _selectedLiftFuncFilter = value;
               OnPropertyChanged("SelectedLiftFuncFilter");
               // The view is refreshed first so that FillLiftList reads the newly filtered
               // contents.
               _collViewLifts.Refresh();

               FillLiftList();//обновить список для показа
            }
         }
      }

      public IEnumerable<LiftFuncFilter> LiftFuncFilterCol
      {
         get { return Enum.GetValues(typeof (LiftFuncFilter)).Cast<LiftFuncFilter>(); }
      }

      /// <summary>
      /// With a search string, an item passes only if it is a Lift whose Name or TelNum.TelNum
      /// contains the text, ignoring case, and it also meets the function filter. For example, "12"
      /// with FuncFilterFunctional passes "Lift12" only when IsCheckingCallOk is Ok. Without a
      /// search string only the function filter applies, and FuncFilterBoth passes everything.
      /// </summary>
      public bool FilterLifts(Object item)
      {
         var lift = item as Lift;
         //Если выставлена строка для поиска
         if (!string.IsNullOrEmpty(_filterString))
         {
            //Если преобразование в Lift было успешным
            if (lift != null)
            {
               if (lift.Name.IndexOf(_filterString, StringComparison.OrdinalIgnoreCase) >= 0 ||
                   lift.TelNum.TelNum.IndexOf(_filterString, StringComparison.OrdinalIgnoreCase) >= 0)
               {
                  if (_selectedLiftFuncFilter == LiftFuncFilter.FuncFilterBoth ||
                      (_selectedLiftFuncFilter == LiftFuncFilter.FuncFilterFunctional &&
                       lift.IsCheckingCallOk == CheckingCallResult.Ok) ||
                      (_selectedLiftFuncFilter == LiftFuncFilter.FuncFilterFunctionless &&
                       lift.IsCheckingCallOk != CheckingCallResult.Ok))
                  {
                     return true;
                  }
                  return false;
               }
               //если строка поиска не подошла под назвние или tel_num, то фильтр не пройден
               return false;
            }
            //если преобразование в Lift было неуспешным, то фильтр не пройден
            return false;
         }
            //если не выставлена строка для поиска, надо воспользоваться фильтром функциональности лиифта (отсеиваем ненужное)
         else
         {
            if (_selectedLiftFuncFilter != LiftFuncFilter.FuncFilterBoth)
            {
               var liftBase = item as Lift;
               if (_selectedLiftFuncFilter == LiftFuncFilter.FuncFilterFunctional &&
                   liftBase.IsCheckingCallOk != CheckingCallResult.Ok ||
                   _selectedLiftFuncFilter == LiftFuncFilter.FuncFilterFunctionless &&
                   liftBase.IsCheckingCallOk == CheckingCallResult.Ok)
               {
                  return false;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Removes through Delete the entity view models that the base class reports as not accepted
      /// after an undo-all.
      /// </summary>
      public override void UndoAllOccured(List<EntityViewModelBase> notAcceptedEntities)
      {
         Delete(notAcceptedEntities.Cast<IHierarchicalItem>());
      }

      /// <summary>
      /// Changing the text clears the selection, refreshes the view and rebuilds Lifts through
      /// UpdateSearch.
      /// </summary>
      public string FilterString
      {
         get { return _filterString; }
         set
         {
            if (_filterString != value)
            {
               _filterString = value;
               OnPropertyChanged("FilterString");
               UpdateSearch();
            }
         }
      }
      #endregion

      #region Commands

      public RelayCommand CreateLiftRootCmd
      {
         get
         {
            return _createLiftRootCmd;
         }
      }

      public RelayCommand DeleteCmd
      {
         get
         {
            return _deleteCmd;
         }
      }

      public RelayCommand LiveMapCmd { get; set; }

      public RelayCommand SearchCmd
      {
         get
         {
            return _searchCmd;
         }
      }

      public RelayCommand ExportCmd
      {
         get
         {
            return _exportCmd;
         }
      }

      public RelayCommand ImportCmd
      {
         get
         {
            return _importCmd;
         }
      }

      /// <summary>
      /// Runs GenerateLifts, which bulk-creates lifts.
      /// </summary>
      public RelayCommand GenerateLiftsCmd { get; set; }

      public LiftsExportContextContent ExportContextContent
      {
         get
         {
            return this._exportContextContent;
         }
      }
      #endregion

      /// <summary>
      /// The flag is set around the removal so SetLiftStateView shows Unknown if it runs during the
      /// removal.
      /// </summary>
      private void RemoveOldLiftFromView(Lift oldLift)
      {
         _deletingLiftFromView = true;
         Lifts.Remove(oldLift);
         _deletingLiftFromView = false;
      }

      /// <summary>
      /// Inserts a lift into Lifts directly, without FilterLifts or the sort, so it stays where it
      /// is put until the next FillLiftList. Lifts already present are not added again.
      /// </summary>
      private void AddNewLiftToView(Lift newLift, bool userInput, bool select)
      {
         if (!string.IsNullOrEmpty(_filterString))
         {
            //не добавляем новый лифт, если есть фильтр, первый раз просто создаем лифт, новый будет добавлен в ините_комплит
            return;
         }
         if (!Lifts.AsParallel().Any(x => x.Equals(newLift)))
         {
            // A new lift goes right after the "not sorted" header, so the newest appears first.
            // For example, [Group A, l1, NotSorted, l2] becomes [Group A, l1, NotSorted, new, l2].
            // If no such header exists, one is appended to the end and the lift follows it.
            var notSortedGroup =
               Lifts.AsParallel()
                  .FirstOrDefault(x => x is FakeGroupItem && ((FakeGroupItem) x).IsNotSortedGroup);
            if (notSortedGroup != null)
            {
               int notSortedIdx = Lifts.IndexOf(notSortedGroup);
               Lifts.Insert(++notSortedIdx, newLift);
            }
            else
            {
               Lifts.Add(new FakeGroupItem(Resources.NotSorted) {IsNotSortedGroup = true});
               Lifts.Add(newLift);
            }
         }
         // Only when userInput is true is the lift scrolled into view, and select decides whether
         // it is also selected.
         if (userInput)
            Messenger.Default.Send(new BringItemIntoViewRequest {Message = newLift, SelectItem = select});
      }

      /// <summary>
      /// Looks among the pending changes for updates to the LIFT address column. A lift with a
      /// non-empty address is geocoded, with each Id taken once. A lift with an empty address has
      /// its Geocode cleared, as does a repeated or unmatched entry. Geocoding runs synchronously
      /// inside this hook, and the method always returns true, so the save always goes ahead.
      /// </summary>
      private bool BeforeSave(List<CRUDAction> changes)
      {
         List<Lift> liftsWithAddress = new List<Lift>();
         List<Lift> liftsWithoutAddress = new List<Lift>();
         foreach (var action in changes)
         {
            if (action.ActionType == ELnCRUDType.Update && action.TableId == GenTABLE_TYPE.LIFT && action.Column == "address")
            {
               Lift lift = _liftsList.FirstOrDefault(x => x.Id == action.Row.id);
               if (lift != null && !liftsWithAddress.Any(x => x.Id == lift.Id) && !String.IsNullOrEmpty(lift.Address))
               {
                  liftsWithAddress.Add(lift);
               }
               else
               {
                  liftsWithoutAddress.Add(lift);
               }
            }
         }
         // A repeated Id with an address is cleared here first and then set again by
         // SetNewGeocode.
         foreach (var item in liftsWithoutAddress)
         {
            if (item != null && !String.IsNullOrEmpty(item.Geocode))
            {
               item.Geocode = null;
            }
         }
         SetNewGeocode(liftsWithAddress, 0);
         return true;
      }

      /// <summary>
      /// Creates and saves 500 lifts named "pica" followed by a random number from 1 to 99, so
      /// names repeat. Each has password "2n" and no tel num, and each is linked to the user named
      /// "User1" when one exists. InitializeData and LiftRepoItems_CollectionChanged skip entities
      /// without a tel_num, so these get no wrapper there.
      /// </summary>
      private void GenerateLifts()
      {
         Random random = new Random();
         int Id = _liftRepo.Items.Count + 1;
         for (int idx = 1; idx < 501 ; idx++)
         {
            Id = random.Next(1, 100);
            LIFT lift = _liftRepo.New();
            lift.name = "pica" + Id;
            lift.password = "2n";
            lift.tel_num = null;
            _liftRepo.Save(lift);
            USER user = EntityManagerProxy.Manager.GetRepository<USER>().Items.FirstOrDefault(x => x.username == "User1");
            if (user != null)
            {
               lift.users.Add(user);
            }
         }
      }

      /// <summary>
      /// Appends increasing numbers until a name is free. For example, with "X1" and "X2" taken and
      /// idx 1, it returns "X3". Each taken name adds one level of recursion.
      /// </summary>
      private string GetUniqueName(IEnumerable<LIFT> coll, string name, int idx)
      {
         string newName = name + idx.ToString();
         // Если есть уже лифт с таким именем, рекурсивно вызываем себя дальше
         if (coll.Any(x => x.name == newName))
         {
            idx++;
            newName = GetUniqueName(coll, name, idx);
         }
         return newName;
      }

      /// <summary>
      /// Clears IsSelected on every wrapper in _liftsList, including hidden ones, and then empties
      /// SelectedItems.
      /// </summary>
      private void DeselectAll()
      {
         foreach (Lift x in _liftsList.Where(x => x.IsSelected))
         {
            x.IsSelected = false;
         }
         _selectedItems.Clear();
      }

      #region Deleting

      public bool CanDelete()
      {
         return (SelectedItems.Count > 0)
                && (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagementDeleteLift);
      }

      /// <summary>
      /// Wraps the single lift from the request in a list, so the normal Delete path handles it.
      /// </summary>
      public void DeleteLiftFromDbRequest(DeleteLiftRequest req)
      {
         List<IHierarchicalItem> list = new List<IHierarchicalItem>();
         list.Add(req.Message);
         Delete(list);
      }
      /// <summary>
      /// Works on a copy of the given items, or of SelectedItems when null, so the loop does not
      /// depend on those collections while deleting. Deleting more than 20 items turns on the busy
      /// indicator. FakeGroupItem entries are ignored.
      /// </summary>
      public void Delete(IEnumerable<IHierarchicalItem> items)
      {
         List<IHierarchicalItem> selectedItems = null;
         if (items != null)
         {
            selectedItems = new List<IHierarchicalItem>(items);
         }
         else
         {
            selectedItems = new List<IHierarchicalItem>(SelectedItems);
         }
         if (selectedItems.Count > 20)
         {
            IsBusyWindow.IsBusyForced = true;
         }
         foreach (var item in selectedItems)
         {
            if (item is Lift)
            {
               SCHEDULER sched = null;
               // The task is matched by tel num text, so a task belonging to a shared tel num is
               // removed together with the first of its lifts. The scheduler that refers to the
               // task is removed with it.
               var liftTask = _taskRepo.Items.AsParallel().FirstOrDefault(x => x.strpar1 == ((Lift)item).TelNum.TelNum);
               if (liftTask != null)
               {
                  sched = _schedulerRepo.Items.AsParallel().FirstOrDefault(x => x.task == liftTask);
                  _taskRepo.Delete(liftTask);
                  if (sched != null)
                  {
                     _schedulerRepo.Delete(sched);
                  }
               }
               _liftRepo.Delete(((Lift)item).LiftEntity);
               // This check runs after the lift entity is deleted. It deletes the tel num entity
               // only when no wrapper left in _liftsList uses it, so it relies on the deleted
               // lift's wrapper having already left the list through
               // LiftRepoItems_CollectionChanged.
               if (!_liftsList.AsParallel().Any(x => x.TelNum.LiftTelNumEntity.Equals(((Lift)item).TelNum.LiftTelNumEntity)))
               {
                  _liftTelNumRepo.Delete(((Lift)item).TelNum.LiftTelNumEntity);
               }
            }
         }
         IsBusyWindow.IsBusyForced = false;
         SetLiftStateView(false);
      }
      #endregion

      /// <summary>
      /// Reports Unknown when nothing is selected, while a lift is being removed from the view, or
      /// when called with fromView set. Only a Lift selection switches to LiftDetail and sends
      /// LiftDetailRequest. Any other item leaves the state unchanged.
      /// </summary>
      public void SetLiftStateView(bool fromView)
      {
         if (_selectedItem == null || _deletingLiftFromView)
         {
            LiftsStateView = LiftsStateEnum.Unknown;
            return;
         }
         if (fromView)
         {
            LiftsStateView = LiftsStateEnum.Unknown;
            return;
         }
         if (_selectedItem is Lift)
         {
            LiftsStateView = LiftsStateEnum.LiftDetail;
            Messenger.Default.Send(new LiftDetailRequest { Message = (Lift)_selectedItem });
         }
      }

      /// <summary>
      /// The selection is cleared first because the refreshed view may no longer contain the
      /// selected lifts.
      /// </summary>
      private void UpdateSearch()
      {
         DeselectAll();
         _collViewLifts.Refresh();
         FillLiftList();//обновить список для показа
      }

      /// <summary>
      /// Rebuilds Lifts from the collection view. In grouped mode, each group with more than one
      /// lift gets its own header followed by its lifts, and lifts from single-item groups are
      /// gathered under one OneLiftGroup header at the end. For example, tel A with 3 lifts and
      /// tels B and C with one each give [A, three lifts, OneLiftGroup, B lift, C lift]. Without
      /// grouping, the filtered and sorted lifts are added in order.
      /// </summary>
      private void FillLiftList()
      {
         Lifts.Clear();
         if (_selectedTreeViewMode != GroupByModeEnum.NoGrouping)
         {
            var notGrouped = new List<Lift>();
            FakeGroupItem tmpGroup;
            foreach (CollectionViewGroup group in _collViewLifts.Groups)
            {
               if (group.ItemCount > 1)
               {
                  tmpGroup = new FakeGroupItem(group.Name != null ? group.Name.ToString() : null);
                  Lifts.Add(tmpGroup);
                  foreach (Lift item in group.Items)
                  {
                     Lifts.Add(item);
                  }
               }
               else
               {
                  notGrouped.AddRange(group.Items.Cast<Lift>());
               }
            }
            if (notGrouped.Count > 0)
            {
               var oneLift = new FakeGroupItem(Resources.OneLiftGroup);
               Lifts.Add(oneLift);
               foreach (Lift item in notGrouped)
               {
                  Lifts.Add(item);
               }
            }
         }
         else
         {
            foreach (Lift lift in _collViewLifts)
               Lifts.Add(lift);
         }
      }

      #region Geocode
      /// <summary>
      /// Geocodes each address with the Google geocoding service. An Ok status stores the first
      /// result's location as a string, an exception clears Geocode, and other statuses leave it
      /// unchanged. Lifts refused with OverQueryLimit are retried at once in a recursive round,
      /// with no delay. Starting from 0, a lift refused every time is tried 11 times, and after the
      /// round with counter 10 its Geocode is set to null.
      /// </summary>
      private void SetNewGeocode(List<Lift> lifts, int cycleCounter)
      {
         List<Lift> liftsToRepeat = new List<Lift>();
         foreach (var item in lifts)
         {
            try
            {
               GeocodingRequest request = new GeocodingRequest();
               request.Address = item.Address;
               request.Sensor = false;
               GeocodeResponse response = new GeocodingService().GetResponse(request);
               if (response.Status == ServiceResponseStatus.Ok)
               {
                  var result = response.Results.FirstOrDefault();
                  if (response != null)
                  {
                     item.Geocode = result.Geometry.Location.ToString();
                  }
               }
               else if (response.Status == ServiceResponseStatus.OverQueryLimit)
               {
                  liftsToRepeat.Add(item);
               }
            }
            catch
            {
               item.Geocode = null;
            }
         }
         if (liftsToRepeat.Count > 0 && cycleCounter < 10)
         {
            SetNewGeocode(liftsToRepeat, ++cycleCounter);
         }
         else if (liftsToRepeat.Count > 0 && cycleCounter > 9)
         {
            foreach (var item in liftsToRepeat)
            {
               item.Geocode = null;
            }
         }
      }

      #endregion
   }
}
