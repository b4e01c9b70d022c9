/*
 * Tracks which columns of one row currently fail validation, keeping for each column the
 * CRUDAction that was stored with its error so it can be handed back when the error is removed.
 */
using System;
using System.Collections.Generic;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    public class RowError
    {
        private class ColumnError
        {
            public CRUDAction ErrorCrudAction { get; set; }
        }

        private GenTableBase _row;
        public GenTableBase Row { get { return _row; } }
        Dictionary<string, ColumnError> _columns;

        public RowError(GenTableBase row)
        {
            // Every error set belongs to a concrete row, so a null row is rejected at once.
            if(row == null)
                throw new ArgumentNullException("row");

            _row = row;
            _columns = new Dictionary<string, ColumnError>();
        }

        public void AddColumn(string column, CRUDAction errorCrudAction)
        {
            // Dictionary.Add throws ArgumentException if the column already has an error, so check
            // ContainsColumn or call RemoveColumn first.
            _columns.Add(column, new ColumnError() {ErrorCrudAction = errorCrudAction});
        }

        public CRUDAction RemoveColumn(string column)
        {
            CRUDAction crudAction = null;
            // Returns null when the column had no error, which lets callers tell whether anything
            // was cleared.
            if (_columns.ContainsKey(column))
            {
                crudAction = _columns[column].ErrorCrudAction;
                _columns.Remove(column);
            }
            return crudAction;
        }

        public int GetColumnsCount()
        {
            return _columns.Count;
        }

        public bool ContainsColumn(string column)
        {
            return _columns.ContainsKey(column);
        }
    }
}
