/*
 * Keeps a process-wide in-memory copy of the generated database tables, together with an ordered
 * queue of the user's create, update and delete actions, and moves data between that copy and the
 * remote host. Reads start a Sequence holding a GetItem or GetList transaction. The returned rows
 * are merged into the tables without overwriting columns the user has queued changes for, and
 * remote change notices trigger such reads or local removals. Save can first run registered
 * before-save transactions. It then collapses repeated column updates, sends the non-error actions
 * in one Save transaction, rewrites local ids and references from the results by position and
 * clears the queue. UndoAll reverts the queue newest-first on a thread pool thread and reports
 * each reverted row through a callback, while column errors, attribute-based column metadata and
 * TablesChanged events for mappers are kept alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using pclibCS.Database.Model;
using pclibCS.Protocol;
using External = pclibCS.External;
using pclibCS.Database.Cache.Attributes;
using SharedStrings;
using NLog.Core;

namespace pclibCS.Database.Cache
{
    using Generated = pclibCS.Generated.GeneratedTables;
    /// <summary>
    /// Represents the main working class of whole dll. Each access to the database is some way
    /// connected with this class. The class takes care about all reads, writes, saves and so on. It is
    /// also designed to be a singleton which means that its instance can be accessed once it is created.
    /// All higher levels of program using pclibCS dll uses mapping from this database cache to their
    /// internal data types usually in the form of classes.
    /// </summary>
    public class DbCache
    {
        #region Static members

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ids handed out by GetId start here, so an id at or above 2147483648 belongs to a row
        /// created locally and not yet saved. Read refuses such ids, and a successful save resets
        /// the counter back to this value.
        /// </summary>
        private const uint GeneratedIdStart = 0x80000000;
        /// <summary>
        /// Set by GetInstance and cleared by ClearInstance; the next GetInstance call after
        /// clearing builds a new cache with an empty queue and no errors.
        /// </summary>
        private static DbCache _instance;

        #endregion // Static members

        #region Public members

        /// <summary>
        /// Clear instance of the class.
        /// </summary>
        public void ClearInstance()
        {
            logger.Debug("Clearing instance of the DbCache class.");
            // The mapper is detached before the instance is dropped, so the old instance no longer
            // forwards table changes to it.
            UnsetDbMapper();
            DbCache._instance = null;
        }

        /// <summary>
        /// This event is raised for each cell edited by the user and added to the cache.
        /// It can be used for example for the validations of the actions created by user.
        /// If the event handler returns true the action is added to the cache. If it is returned
        /// false the action is not added to the database cache.
        /// </summary>
        public event BeforeSaveDel BeforeSave;

        /// <summary>
        /// TablesChangedNotification ignores notices for a table whose flag is false. The
        /// constructor sets every table to true.
        /// </summary>
        public void SetNotificationToTable(Generated.GenTABLE_TYPE tableId, bool value)
        {
            Generated.GetInstance().NotifiedTables[tableId] = value;
        }
        /// <summary>
        /// This event is raised when all modifications of the database by the remote host for one save request
        /// are done. For more information about save os the database read the protocol documentation.
        /// </summary>
        public event Action<bool> AfterSave;

        /// <summary>
        /// Subscribes the mapper's handler, so every ChangedRow list raised by reads, deletes, Init
        /// and undo reaches it; UnsetDbMapper removes it again.
        /// </summary>
        public void SetDbMapper(ModelMapper mapper)
        {
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            this._mapper = mapper;
            TablesChanged += new TablesChangedEventHandler(this._mapper.TablesChanged);
        }

        /// <summary>
        /// Applies change notices from the remote host one by one, for tables whose notification
        /// flag is on. Creates and updates trigger a single-row read whose result is merged by
        /// UpdateTablesAfterRead, while deletes remove the row locally at once.
        /// </summary>
        public void TablesChangedNotification(External.ELnNotifyResult[] notifications)
        {
            foreach (External.ELnNotifyResult notification in notifications)
            {
                if (Generated.GetInstance().NotifiedTables[notification.TableId])
                {
                    switch (notification.ActionType)
                    {
                        case External.ELnCRUDType.Create:
                            RowId r = new RowId(){Id = notification.RowId,TableId=notification.TableId};
                            // No callback and no busy indicator, so the read result reaches
                            // listeners only through TablesChanged.
                            Read(null, r, false);
                            break;
                        case External.ELnCRUDType.Delete:
                            RowId rowId = new RowId() { Id = notification.RowId, TableId = notification.TableId };
                            // Raises the Delete change while the row is still cached, so listeners
                            // still see it, then removes the row and its errors.
                            UpdateTablesAfterRead(rowId);
                            // Queued user actions on the deleted row would refer to a row the host
                            // no longer has, so they are dropped from the queue.
                            CheckQueueAfterDelete(rowId);
                            break;
                        case External.ELnCRUDType.Update:
                            RowId rowId2 = new RowId() { Id = notification.RowId, TableId = notification.TableId };
                            Read(null, rowId2, false);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This event is raised when the whole database cache is undone. it can be used for example
        /// in the mappers that maps all the data from teh database cache into another containers. 
        /// When this event is raised the whole cache is cleared and so the mappers have to be prepared.
        /// </summary>
        public event Action BeforeUndoAll;

        /// <summary>
        /// This event is raised when the undo all process is finished.
        /// </summary>
        public event Action AfterUndoAll;

        /// <summary>
        /// A handler returning false stops SaveDb from sending anything. With several handlers
        /// attached, the multicast call yields only the last handler's result.
        /// </summary>
        public delegate bool BeforeSaveDel(List<CRUDAction> changes);

        /// <summary>
        /// True from the moment Save is called until the save or before-save sequence ends, or
        /// until SaveDb finds nothing to send. AddCRUDAction refuses new actions meanwhile.
        /// </summary>
        public bool IsSaving
        {
            get
            {
                return _saving;
            }
        }

        /// <summary>
        /// Creates or gets instance of the database cache.
        /// </summary>
        /// <returns></returns>
        public static DbCache GetInstance()
        {
            logger.Debug("Getting instance of the DbCache class.");
            // Lazily creates the single instance. The constructor builds the reference and column
            // tables by reflection, so the first call does that work.
            return _instance == null ? (_instance = new DbCache()) : (_instance);
        }

        /// <summary>
        /// Read, AddCRUDAction, AddRow and RemoveRow do nothing and return false while this is
        /// false.
        /// </summary>
        public bool IsConnected { get; set; }

        #endregion // Public members

        #region Internal members

        /// <summary>
        /// Raised with lists of ChangedRow from Init, reads, remote deletes and undo; SetDbMapper
        /// attaches the mapper here.
        /// </summary>
        internal event TablesChangedEventHandler TablesChanged;

        /// <summary>
        /// Raised by SaveSequenceDone when the host rejects an action, with the row, a column name
        /// and the host's error text.
        /// </summary>
        internal event Action<Generated.GenTableBase, String, String> RowError;

        /// <summary>
        /// Starts an asynchronous read and returns true once it has started. The sequence is
        /// registered with the callback in _runningTransactions, so ReadSequenceDone can merge the
        /// rows and then call the callback with them, or with null if the sequence failed.
        /// </summary>
        internal bool Read(Action<Generated.GenTableBase[]> done, RowId rowId, bool busy)
        {
            if (!IsConnected)
            {
                return false;
            }
            // we could not read generated rows
            if (rowId.Id >= GeneratedIdStart)
            {
                return false;
            }
            Sequence sequnce = new Sequence(false, ReadSequenceDone);
            // we need to set busy in the special request
            sequnce.RunBusyIndicator = busy;
            // Registered before Start, so the entry exists when ReadSequenceDone looks this
            // sequence up.
            _runningTransactions.Add(sequnce, done);

            // Id 0 means the whole table: RowId{TableId=t, Id=0} sends GetList(t), while Id=42
            // sends GetItem(t, 42).
            if (rowId.Id == 0)
            {
                sequnce.Add(new GetList(rowId.TableId));
            }
            else
            {
                sequnce.Add(new GetItem(rowId.TableId, rowId.Id));
            }
            sequnce.Start();
            return true;
        }

        /// <summary>
        /// Returns the cached row object itself, or null when the table holds no row with that id.
        /// </summary>
        internal Generated.GenTableBase GetRow(RowId rowId)
        {
            if (!Generated.GetInstance().Tables[rowId.TableId].ContainsKey(rowId.Id))
            {
                return null;
            }
            return Generated.GetInstance().Tables[rowId.TableId][rowId.Id];
        }

        /// <summary>
        /// Queues a user action in order and notifies UserAtomicCacheChange listeners. Refusing
        /// actions while saving keeps _changes unchanged between building the Save payload and
        /// matching the host's results to the queue by position.
        /// </summary>
        internal bool AddCRUDAction(CRUDAction action)
        {
            if (!IsConnected)
            {
                return false;
            }
            if (_saving)
            {
                return false;
            }
            _changes.Add(action);
            if (UserAtomicCacheChange != null)
            {
                UserAtomicCacheChange(action);
            }
            return true;
        }

        /// <summary>
        /// Error actions sit in the queue and are undone with the rest of it, but SaveDb leaves
        /// them out of the payload and the result matching skips them.
        /// </summary>
        internal void AddErrorTemporaryCRUDAction(CRUDAction action)
        {
            action.ContainsError = true;
            _changes.Add(action);
        }

        internal bool AddRow(Generated.GenTableBase row)
        {
            if (!IsConnected)
            {
                return false;
            }
            Generated.GetInstance().AddRow(row);
            return true;
        }

        /// <summary>
        /// Removing a row also discards any column errors recorded for it, which may raise
        /// HasErrorsChanged.
        /// </summary>
        internal bool RemoveRow(Generated.GenTableBase row)
        {
            if (!IsConnected)
            {
                return false;
            }
            Generated.GetInstance().RemoveRow(row);
            RemoveRowErrors(row);
            return true;
        }

        /// <summary>
        /// Uses reflection to scan every row of the row's table and checks whether another row
        /// already holds newValue in the given column. When the new value is a string, stored byte
        /// arrays are decoded to strings so the two can be compared.
        /// </summary>
        internal bool ValueAlreadyExists(Generated.GenTableBase row, string column, object newValue)
        {
            var rows = Generated.GetInstance().Tables[Generated.GetInstance().TableTypesReverse[row.GetType()]];
            FieldInfo fieldInfo = row.GetType().GetField(column);
            foreach (var r in rows)
            {
                object value = fieldInfo.GetValue(r.Value);
                if (newValue is string && value != null && value is byte[])
                {
                    value = ModelMapper.GetEncodedString((byte[])value);
                }
                // A stored null matches a null new value at once, without the different-row check
                // applied below.
                if (value == null && newValue == null)
                {
                    return true;
                }
                else if (value == null || newValue == null)
                {
                    continue;
                }
                if (value.Equals(newValue))
                {
                    // This is a reference comparison, so the row being edited is not counted as a
                    // duplicate of itself.
                    if (r.Value != row)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads metadata built by BuildInfoAboutTables, with the row's runtime type selecting the
        /// table; an unknown column name throws KeyNotFoundException from the dictionary.
        /// </summary>
        internal ColumnInfo GetColumnInfo(Generated.GenTableBase row, string column)
        {
            return _infoAboutTables[Generated.GetInstance().TableTypesReverse[row.GetType()]][column];
        }

        /// <summary>
        /// Post-increment: the first call after a reset returns 2147483648, the next 2147483649,
        /// and so on until SaveSequenceDone resets the counter after a successful save.
        /// </summary>
        internal uint GetId()
        {
            return _generatedIds++;
        }

        /// <summary>
        /// Records a validation error on one column of a row, but only for rows already in the
        /// cache. The first error for a row creates its RowError and raises HasErrorsChanged. Each
        /// column gets one temporary Update action, flagged as erroneous, which carries origRow so
        /// undo can restore the old value.
        /// </summary>
        internal void AddColumnError(Generated.GenTableBase row, Generated.GenTableBase origRow, string column)
        {
            if (Generated.GetInstance().Tables[Generated.GetInstance().TableTypesReverse[row.GetType()]].ContainsKey(row.id))
            {
                if (!_errors.ContainsKey(row))
                {
                    _errors.Add(row, new RowError(row));
                    ErrorsChanged();
                }
                RowError rowError = _errors[row];
                if (!rowError.ContainsColumn(column))
                {
                    CRUDAction action = new CRUDAction(External.ELnCRUDType.Update, row, origRow, Generated.GetInstance().TableTypesReverse[origRow.GetType()], column);
                    AddErrorTemporaryCRUDAction(action);
                    rowError.AddColumn(column, action);
                }
            }
        }

        /// <summary>
        /// Clears one column's error and unflags its temporary action, so that action is sent with
        /// the next save. Returns true only when this was the row's last error column and the whole
        /// row entry was removed.
        /// </summary>
        internal bool RemoveColumnError(Generated.GenTableBase row, string column)
        {
            RowError rowError = null;
            bool rowErrorRemoved = false;
            _errors.TryGetValue(row, out rowError);
            if (rowError != null && rowError.ContainsColumn(column))
            {
                CRUDAction action = rowError.RemoveColumn(column);
                if (action != null)
                {
                    action.ContainsError = false;
                }
                if (rowError.GetColumnsCount() == 0)
                {
                    _errors.Remove(row);
                    rowErrorRemoved = true;
                    ErrorsChanged();
                }
            }
            return rowErrorRemoved;            
        }

        /// <summary>
        /// Drops all errors of the row at once and leaves the flags on their queued actions
        /// unchanged.
        /// </summary>
        internal void RemoveRowErrors(Generated.GenTableBase row)
        {
            RowError rowError = null;
            _errors.TryGetValue(row, out rowError);
            if (rowError != null)
            {
                _errors.Remove(row);
                ErrorsChanged();
            }
        }

        /// <summary>
        /// Announces every cached row as a Create change, one TablesChanged event per non-empty
        /// table, which lets a listener attached later build its view from what is already cached.
        /// </summary>
        internal void Init()
        {
            for (int i = (int)Generated.GenTABLE_TYPE.PARAM; i < (int)Generated.GenTABLE_TYPE.MAX; i++)
            {
                var elements = Generated.GetInstance().Tables[(Generated.GenTABLE_TYPE)i];
                List<ChangedRow> changedRows = new List<ChangedRow>();
                foreach (var r in elements.Keys)
                {
                    changedRows.Add(new ChangedRow()
                        {ActionType = External.ELnCRUDType.Create, TableId = (Generated.GenTABLE_TYPE)i, Row = elements[r]});
                }
                if (changedRows.Count > 0)
                {
                    OnTablesChanged(changedRows);
                }
            }
        }

        /// <summary>
        /// Passes true while at least one row error remains.
        /// </summary>
        private void ErrorsChanged()
        {
            if (HasErrorsChanged != null)
            {
                HasErrorsChanged(_errors.Count > 0);
            }
        }


        /// <summary>
        /// Counts rows the user started but has not yet accepted or cancelled. DbAllChangesAreOk,
        /// and so CanSave, stays false until the count is back at zero. Cancel and accept both
        /// decrement it, and UndoTables resets it to zero.
        /// </summary>
        internal void NewRowCreatedByUser()
        {
            _createdButNotAcceptedRows++;
        }

        internal void NewRowCanceledByUser()
        {
            _createdButNotAcceptedRows--;
        }

        internal void NewRowAcceptedByUser()
        {
            _createdButNotAcceptedRows--;
        }

        #endregion // Internal members

        #region Private members

        /// <summary>
        /// Sets up the empty queue, error and transaction tables, resets the id counter and reads
        /// table metadata from the generated types by reflection.
        /// </summary>
        private DbCache()
        {
            _changes = new List<CRUDAction>();
            _errors = new Dictionary<Generated.GenTableBase, RowError>();
            _createdButNotAcceptedRows = 0;
            _runningTransactions = new Dictionary<TransactionCollBase, Action<Generated.GenTableBase[]>>();
            _references = new Dictionary<Generated.GenTABLE_TYPE, List<Reference>>();
            _infoAboutTables = new Dictionary<Generated.GenTABLE_TYPE, Dictionary<string, ColumnInfo>>();
            _saving = false;
            InitGeneratedIds();
            BuildReferences();
            // StashPreviousUpdates looks up column info for every queued update, so this table has
            // to exist before any save.
            BuildInfoAboutTables();
            _beforeSaveTransactions = new List<Transaction>();
            // Notifications start enabled for every table, counting from index zero up to MAX.
            for (int tableId = 0; tableId < (int)Generated.GenTABLE_TYPE.MAX; tableId++)
            {
                SetNotificationToTable((Generated.GenTABLE_TYPE)tableId, true);
            }
        }

        /// <summary>
        /// Unsubscribes the mapper's handler when any handler is attached, then forgets the mapper.
        /// </summary>
        private void UnsetDbMapper()
        {
            if (TablesChanged != null)
            {
                TablesChanged -= this._mapper.TablesChanged;
            }
            _mapper = null;
        }

        private void OnTablesChanged(List<ChangedRow> changedRows)
        {
            if (TablesChanged != null)
            {
                TablesChanged(new TablesChangedEventArgs(changedRows));
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited. With matches at 1
        /// and 3, index 3 is removed first and index 1 still points at the same action.
        /// </summary>
        private void CheckQueueAfterDelete(RowId id)
        {
            for (int i = _changes.Count - 1; i > -1; i--)
            {
                CRUDAction change = _changes[i];
                if (change.TableId == id.TableId && change.Row.id == id.Id)
                {
                    _changes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Lists the columns the user has queued updates for on this row and reports a queued
        /// delete through wasDeleted. UpdateTablesAfterRead uses both so that data read from the
        /// host neither overwrites local edits nor brings back a row the user deleted. A column
        /// updated twice appears twice in the list.
        /// </summary>
        private List<string> CheckQueueAfterUpdate(RowId id, out bool wasDeleted)
        {
            List<string> changed = new List<string>();
            wasDeleted = false;
            for (int i = 0; i < _changes.Count; i++)
            {
                if (_changes[i].TableId == id.TableId && _changes[i].Row.id == id.Id)
                {
                    if (_changes[i].ActionType == External.ELnCRUDType.Update)
                    {
                        changed.Add(_changes[i].Column);
                    }
                    else if (_changes[i].ActionType == External.ELnCRUDType.Delete)
                    {
                        wasDeleted = true;
                    }
                }
            }
            return changed;
        }

        private void InitGeneratedIds()
        {
            _generatedIds = GeneratedIdStart;
        }

        /// <summary>
        /// Keeps only the newest Update for each combination of table, row id and non-reference
        /// column, so the host gets one update per column. For example, [U(t,5,name), C(t,9),
        /// U(t,5,name)] becomes [C(t,9), U(t,5,name)].
        /// </summary>
        private void StashPreviousUpdates()
        {
            //in this function we try to find if there is some column that was modified more than times in te queue
            // and remove all the previous ones.
            for (int i = _changes.Count - 1; i > -1; i--)
            {
                if (_changes[i].ActionType == External.ELnCRUDType.Update)
                {
                    for (int j = i - 1; j > -1; j--)
                    {
                        if (_changes[j].ActionType == External.ELnCRUDType.Update
                            && _changes[j].TableId == _changes[i].TableId
                            && _changes[j].Row.id == _changes[i].Row.id
                            && _changes[j].Column == _changes[i].Column
                            && _infoAboutTables[_changes[i].TableId][_changes[i].Column].IsReference == false
                            && _infoAboutTables[_changes[i].TableId][_changes[i].Column].IsReference == false)
                        {
                            _changes.RemoveAt(j);
                            // The removed entry lay before i, so i is decremented to keep pointing
                            // at the same action.
                            i--;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set in Save and cleared at every end of the save flow; Save returns at once while it is
        /// true.
        /// </summary>
        bool _saving;


        /// <summary>
        /// Runs when the before-save transactions finish. On success, listeners hear about the
        /// sequence and the queued changes are sent. On failure nothing is sent, the save flag is
        /// reset and the caller's callback receives false.
        /// </summary>
        private void BeforeSaveTransactionAllCompleted(TransactionCollBase coll)
        {
            if (coll.Success)
            {
                if (AfterBeforeSaveSequence != null)
                {
                    AfterBeforeSaveSequence(false, coll);
                }
                SaveDb(_SaveDone);
            }
            else
            {
                _saving = false;
                _SaveDone(false);
                if (AfterBeforeSaveSequence != null)
                {
                    AfterBeforeSaveSequence(true, coll);
                }
            }
        }

        /// <summary>
        /// Sends the queued actions only when there are some and the BeforeSave handlers accept
        /// them; otherwise it only clears the save flag and does not call done. Error-flagged
        /// actions stay in the queue but are left out of the payload, which is why result handling
        /// later skips them when matching by position.
        /// </summary>
        private void SaveDb(Action<bool> done)
        {
            if (_changes.Count > 0 && OnBeforeSave())
            {
                _saveDone = done;
                // Runs before the payload is built, so repeated updates are collapsed in _changes
                // itself and the queue and the sent actions stay in the same order for result
                // matching.
                StashPreviousUpdates();
                List<External.ELnCRUDAction> actions = new List<External.ELnCRUDAction>();
                foreach (CRUDAction action in _changes)
                {
                    if (!action.ContainsError)
                    {
                        actions.Add(new External.ELnCRUDAction(action.ActionType, action.TableId, action.Row));
                    }
                }
                _saveSequence = new Sequence(true, SaveSequenceDone);
                _saveSequence.Add(new Save(actions));
                _saveSequence.Start();
            }
            else
            {
                _saving = false;
            }
        }

        /// <summary>
        /// Pops the newest action, reverts it and describes the reversal for listeners. A reverted
        /// create is reported as Delete and a reverted delete as Create, while updates keep their
        /// type and column. Returns null on an empty list, which ends the loop in UndoAllFunc.
        /// </summary>
        private ChangedRow Undo(List<CRUDAction> list)
        {
            if (list.Count > 0)
            {
                CRUDAction item = list[list.Count - 1];
                Undo(item);
                list.Remove(item);
                External.ELnCRUDType actionType = item.ActionType;
                if (item.ActionType == External.ELnCRUDType.Create)
                {
                    actionType = External.ELnCRUDType.Delete;
                }
                else if (item.ActionType == External.ELnCRUDType.Delete)
                {
                    actionType = External.ELnCRUDType.Create;
                }

                return new ChangedRow() { ActionType = actionType, Column = item.Column, Row = item.Row, TableId = item.TableId };

            }
            return null;
        }

        /// <summary>
        /// An Update copies the column value back from OriginalRow. A Create removes the row from
        /// its table by id without raising any event, which is left to the ChangedRow that the
        /// caller returns.
        /// </summary>
        private void Undo(CRUDAction action)
        {
            switch (action.ActionType)
            {
                case External.ELnCRUDType.Delete:
                    AddRow(action.Row);
                    break;
                case External.ELnCRUDType.Update:
                    FieldInfo fieldInfo = Generated.GetInstance().TableTypes[action.TableId].GetField(action.Column);
                    fieldInfo.SetValue(action.Row, fieldInfo.GetValue(action.OriginalRow));
                    break;
                case External.ELnCRUDType.Create:
                    Generated.GetInstance().Tables[action.TableId].Remove(action.Row.id);
                    break;
            }
        }

        /// <summary>
        /// Callbacks stored by UndoAll for later use from the worker thread and from UndoTables.
        /// </summary>
        private Action _undoAllDone;
        private Action<object, bool> _undoDone;

        /// <summary>
        /// Starts undoing the whole queue on a thread pool thread and returns at once, discarding
        /// any pending before-save transactions. doneOne is called once per reverted action, with
        /// the ChangedRow and a flag that is true for the last one.
        /// </summary>
        public void UndoAll(Action doneAll, Action<object,bool> doneOne)
        {
            _undoAllDone = doneAll;
            _undoDone = doneOne;
            _beforeSaveTransactions.Clear();
            System.Threading.ThreadPool.QueueUserWorkItem(UndoAllFunc);
        }

        /// <summary>
        /// Every action is reverted first, newest first, and only then reported, so callbacks see
        /// the finished state. With an empty queue, doneOne is never called.
        /// </summary>
        private void UndoAllFunc(object state)
        {
            OnBeforeUndoAll();
            ChangedRow row = null;
            List<ChangedRow> rows = new List<ChangedRow>();
            rows.Clear();
            while ((row = Undo(_changes)) != null)
            {
                rows.Add(row);
            }
            for (int i = 0; i < rows.Count; i++)
            {
                _undoDone(rows[i], i == (rows.Count -1));
            }
        }

        /// <summary>
        /// Forwards one reverted row to TablesChanged. On the last row it clears errors and the
        /// pending new-row count, raises HasErrorsChanged and UserCacheChanged with the now empty
        /// queue, then raises AfterUndoAll and calls the doneAll callback stored by UndoAll.
        /// </summary>
        public void UndoTables(object row, bool isLast)
        {
            List<ChangedRow> rows = new List<ChangedRow>();
            rows.Add((ChangedRow)row);
            OnTablesChanged(rows);
            if (isLast)
            {
                _errors.Clear();
                _createdButNotAcceptedRows = 0;
                ErrorsChanged();
                if (UserCacheChanged != null)
                {
                    UserCacheChanged(_changes);
                }
                OnAfterUnderAll();
                if (_undoAllDone != null)
                {
                    _undoAllDone();
                }
            }
        }

        public bool CanUndoAll()
        {
            return _changes.Count > 0;
        }
        /// <summary>
        /// True only when something is queued, no row has errors and no user-created row is still
        /// waiting to be accepted or cancelled.
        /// </summary>
        public bool CanSave()
        {
            return DbDirty() && DbAllChangesAreOk();
        }
        public bool DbDirty()
        {
            return _changes.Count() > 0;
        }
        public bool DbAllChangesAreOk()
        {
            return _errors.Count == 0 && _createdButNotAcceptedRows == 0;
        }
        private int _createdButNotAcceptedRows;



        /// <summary>
        /// This method adds a special transaction that will be run when the save is started. The transaction
        /// is added only temporary. After the save is finished or canceled the transaction is removed
        /// to not be run the next time. The transaction is run in a special sequence before all the save
        /// data are send to the remote host. The framework can not check operations in the transaction, so
        /// the transaction can really do anything and so it is needed to use it with caution.
        /// </summary>
        /// <param name="transaction">The transaction to be run before save befin.</param>
        public void AddBeforeSaveTransaction(Transaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction cannot be null");
            }
            _beforeSaveTransactions.Add(transaction);
        }

        /// <summary>
        /// Removes transaction previously added for running opn the special sequence when the save is started.
        /// </summary>
        /// <param name="transaction">The transation to be removed from the collection.</param>
        public void RemoveBeforeSaveTransaction(Transaction transaction)
        {
            if (transaction != null)
            {
                _beforeSaveTransactions.Remove(transaction);
            }
        }

        /// <summary>
        /// Starts the save flow. A call made while a save is running is ignored and its callback is
        /// never invoked. done is kept in _SaveDone and then either passed to SaveDb or called with
        /// false when the before-save sequence fails.
        /// </summary>
        public void Save(Action<bool> done)
        {
            if (_saving)
            {
                return;
            }
            _saving = true;
            _SaveDone = done;
            if (_beforeSaveTransactions.Count > 0)
            {
                Sequence sequence = new Sequence(true, BeforeSaveTransactionAllCompleted);
                foreach (Transaction transaction in _beforeSaveTransactions)
                {
                    sequence.Add(transaction);
                }
                sequence.Start();
                // The list is cleared right after the sequence starts, so these transactions run
                // for this save only; the sequence already holds them.
                _beforeSaveTransactions.Clear();
            }
            else
            {
                SaveDb(_SaveDone);
            }
        }


        /// <summary>
        /// Finishes the save. On success the results update local references and ids and the queue
        /// is cleared. On a host rejection the queue stays and the rejected row is reported through
        /// RowError. Then the save flag is reset and the callback, UserCacheChanged and AfterSave
        /// follow in that order.
        /// </summary>
        private void SaveSequenceDone(TransactionCollBase coll)
        {
            bool success = false;
            if (coll.Success)
            {
                Save tran = (Save)((Sequence)coll).Transactions[0];
                if (tran.SaveSuccess)
                {
                    // The Data of the Save transaction is cast to an array of ELnSaveResult, which
                    // is paired with the sent actions by position.
                    UpdateTablesAfterSave(((Sequence)coll).Transactions[0], ((External.ELnSaveResult[])((Sequence)coll).Transactions[0].Data).ToArray());
                    //after the save all the generated ids cn be reset
                    InitGeneratedIds();
                    success = true;
                }
                else
                {
                    int wrongAction = tran.WrongActionId;
                    // A negative WrongActionId raises no RowError.
                    if (wrongAction >= 0)
                    {
                        // WrongActionId counts the sent actions only, so error-flagged actions
                        // are skipped. Creates and deletes have no column.
                        CRUDAction action = _changes.Where(a => !a.ContainsError).ElementAt(wrongAction);
                        Generated.GenTableBase row = action.OriginalRow;
                        External.ELnSaveResult result = tran.WrongAction;
                        onRowError(row, action.Column ?? "username", result.ErrorString);
                    }
                }
            }
            _saving = false;
            if (_saveDone != null)
            {
                _saveDone(success);
            }
            if (UserCacheChanged != null)
            {
                UserCacheChanged(_changes);
            }
            OnAfterSave(success);
        }

        private void onRowError(Generated.GenTableBase row, string name, string desc)
        {
            // Copying the delegate to a local before the null check keeps a handler that is
            // removed in between from causing a null call.
            Action<Generated.GenTableBase, String, String> handler = RowError;
            if (handler != null)
            {
                handler(row, name, desc);

            }
        }


        private bool OnBeforeSave()
        {
            return BeforeSave == null || BeforeSave(_changes);
        }

        private void OnAfterSave(bool success)
        {
            if (AfterSave != null)
            {
                AfterSave(success);
            }
        }

        private void OnBeforeUndoAll()
        {
            if (BeforeUndoAll != null)
            {
                BeforeUndoAll();
            }
        }

        private void OnAfterUnderAll()
        {
            if (AfterUndoAll != null)
            {
                AfterUndoAll();
            }
        }

        /// <summary>
        /// Raised after the before-save sequence ends. The flag is true when the sequence failed
        /// and false when it succeeded, and the sequence is passed along.
        /// </summary>
        public event Action<bool, TransactionCollBase> AfterBeforeSaveSequence;

        public event Action<bool> HasErrorsChanged;
        /// <summary>
        /// Raised with the whole queue after a save finishes and after UndoAll completes.
        /// </summary>
        public event Action<List<CRUDAction>> UserCacheChanged;
        /// <summary>
        /// Raised for each action accepted by AddCRUDAction.
        /// </summary>
        public event Action<CRUDAction> UserAtomicCacheChange;

        /// <summary>
        /// Ordered queue of user actions. Order matters because the host's save results are matched
        /// to it by position when references and ids are rewritten.
        /// </summary>
        private List<CRUDAction> _changes;
        /// <summary>
        /// A non-empty dictionary makes DbAllChangesAreOk and CanSave false.
        /// </summary>
        private Dictionary<Generated.GenTableBase, RowError> _errors;
        private ModelMapper _mapper;
        private Sequence _saveSequence;
        /// <summary>
        /// Read sequences still running, each with the callback to call when it finishes;
        /// ReadSequenceDone removes the entry.
        /// </summary>
        private Dictionary<TransactionCollBase, Action<Generated.GenTableBase[]>> _runningTransactions;
        /// <summary>
        /// For each table, the columns in any table whose ReferenceAttribute points at it.
        /// </summary>
        private Dictionary<Generated.GenTABLE_TYPE, List<Reference>> _references;
        /// <summary>
        /// Per table and column: field type, uniqueness, foreign key or reference target, and
        /// string length and mask limits.
        /// </summary>
        private Dictionary<Generated.GenTABLE_TYPE, Dictionary<string, ColumnInfo>> _infoAboutTables;
        /// <summary>
        /// _saveDone is set by SaveDb and called by SaveSequenceDone, while _SaveDone is set by
        /// Save and handed to SaveDb or called on a failed before-save sequence.
        /// </summary>
        private Action<bool> _saveDone;
        private uint _generatedIds;
        private Action<bool> _SaveDone;

        private List<Transaction> _beforeSaveTransactions;

        /// <summary>
        /// Merges the read rows into the tables, then calls the callback registered by Read with
        /// the rows, or with null when the sequence failed, and removes the entry.
        /// </summary>
        private void ReadSequenceDone(TransactionCollBase coll)
        {
            Generated.GenTableBase[] rows = null;
            if (coll.Success)
            {
                Transaction tran = ((TransactionsColl)coll).Transactions[0];
                if (tran is GetList)
                {
                    rows = (Generated.GenTableBase[])tran.Data;     
                }
                else
                {
                    rows = new[] { (Generated.GenTableBase)tran.Data };
                }
                Generated.GenTABLE_TYPE tableId = tran is GetItem ? ((GetItem)tran).TableId : ((GetList)tran).TableId;
                UpdateTablesAfterRead(tableId, rows);
            }
            if(_runningTransactions[coll]!=null)
            {
                _runningTransactions[coll](rows);
            }
            _runningTransactions.Remove(coll);
        }

        /// <summary>
        /// Merges rows from the host into the cache. A known row gets every field copied over
        /// except struct_len, timestamp, state and any field with queued local updates, and each
        /// field that differs yields one Update change. An unknown row is added as a Create unless
        /// the user has queued a delete for that id. All changes go out in one TablesChanged event.
        /// </summary>
        private void UpdateTablesAfterRead(Generated.GenTABLE_TYPE table_id, Generated.GenTableBase[] rows)
        {
            if (rows == null)
            {
                return;
            }
            List<ChangedRow> changedRows = new List<ChangedRow>();
            foreach (Generated.GenTableBase row in rows)
            {
                if (Generated.GetInstance().Tables[table_id].ContainsKey(row.id))
                {
                    bool wasDeleted;
                    // A queued update of, for example, name means the host's name is ignored until
                    // the queue is saved or undone.
                    List<string> columns = CheckQueueAfterUpdate(new RowId(){
                        Id = row.id,
                        TableId = table_id
                    }, out wasDeleted);
                    if (!wasDeleted)
                    {
                        columns.Add("struct_len");
                        columns.Add("timestamp");
                        columns.Add("state");
                        foreach (FieldInfo field in row.GetType().GetFields())
                        {
                            if (columns.IndexOf(field.Name) <= -1)
                            {
                                object newValue = field.GetValue(row);
                                object oldValue = field.GetValue(Generated.GetInstance().Tables[table_id][row.id]);
                                // Structural comparison treats arrays as equal when their elements
                                // are, so unchanged byte arrays do not produce Update changes.
                                if (!System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(newValue, oldValue))
                                {
                                    // The value is written into the cached instance, so holders of
                                    // that object see the new value.
                                    field.SetValue(Generated.GetInstance().Tables[table_id][row.id], newValue);
                                    changedRows.Add(new ChangedRow()
                                    {
                                        Row = Generated.GetInstance().Tables[table_id][row.id],
                                        ActionType = External.ELnCRUDType.Update,
                                        Column = field.Name,
                                        TableId = table_id
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    bool wasDeleted;
                    CheckQueueAfterUpdate(new RowId(){
                        Id = row.id,
                        TableId = table_id
                    }, out wasDeleted);
                    if (!wasDeleted)
                    {
                        AddRow(row);
                        changedRows.Add(new ChangedRow() { Row = row, ActionType = External.ELnCRUDType.Create, TableId = table_id });
                    }
                }
            }
            if (changedRows.Count > 0)
            {
                OnTablesChanged(changedRows);
            }
        }

        /// <summary>
        /// Handles a delete notice. The change is raised while the row is still cached, then
        /// RemoveRow drops the row and its errors. Nothing happens if the row is not cached.
        /// </summary>
        private void UpdateTablesAfterRead(RowId rowId)
        {
            List<ChangedRow> changedRows = new List<ChangedRow>();
            Generated.GenTableBase row = Generated.GetInstance().Tables[rowId.TableId].ContainsKey(rowId.Id) ? Generated.GetInstance().Tables[rowId.TableId][rowId.Id] : null;
            if (row != null)
            {
                changedRows.Add(new ChangedRow()
                {
                    Row = row,
                    ActionType = External.ELnCRUDType.Delete,
                    TableId = rowId.TableId
                });
                OnTablesChanged(changedRows);
                RemoveRow(row);
            }
        }

        /// <summary>
        /// Logs a warning but goes on when the counts differ, since the rewrite loops stop at the
        /// shorter list. References are rewritten before ids because UpdateReferencesAfterSave
        /// compares against the local ids that UpdatePrimaryIdsAfterSave then replaces.
        /// </summary>
        private void UpdateTablesAfterSave(Transaction tran, External.ELnSaveResult[] results)
        {
            if (_changes.Count != results.Length)
            {
                // there should be exactly the same count
                logger.Warn("Count of results {0} do not match with the count of operations {1} in the save transaction {2}", results.Length, _changes.Count, tran.Id);
            }
            UpdateReferencesAfterSave(results);
            UpdatePrimaryIdsAfterSave(results);
            _changes.Clear();
        }

        /// <summary>
        /// Moves each created row from its local id to the id returned by the host. With the queue
        /// [C row 0x80000000, U flagged, D row 7] and results [r0, r1]: i=0,k=0 rekeys the row to
        /// r0.NewRowId, i=1 is skipped, and i=2,k=1 pairs the delete with r1.
        /// </summary>
        private void UpdatePrimaryIdsAfterSave(External.ELnSaveResult[] results)
        {
            // Results are matched by position to the actions that were sent, so error-flagged
            // actions are skipped. The loop stops at the shorter of the two lists, so a result
            // count that does not match cannot index past either list.
            for (int i = 0, k = 0; k < results.Length && i < _changes.Count; i++)
            {
                if (_changes[i].ContainsError)
                {
                    continue;
                }
                if (_changes[i].ActionType == External.ELnCRUDType.Create)
                {
                    Generated.GenTableBase row = _changes[i].Row;
                    Generated.GetInstance().Tables[_changes[i].TableId].Remove(row.id);
                    row.id = results[k].NewRowId;
                    Generated.GetInstance().Tables[_changes[i].TableId].Add(row.id, row);
                }
                k++;
            }
        }

        /// <summary>
        /// After the save, a reference column in a later queued update that holds the local id of
        /// a row created earlier in the batch gets that row's new id. This uses the position order,
        /// so an update has to come after the create it refers to.
        /// </summary>
        private void UpdateReferencesAfterSave(External.ELnSaveResult[] results)
        {
            for (int i = 0, k = 0; k < results.Length && i < _changes.Count; i++)
            {
                if (_changes[i].ContainsError)
                {
                    continue;
                }
                // _references is keyed by the table being pointed at, so the created row's table
                // goes first in IsColumnReferenceToTable.
                if (results[k].ActionType == External.ELnCRUDType.Create)
                {
                    for (int j = i + 1; j < _changes.Count; j++)
                    {
                        if (_changes[j].ActionType == External.ELnCRUDType.Update
                            && IsColumnReferenceToTable(results[k].TableId, _changes[j].TableId, _changes[j].Column))
                        {
                            FieldInfo field = _changes[j].Row.GetType().GetField(_changes[j].Column);
                            // Compared with the created row's local id, which is still in Row.id
                            // at this point.
                            if (object.Equals(field.GetValue(_changes[j].Row), _changes[i].Row.id))
                            {
                                field.SetValue(_changes[j].Row, results[k].NewRowId);
                            }
                        }
                    }
                }
                k++;
            }
        }

        /// <summary>
        ///     Method initializes the variables with the information about what tables and columns have
        ///     references to other tables and columns.
        /// </summary>
        private void BuildReferences()
        {
            // For table i, every field of every table whose ReferenceAttribute names table i is
            // recorded as a Reference with that field's table and name. Tables below PARAM get no
            // entry.
            for (int i = (int)Generated.GenTABLE_TYPE.PARAM; i < (int)Generated.GenTABLE_TYPE.MAX; i++)
            {
                _references.Add((Generated.GenTABLE_TYPE)i, new List<Reference>());
                for (int j = (int)Generated.GenTABLE_TYPE.PARAM; j < (int)Generated.GenTABLE_TYPE.MAX; j++)
                {
                    foreach (FieldInfo fieldInfo in Generated.GetInstance().TableTypes[(Generated.GenTABLE_TYPE)j].GetFields())
                    {
                        object[] attributes = fieldInfo.GetCustomAttributes(typeof(ReferenceAttribute), false);
                        if (attributes != null && attributes.Length > 0)
                        {
                            if (((ReferenceAttribute)attributes[0]).TableId == (Generated.GenTABLE_TYPE)i)
                            {
                                _references[(Generated.GenTABLE_TYPE)i].Add(new Reference() { ColumnName = fieldInfo.Name, TableId = (Generated.GenTABLE_TYPE)j });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method checks if the column of the table has the reference to any column in a table specified
        /// in second parameter of this method.
        /// </summary>
        /// <param name="sourceTableId">The table id of the column we want to check.</param>
        /// <param name="destTableId">The table id of the column that we are targeting with source.</param>
        /// <param name="column">The column name in the source table.</param>
        /// <returns>True if the reference exists.</returns>
        private bool IsColumnReferenceToTable(Generated.GenTABLE_TYPE sourceTableId, Generated.GenTABLE_TYPE destTableId, string column)
        {
            // The search is linear over the references to sourceTableId, and a table without an
            // entry throws from the dictionary lookup.
            foreach (Reference reference in _references[sourceTableId])
            {
                if (reference.TableId == destTableId && column == reference.ColumnName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a ColumnInfo for every public field of each table type from PARAM up to MAX,
        /// then fills it in from the field's attributes.
        /// </summary>
        private void BuildInfoAboutTables()
        {
            for (int i = (int)Generated.GenTABLE_TYPE.PARAM; i < (int)Generated.GenTABLE_TYPE.MAX; i++)
            {
                _infoAboutTables.Add((Generated.GenTABLE_TYPE)i, new Dictionary<string, ColumnInfo>());
                foreach (FieldInfo fieldInfo in Generated.GetInstance().TableTypes[(Generated.GenTABLE_TYPE)i].GetFields())
                {
                    _infoAboutTables[(Generated.GenTABLE_TYPE)i].Add(fieldInfo.Name, new ColumnInfo(fieldInfo.FieldType));
                    object[] attributes = fieldInfo.GetCustomAttributes(false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        foreach (object attribute in attributes)
                        {
                            // Each attribute is tested against the branches in order, so an
                            // attribute matching ForeignKeyAttribute is never also handled as a
                            // ReferenceAttribute.
                            if (attribute is ConstraintAttribute)
                            {
                                ConstraintAttribute att = attribute as ConstraintAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].IsUnique = att.IsUnique;
                            }
                            else if (attribute is ForeignKeyAttribute)
                            {
                                ReferenceAttribute att = attribute as ReferenceAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].IsForeignKey = true;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].ReferencedTableId = att.TableId;
                            }
                            else if (attribute is ReferenceAttribute)
                            {
                                ReferenceAttribute att = attribute as ReferenceAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].IsReference = true;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].ReferencedTableId = att.TableId;
                            }
                            else if (attribute is StringMaxLengthAttribute)
                            {
                                StringMaxLengthAttribute att = attribute as StringMaxLengthAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].MaxLength = att.Length;
                            }
                            else if (attribute is StringMinLengthAttribute)
                            {
                                StringMinLengthAttribute att = attribute as StringMinLengthAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].MinLength = att.Length;
                            }
                            else if (attribute is StringMaskAttribute)
                            {
                                StringMaskAttribute att = attribute as StringMaskAttribute;
                                _infoAboutTables[(Generated.GenTABLE_TYPE)i][fieldInfo.Name].Mask = att.Mask;
                            }
                        }
                    }
                }
            }
        }

        #endregion // Private members
    }
}
