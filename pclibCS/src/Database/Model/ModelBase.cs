/*
 * Wraps one generated table row as a model whose column reads and writes go through reflection,
 * with each write checked by the ModelMapper. A model built without a row starts unaccepted: it
 * gets a fresh row with zero-filled string buffers and defaults, and writes only change the local
 * row and raise UpdateColumnBeforeAccept. AcceptRow then validates every column and hands the row
 * to the mapper to create. A model built around an existing row starts accepted, so each write is
 * validated at once and passed on as an update.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.Database.Cache.Attributes;
using pclibCS.External;

namespace pclibCS.Database.Model
{
    public class ModelBase<T> : IModelBase where T : GenTableBase, new()
    {
        protected T _row;
        protected ModelMapper _mapper;
        protected bool _errorOnCreate;
        private bool _accepted;
        public bool Accepted { get { return _accepted; } }
        /// <summary>
        /// Handlers get the column name and the error text; a null text means the column is now
        /// valid.
        /// </summary>
        protected event Action<string,string> DataErrorEvent;
        public uint GetRowId() { return _row.id; }
        public event Action<IModelBase,string, object> UpdateColumnBeforeAccept;

        protected ModelBase(ModelMapper mapper)
        {
            if (mapper == null)
                throw new ArgumentNullException("mapper cannot be null");

            _row = new T();
            SetStringColumns(_row);
            _row.SetDefaults();

            _errorOnCreate = false;
            _accepted = false;
            _mapper = mapper;
            // Marks a user-created row as pending in the cache; AcceptRow ends this with
            // NewRowAcceptedByUser, and CancelRow ends it with NewRowCanceledByUser.
            _mapper.NewRowCreatedByUser();
        }

        protected ModelBase(ModelMapper mapper, T row)
        {
            if (mapper == null)
                throw new ArgumentNullException("mapper cannot be null");

            _mapper = mapper;
            _errorOnCreate = false;
            // An existing row counts as accepted, so UpdateColumn validates and forwards changes
            // right away, and AcceptRow would throw.
            _accepted = true;
            _row = row;
        }

        protected byte[] GetByteString(FieldInfo fi, object value)
        {
            // The buffer is sized from the column's StringMaxLengthAttribute, and the UTF-8 text
            // is copied in up to that size with the remainder left zero. A null value gives an
            // all-zero buffer.
            byte[] valueAsBytes = new byte[GetStringColumnLength(fi)];
            if (value != null)
            {
                var valueInBytes = Encoding.UTF8.GetBytes(value.ToString());
                Array.Copy(valueInBytes, valueAsBytes, Math.Min(valueInBytes.Length, valueAsBytes.Length));
            }

            return valueAsBytes;
        }

        protected virtual void UpdateColumn(string name, object value)
        {
            if (_accepted)
            {
                string error = null;
                bool update = false;
                // The copy is taken before the field is written, so origRow keeps the values from
                // before the edit for error tracking and for the update action.
                T origRow = (T)ModelMapper.DeepCopy(_row);
                // name must be a public field of the row type; otherwise fi is null and the next
                // line throws.
                FieldInfo fi = _row.GetType().GetField(name);
                if (fi.FieldType == typeof(byte[]))
                    fi.SetValue(_row, GetByteString(fi, value));
                else
                    fi.SetValue(_row, value);

                // Validation runs on the already changed row. On success the column's error is
                // cleared, and unless validation reports that an earlier column error was removed,
                // the mapper's Update queues the change if the row differs from origRow.
                if (_mapper.ValidateUpdate(name, value, _row, out error, origRow, out update))
                {
                    OnDataError(name, null);
                    if (!update)
                        _mapper.Update(name, _row, origRow);
                }
                else
                    OnDataError(name, error);
            }
            else
            {
                FieldInfo fi = _row.GetType().GetField(name);
                if (fi.FieldType == typeof(byte[]))
                    fi.SetValue(_row, GetByteString(fi, value));
                else
                    fi.SetValue(_row, value);

                OnUpdateColumnBeforeAccept(name, value);
            }
        }

        protected virtual object GetColumn(string name)
        {
            FieldInfo fi = _row.GetType().GetField(name);
            return Utils.DynamicCast(fi.GetValue(_row), fi.FieldType);
        }
        bool IModelBase.AcceptRow()
        {
            // Only a successful accept sets _accepted, so a failed AcceptRow can be called again
            // once the columns are fixed.
            if (_accepted)
                pclibCSException.Throw("AcceptRow (if proceeded sucessfully) cannot be called more than once.");

            FieldInfo[] fields = _row.GetType().GetFields();
            bool retVal = true;

            foreach (var fi in fields)
            {
                // Bookkeeping fields are not validated; id is assigned later by the mapper's
                // Create.
                if (fi.Name == "id" || 
                    fi.Name == "struct_len" || 
                    fi.Name == "timestamp" ||
                    fi.Name == "state")
                    continue;

                object value = fi.GetValue(_row);
                string error = null;
                bool upd = false;

                // The row is passed as its own original because there is no earlier version. The
                // loop does not stop at a failure, so every bad column gets its own error event.
                if (_mapper.ValidateUpdate(fi.Name, value, _row, out error, _row, out upd))
                {
                    OnDataError(fi.Name, null);
                }
                else
                {
                    OnDataError(fi.Name, error);
                    retVal = false;
                }
            }
            _errorOnCreate = !retVal;

            // NewRowAcceptedByUser runs first; Create then assigns the id, adds the row to the
            // cache and queues a create action.
            if (retVal)
            {
                _mapper.NewRowAcceptedByUser();
                _mapper.Create(_row);
                _accepted = true;
            }

            return retVal;
        }

        public void CancelRow()
        {
            // Only a row that was never accepted can be cancelled; for accepted rows this does
            // nothing.
            if (!_accepted)
            {
                _mapper.NewRowCanceledByUser();
            }
        }

        public void OnDataError(string name, string description)
        {
            // The delegate is copied to a local first so that a handler removed after the null
            // check cannot cause a null call.
            var error = DataErrorEvent;
            if (error != null)
                error(name, description);
        }

        public void OnUpdateColumnBeforeAccept(string column, object value)
        {
            if (UpdateColumnBeforeAccept != null)
                UpdateColumnBeforeAccept(this, column, value);
        }
        
        private void SetStringColumns(T row)
        {
            foreach (var fi in row.GetType().GetFields())
            {
                if (fi.FieldType == typeof(byte[]))
                {
                    fi.SetValue(row, new byte[GetStringColumnLength(fi)]);
                }
            }
        }

        private int GetStringColumnLength(FieldInfo fi)
        {
            // Every byte[] field needs a StringMaxLengthAttribute, because indexing [0] throws if
            // it has none. The size is (Length + 1) * 2 bytes, so a max length of 10 gives 22
            // bytes.
            return ((fi.GetCustomAttributes(typeof(StringMaxLengthAttribute), true)[0] as StringMaxLengthAttribute).Length + 1) * 2;
        }

        GenTableBase IModelBase.GetRow()
        {
            return _row;
        }

        public void SwitchRow(GenTableBase row)
        {
            // Throws InvalidCastException if row is not a T. It replaces the row without changing
            // _accepted or telling the mapper.
            _row = (T)row;
        }
    }
}
