/*
 * Wraps one generated error-call row as a model entity. Scalar properties read straight from the
 * row. Their setters do nothing when the entity is read-only; otherwise they write through
 * UpdateColumn under the column name and then raise a change notification. Three many-to-one
 * references are held in fields and read through CheckLazy. The two time properties are stored in
 * the row as whole seconds since the Unix epoch and are exposed as local DateTime values.
 */
using System;

using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model
{
    /// <summary>
    /// The base is closed over the generated row type and this class, which is why _row is typed as
    /// GenDbERROR_CALL throughout the properties below.
    /// </summary>
    public class ERROR_CALL : EntityBase<GenDbERROR_CALL, ERROR_CALL>
    {
        /// <summary>
        /// Each reference field is tagged with its related column name. The getters and setters
        /// below refer to it by the backing field name instead.
        /// </summary>
        [ManyToOne("lift", FetchType = FetchType.EAGER)]
        private LIFT _lift;

        [ManyToOne("lift_tel_num", FetchType = FetchType.EAGER)]
        private LIFT_TEL_NUM _lift_tel_num;

        [ManyToOne("solver", FetchType = FetchType.EAGER)]
        private USER _solver;

        public DateTime time_stamp
        {
            get
            {
                // The epoch built here has unspecified kind, and ToLocalTime treats that as UTC.
                // So a stored 3600 reads as one hour past the epoch in UTC, shifted into the
                // machine's local zone.
                return new DateTime(1970, 1, 1).AddSeconds(_row.time_stamp).ToLocalTime();
            }
            set
            {
                if (IsReadOnly) return;
                // The value is converted to UTC first, so the stored number does not depend on the
                // local zone. The uint cast truncates TotalSeconds, so 90.7 seconds past the epoch
                // is stored as 90, and sub-second precision is lost on a round trip.
                UpdateColumn("time_stamp", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
                OnPropertyChanged("time_stamp");
            }
        }

        public string tel_num
        {
            get
            {
                return GetStringColumnValue(_row.tel_num);
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("tel_num", value);
                OnPropertyChanged("tel_num");
            }
        }

        public string lift_id
        {
            get
            {
                return GetStringColumnValue(_row.lift_id); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("lift_id", value);
                OnPropertyChanged("lift_id");
            }
        }

        public LIFT lift
        {
            get
            {
                // CheckLazy is called with the backing field name before the field is returned.
                // The other reference getters in this class keep the same order.
                CheckLazy("_lift");
                return _lift;
            }
            set
            {
                if (IsReadOnly) return;
                // The field is assigned before UpdateColumn, so the getter returns the new object
                // at once. The update is keyed by the same field name that the getter passes to
                // CheckLazy.
                _lift = value;
                UpdateColumn("_lift", value);
                OnPropertyChanged("lift");
            }
        }

        public LIFT_TEL_NUM lift_tel_num
        {
            get
            {
                CheckLazy("_lift_tel_num");
                return _lift_tel_num;
            }
            set
            {
                if (IsReadOnly) return;

                _lift_tel_num = value;
                UpdateColumn("_lift_tel_num", value);
                OnPropertyChanged("lift_tel_num");
            }
        }

        public int shaft_number
        {
            get
            {
                return _row.shaft_number;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("shaft_number", value);
                OnPropertyChanged("shaft_number");
            }
        }

        public GenAUDIO_UNIT_POSITION audio_unit_position
        {
            get
            {
                return _row.audio_unit_position;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("audio_unit_position", value);
                OnPropertyChanged("audio_unit_position");
            }
        }

        public USER solver
        {
            get
            {
                CheckLazy("_solver");
                return _solver;
            }
            set
            {
                if (IsReadOnly) return;

                _solver = value;
                UpdateColumn("_solver", value);
                OnPropertyChanged("solver");
            }
        }

        public DateTime solution_time
        {
            get
            {
                // This uses the same epoch-seconds decoding as time_stamp. A stored 0 therefore
                // reads as the epoch converted to local time, not as an empty value.
                return new DateTime(1970, 1, 1).AddSeconds(_row.solution_time).ToLocalTime();
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("solution_time", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
                OnPropertyChanged("solution_time");
            }
        }

        public GenERROR_CALL_TYPE type
        {
            get
            {
                return _row.type;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("type", value);
                OnPropertyChanged("type");
            }
        }

        public GenERROR_CALL_STATE call_state
        {
            get
            {
                return _row.call_state;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("call_state", value);
                OnPropertyChanged("call_state");
            }
        }

        public string note
        {
            get
            {
                return GetStringColumnValue(_row.note); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("note", value);
                OnPropertyChanged("note");
            }
        }

        /// <summary>
        /// Constructor for a new entity that has no existing row. setDefaultValues runs before
        /// bindEvents.
        /// </summary>
        internal ERROR_CALL(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Constructor that wraps an existing row. It skips setDefaultValues, which only the
        /// new-entity constructor runs, and just binds events.
        /// </summary>
        internal ERROR_CALL(ServerModel model, ModelMapper mapper, GenDbERROR_CALL row) : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {

        }

        /// <summary>
        /// Public static handle from this entity to its generated row type, matching the first
        /// generic argument of the base.
        /// </summary>
        public static Type RowType = typeof(GenDbERROR_CALL);
    }
}
