/*
 * Wraps a generated task-state row as an entity that is always read-only. IsReadOnly is overridden
 * to return true, so every setter here returns at its first line. Values therefore come only from
 * the row: a reference to the task, four integer results and four string results. Setters still
 * have the standard write path, but it cannot run while the override stays in place.
 */
using System;

using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model
{
    /// <summary>
    /// The base is closed over GenDbTASK_STATE, so each result getter reads a typed member of _row.
    /// </summary>
    public class TASK_STATE : EntityBase<GenDbTASK_STATE, TASK_STATE>
    {
        /// <summary>
        /// The field holds the related TASK, even though it is named like an id. It is tagged with
        /// column "task_id" and referenced by "_task_id" in the accessors.
        /// </summary>
        [ManyToOne("task_id", FetchType = FetchType.EAGER)]
        private TASK _task_id;

        /// <summary>
        /// This override fixes the entity as read-only regardless of base state. As a result, no
        /// UpdateColumn or OnPropertyChanged call in this class is reached.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public TASK task_id
        {
            get
            {
                // Reads still go through CheckLazy first, so the task reference is available even
                // though the entity cannot be changed.
                CheckLazy("_task_id");
                return _task_id;
            }
            set
            {
                // The guard always returns here because of the IsReadOnly override, so assigning
                // task_id leaves both the field and the row unchanged.
                if (IsReadOnly) return;
                _task_id = value;
                UpdateColumn("_task_id", value);
                OnPropertyChanged("task_id");
            }
        }

        public int result1
        {
            get
            {
                // The four int results are returned exactly as stored, and this class does not
                // interpret them.
                return _row.result1;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("result1", value);
                OnPropertyChanged("result1");
            }
        }

        public int result2
        {
            get
            {
                return _row.result2;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("result2", value);
                OnPropertyChanged("result2");
            }
        }

        public int result3
        {
            get
            {
                return _row.result3;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("result3", value);
                OnPropertyChanged("result3");
            }
        }

        public int result4
        {
            get
            {
                return _row.result4;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("result4", value);
                OnPropertyChanged("result4");
            }
        }

        public string strresult1
        {
            get
            {
                // The string results go through GetStringColumnValue like the string columns of
                // the other entities.
                return GetStringColumnValue(_row.strresult1);
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("strresult1", value);
                OnPropertyChanged("strresult1");
            }
        }

        public string strresult2
        {
            get
            {
                return GetStringColumnValue(_row.strresult2);
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("strresult2", value);
                OnPropertyChanged("strresult2");
            }
        }

        public string strresult3
        {
            get
            {
                return GetStringColumnValue(_row.strresult3);
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("strresult3", value);
                OnPropertyChanged("strresult3");
            }
        }

        public string strresult4
        {
            get
            {
                return GetStringColumnValue(_row.strresult4);
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("strresult4", value);
                OnPropertyChanged("strresult4");
            }
        }



        /// <summary>
        /// Constructor for a new entity without a row. It runs setDefaultValues before bindEvents,
        /// although no setter can change values afterwards.
        /// </summary>
        internal TASK_STATE(ServerModel model, ModelMapper mapper)
            : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Constructor that wraps a loaded row, which is the only way values enter this entity. It
        /// binds events only.
        /// </summary>
        internal TASK_STATE(ServerModel model, ModelMapper mapper, GenDbTASK_STATE row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {
        }

        /// <summary>
        /// Public static handle to the generated row type that backs this entity.
        /// </summary>
        public static Type RowType = typeof(GenDbTASK_STATE);
    }
}
