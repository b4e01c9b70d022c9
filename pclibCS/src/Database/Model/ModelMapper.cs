/*
 * Sits between row models and a DbCache. It turns model edits into CRUDAction entries on the
 * cache, validates column values against the cache's column info, and re-raises cache and
 * table-change notifications as its own events. The cache is attached with SetDatabaseCache and
 * detached with ClearDatabaseCache. Several members do nothing while no cache is set, but Update,
 * Create, NewRowAcceptedByUser and ClearDatabaseCache use it directly. TablesChanged walks the
 * incoming changes and raises RowCreated, RowUpdated or RowDeleted for each one, with busy and
 * progress notifications around the loop.
 */
using System;
using System.Linq;
using System.Text;
using pclibCS.Database.Cache;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.External;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using pclibCS.Generated;
using SharedStrings;
using System.Text.RegularExpressions;
using NLog.Core;

namespace pclibCS.Database.Model
{
    public class ModelMapper
    {
        private DbCache _cache;
        /// <summary>
        /// Starts at 0, so the opening OnProgressChanged(0) raises nothing unless an earlier run
        /// left another value.
        /// </summary>
        private int _lastProgress;
        public event Action<GenTableBase> RowCreated;
        public event Action<GenTableBase, string> RowUpdated;
        public event Action<GenTableBase> RowDeleted;
        public event Action<GenTableBase, string, string> RowError;
        public event Action<bool> BusyChanged;
        public event Action<int> ProgressChanged;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void Delete(IModelBase row)
        {
            // The delete action is queued only when the cache actually removed the row. Row and
            // original are the same object, and no column is given.
            if (_cache != null && _cache.RemoveRow(row.GetRow()))
            {
                _cache.AddCRUDAction(new CRUDAction(ELnCRUDType.Delete, row.GetRow(), row.GetRow(), 
                    GeneratedTables.GetInstance().TableTypesReverse[row.GetRow().GetType()], null));
            }
        }

        public void Read(Action<GenTableBase[]> done, Type tableType)
        {
            // Reads the whole table: the RowId carries only the table id.
            if (_cache != null)
                _cache.Read(done, new RowId() {TableId = GeneratedTables.GetInstance().TableTypesReverse[tableType]}, true);
        }

        public GenTableBase Read(Action<GenTableBase[]> done, Type tableType, uint rowId, bool forceRead)
        {
            if (_cache != null)
            {
                GenTableBase row = _cache.GetRow(new RowId() { TableId = GeneratedTables.GetInstance().TableTypesReverse[tableType], Id = rowId});
                // A cached row is returned at once, while a cache miss or forceRead starts a read
                // that reports through done. With forceRead the return is always null, so the
                // caller must rely on done; with no cache it is null too.
                if (row == null || forceRead)
                    _cache.Read(done, new RowId() { TableId = GeneratedTables.GetInstance().TableTypesReverse[tableType], Id = rowId}, true);

                if (forceRead)
                    return null;
                else
                    return row;
            }
            return null;
        }

        public void ClearDatabaseCache()
        {
            // Unsubscribes before dropping the cache so the old cache no longer forwards row
            // errors here; throws NullReferenceException if no cache is set.
            _cache.RowError -= onRowError; 
            _cache = null;
        }

        public void SetDatabaseCache(DbCache cache)
        {
            if (cache == null)
                throw new ArgumentNullException("cache");

            _cache = cache;
            _cache.RowError += onRowError;
        }

        internal void Update(string column, GenTableBase row, GenTableBase origRow)
        {
            // An update is queued only if some non-bookkeeping field differs from origRow, so
            // writing back the same value adds no action.
            if (!AreTwoRowsSame(row, origRow))
            {
                _cache.AddCRUDAction(new CRUDAction(ELnCRUDType.Update, row, origRow,
                GeneratedTables.GetInstance().TableTypesReverse[origRow.GetType()], column));
            }
        }

        internal void Create(GenTableBase row)
        {
            // The id is taken from the cache before the row is added, and the create action is
            // queued only if AddRow succeeds.
            SetNewRow(row);

            if (_cache.AddRow(row))
            {
                _cache.AddCRUDAction(new CRUDAction(ELnCRUDType.Create, row, row, 
                    GeneratedTables.GetInstance().TableTypesReverse[row.GetType()], null));
            }
        }

        internal void TablesChanged(TablesChangedEventArgs e)
        {
            OnBusyChanged(true);
            int i = 0;
            OnProgressChanged(0);
            foreach (var change in e.Changes)
            {
                // Progress is the share of changes finished before this one. With 4 changes it
                // reports 0, 25, 50 and 75, then 100 after the loop, and repeated values are
                // dropped by OnProgressChanged.
                OnProgressChanged((int)((((double)i++) / ((double)e.Changes.Count)) * 100));
                ProcessChange(change);
            }
            OnProgressChanged(100);
            OnBusyChanged(false);
        }

        internal static GenTableBase DeepCopy(GenTableBase row)
        {
            return (GenTableBase)CopyObject(row);
        }

        private static object CopyObject(object source)
        {
            // Recursive member-wise copy. Primitives, enums, strings, decimals, DateTime values
            // and delegates are returned unchanged, arrays are cloned, and any other object is
            // rebuilt field by field along its base-type chain.
            if (source == null)
                return null;

            Type type = source.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                type == typeof(DateTime) || typeof(Delegate).IsAssignableFrom(type))
                return source;

            var array = source as Array;
            if (array != null)
            {
                var arrayCopy = (Array)array.Clone();
                // Clone is shallow; only one-dimensional arrays of non-primitive elements get each
                // element copied again, so a byte[] string buffer is simply cloned.
                if (array.Rank == 1 && !type.GetElementType().IsPrimitive)
                {
                    for (int i = 0; i < arrayCopy.Length; i++)
                        arrayCopy.SetValue(CopyObject(array.GetValue(i)), i);
                }
                return arrayCopy;
            }

            // GetUninitializedObject skips constructors, so the copy's state comes only from the
            // source fields. Fields marked NonSerialized stay at their default values.
            object copy = FormatterServices.GetUninitializedObject(type);
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                        continue;
                    field.SetValue(copy, CopyObject(field.GetValue(source)));
                }
            }
            return copy;
        }

        internal bool ValidateUpdate(string column, object newValue, GenTableBase row,
            out string errorString, GenTableBase origRow, out bool updateFromError)
        {
            errorString = null;
            updateFromError = false;
            if (_cache == null)
            {
                errorString = "DbCache is null";
                logger.Warn("attempt to update but cache is null (disconnected server). Column {0}, newValue {1}", column, newValue);
                return false;
            }

            // Column rules come from the cache. errorString starts as null, and each failed check
            // appends a message to it.
            ColumnInfo ci = _cache.GetColumnInfo(row, column);
            int errorCount = 0;
            if (ci.IsUnique)
            {
                errorCount = _cache.ValueAlreadyExists(row, column, newValue) ? 1 : 0;
                if (errorCount > 0)
                {
                    errorString += "\n" + string.Format(Resources.DbCacheValEUnique, newValue);
                }
            }

            // String columns are stored as byte[]. A byte[] value is decoded to text with trailing
            // zero bytes dropped, a string value is used as it is, and any other type leaves
            // stringValue null.
            if (ci.ColType == typeof(byte[]))
            {
                string stringValue = newValue as string;
                if (newValue is byte[])
                    stringValue = GetEncodedString((byte[])newValue);
                // Checks run when there is text or the column has a minimum length, and only the
                // first failing check counts. The order is: null text with MinLength > 0, too
                // long, too short, a double quote, then the Mask regex for non-empty text. For
                // example, with MaxLength 5, "abcdef" gets only the max-length error.
                if (stringValue != null || ci.MinLength != 0)
                {
                    if(stringValue == null && ci.MinLength > 0)
                    {
                        errorString += "\n" + Resources.DbCacheValENull;
                        errorCount++;
                    }
                    else if (stringValue.ToString().Length > ci.MaxLength)
                    {
                        errorString += "\n" + string.Format(Resources.DbCacheValEMax, ci.MaxLength);
                        errorCount++;
                    }
                    else if (stringValue.ToString().Length < ci.MinLength)
                    {
                        errorString += "\n" + string.Format(Resources.DbCacheValEMin, ci.MinLength);
                        errorCount++;
                    }
                    else if (stringValue.ToString().Contains("\""))
                    {
                        errorString += "\n" + string.Format(Resources.DbCacheInvalidChar);
                        errorCount++;
                    }
                    else if (!string.IsNullOrEmpty(stringValue.ToString()))
                    {
                        if (ci.Mask != null && !new Regex(ci.Mask).Match(stringValue.ToString()).Success)
                        {
                            errorString += Resources.DbCacheValMask;
                            errorCount++;
                        }
                    }
                }
            }
            if (errorString != null)
                errorString = errorString.TrimStart(new char[] { });

            if (errorCount > 0)
            {
                // A failure records a column error in the cache together with origRow. On success,
                // any existing error is removed, and updateFromError reports whether one was
                // there.
                _cache.AddColumnError(row, origRow, column);
            }
            else
            {
                updateFromError = _cache.RemoveColumnError(row, column);
            }

            return errorCount == 0;
        }

        internal void RemoveRowErrors(GenTableBase row)
        {
            if (_cache != null)
                _cache.RemoveRowErrors(row);
        }

        internal void NewRowCreatedByUser()
        {
            if (_cache != null)
                _cache.NewRowCreatedByUser();
        }

        internal void NewRowAcceptedByUser()
        {
            // AcceptRow reaches this only after its column validations pass, and any validated
            // column fails while no cache is set.
            _cache.NewRowAcceptedByUser();
        }

        public void NewRowCanceledByUser()
        {
            if (_cache != null)
                _cache.NewRowCanceledByUser();
        }

        public void Init()
        {
            if (_cache != null)
                _cache.Init();
        }

        private void ProcessChange(ChangedRow change)
        {
            // Change types other than Delete, Update and Create are ignored.
            switch (change.ActionType)
            {
                case ELnCRUDType.Delete:
                    {
                        OnRowDeleted(change.Row);
                        break;
                    }
                case ELnCRUDType.Update:
                    {
                        OnRowUpdated(change.Row, change.Column);
                        break;
                    }
                case ELnCRUDType.Create:
                    {
                        OnRowCreated(change.Row);
                        break;
                    }
                default:
                    break;
            }
        }

        private void OnRowCreated(GenTableBase row)
        {
            if(RowCreated != null)
                RowCreated(row);
        }

        private void OnRowUpdated(GenTableBase row, string column)
        {
            if(RowUpdated != null)
                RowUpdated(row, column);
        }

        private void OnRowDeleted(GenTableBase row)
        {
            if(RowDeleted != null)
                RowDeleted(row);
        }

        public static string GetEncodedString(byte[] value)
        {
            if(value == null)
                return null;

            // TrimEnd(new char[1]) strips trailing '\0' characters, which are the unused zero
            // padding of a fixed-length buffer; for example, "ab" followed by zero bytes decodes
            // to "ab".
            return Encoding.UTF8.GetString(value).TrimEnd(new char[1]);
        }

        private void SetNewRow(GenTableBase row)
        {
            row.id = _cache.GetId();
        }

        void onRowError(GenTableBase row, string name, string desc)
        {
            // Forwards DbCache.RowError, subscribed in SetDatabaseCache, to this mapper's RowError
            // handlers.
            var error = RowError;
            if(error != null)
                error(row, name, desc);
        }

        private bool AreTwoRowsSame(object row1, object row2)
        {
            if(row1.GetType() != row2.GetType())
            {
                return false;
            }
            foreach(var field in row1.GetType().GetFields())
            {
                // These are the same bookkeeping fields that AcceptRow skips, so id or timestamp
                // changes alone never count as an update.
                if(field.Name == "id" || field.Name == "timestamp" || field.Name == "state" || field.Name == "struct_len")
                {
                    continue;
                }
                var item1 = field.GetValue(row1);
                var item2 = field.GetValue(row2);
                if(item1 == null && item2 == null)
                {
                    continue;
                }
                if (field.FieldType == typeof(string))
                {
                    // For strings, null and "" count as equal; if only one side is null and the
                    // other is non-empty, the rows differ. Otherwise the comparison falls through
                    // to Equals.
                    if((item1 == null || (string)item1 == "") && (item2 == null || (string)item2 == ""))
                    {
                        continue;
                    }
                    if(item1 == null && item2 != null && (string)item2 != "")
                    {
                        return false;
                    }
                    if(item2 == null && item1 != null && (string)item1 != "")
                    {
                        return false;
                    }
                }

                if(!item1.Equals(item2))
                {
                    return false;
                }
            }
            return true;
        }

        private void OnBusyChanged(bool value)
        {
            if (BusyChanged != null)
                BusyChanged (value);
        }

        private void OnProgressChanged(int value)
        {
            // Handlers are called only when the percentage actually changes.
            if(_lastProgress != value)
            {
                _lastProgress = value;
                if (ProgressChanged != null)
                    ProgressChanged(value);
            }
        }
    }
}
