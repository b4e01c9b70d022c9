/*
 * Wraps one generated alarm-call row as a model entity whose properties read the row directly and
 * write back through the base class. Scalar getters return row fields, and the stored epoch-second
 * time_stamp is converted to a local DateTime. The related lift, lift number, two users and shaft
 * are held in cached fields, and each getter fills its field through CheckLazy under the
 * underscored field name. Every setter does nothing when IsReadOnly is true. Otherwise a reference
 * setter first stores its cache, then every setter calls UpdateColumn and finally
 * OnPropertyChanged with the property name. A new entity runs the empty defaults step before
 * bindEvents, while a loaded row only binds events.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    /// <summary>
    /// Log entry for one alarm call: the caller's number and serial, the lift and shaft, the user
    /// who handled it, and the call state.
    /// </summary>
    public class ALARM_CALL : EntityBase<GenDbALARM_CALL, ALARM_CALL>
    {
        /// <summary>
        /// Holds the same generated row type that is passed to EntityBase as its first type
        /// argument, and is reachable without an instance.
        /// </summary>
        public static Type RowType = typeof(GenDbALARM_CALL);

        /// <summary>
        /// Builds an entity that has no existing row. The defaults step runs before bindEvents, the
        /// same order the other entities use, though here it assigns nothing.
        /// </summary>
        internal ALARM_CALL(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Existing row; stored values are kept as loaded.
        /// </summary>
        internal ALARM_CALL(ServerModel model, ModelMapper mapper, GenDbALARM_CALL row)
            : base(model, mapper, row)
        {
            // Only events are bound here, so skipping setDefaultValues leaves every loaded column
            // untouched.
            bindEvents();
        }

        /// <summary>
        /// There are no defaults, so a new alarm entry starts from the empty row.
        /// </summary>
        private void setDefaultValues()
        {
                        }

                    /// <summary>
                    /// Stored as seconds since 1970-01-01 and shown in local time.
                    /// </summary>
                    public DateTime time_stamp
                    {
                        // The stored seconds are added to a base date of unspecified kind, which
                        // ToLocalTime treats as UTC. For example, a stored 3600 gives 1970-01-01
                        // 01:00 UTC, which is then shifted into the local zone.
                        get { return new DateTime(1970, 01, 01).AddSeconds( _row.time_stamp ).ToLocalTime(); }
                        set
                        {
                            // In read-only mode the assignment is dropped silently, with no column
                            // update and no change notification.
                            if (IsReadOnly) return;

                            // Rounds down to whole seconds in UTC before storing.
                            UpdateColumn("time_stamp", (uint)((value.ToUniversalTime() - new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds));
                            // Because of the truncation above, setting 1970-01-01 00:01:30.9 UTC
                            // stores 90, and reading it back gives 00:01:30 without the .9.
                            OnPropertyChanged("time_stamp");
                        }
                    }
        
                    public string tel_num
                    {
                        // String columns are read through GetStringColumnValue rather than
                        // returned raw; tel_num, sn_number and note all take this path.
                        get { return GetStringColumnValue(_row.tel_num); }
                        set
                        {
                            if (IsReadOnly) return;

                            // The caller's value goes to UpdateColumn unchanged; this class does
                            // no trimming or format checks on the number.
                            UpdateColumn("tel_num", value);
                            OnPropertyChanged("tel_num");
                        }
                    }
        
                    public string sn_number
                    {
                        get { return GetStringColumnValue(_row.sn_number); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("sn_number", value);
                            OnPropertyChanged("sn_number");
                        }
                    }
        
                            /// <summary>
                            /// Related lift, loaded eagerly; the setter updates the cache first and
                            /// then the column.
                            /// </summary>
                            [ManyToOne("lift", FetchType = FetchType.EAGER)]
                    private LIFT _lift;
                

                    public LIFT lift
                    {
                        get
                        {
                            // The key must match the underscored field name that carries the
                            // ManyToOne attribute, and the setter writes under that same key.
                            CheckLazy("_lift");
                            return _lift;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _lift = value;

                            // The LIFT entity itself, not an id, goes to UpdateColumn under the
                            // field key; a null value is not filtered out here.
                            UpdateColumn("_lift", value);
                            OnPropertyChanged("lift");
                        }
                    }
        
                            [ManyToOne("lift_tel_num", FetchType = FetchType.EAGER)]
                    private LIFT_TEL_NUM _lift_tel_num;
                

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

                            // As with lift, the cached field is replaced before the column write,
                            // so from then on the getter returns this object.
                            _lift_tel_num = value;

                            UpdateColumn("_lift_tel_num", value);
                            OnPropertyChanged("lift_tel_num");
                        }
                    }
        
                            /// <summary>
                            /// The handling user and calling_user below are two separate references
                            /// to USER, stored in separate columns.
                            /// </summary>
                            [ManyToOne("user", FetchType = FetchType.EAGER)]
                    private USER _user;
                

                    public USER user
                    {
                        get
                        {
                            // This uses the same lazy check as the other references; the field is
                            // separate from _calling_user, so the two users never share a cache.
                            CheckLazy("_user");
                            return _user;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _user = value;

                            UpdateColumn("_user", value);
                            OnPropertyChanged("user");
                        }
                    }
        
                    /// <summary>
                    /// A plain shaft number, independent of the shaft reference further down; the
                    /// two are set separately.
                    /// </summary>
                    public int shaft_number
                    {
                        get { return _row.shaft_number; }
                        set
                        {
                            if (IsReadOnly) return;

                            // Any int is accepted, with no check against the data of the shaft
                            // reference.
                            UpdateColumn("shaft_number", value);
                            OnPropertyChanged("shaft_number");
                        }
                    }
        
                    public GenAUDIO_UNIT_POSITION audio_unit_position
                    {
                        // The enum value comes straight from the row field with no conversion.
                        get { return _row.audio_unit_position; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("audio_unit_position", value);
                            OnPropertyChanged("audio_unit_position");
                        }
                    }
        
                    public string note
                    {
                        get { return GetStringColumnValue(_row.note); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("note", value);
                            OnPropertyChanged("note");
                        }
                    }
        
                    public GenALARM_CALL_STATE call_state
                    {
                        // call_state is read from the row as the generated enum; the setter stores
                        // any value of that type without checking which state came before.
                        get { return _row.call_state; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("call_state", value);
                            OnPropertyChanged("call_state");
                        }
                    }
        
                            [ManyToOne("calling_user", FetchType = FetchType.EAGER)]
                    private USER _calling_user;
                

                    public USER calling_user
                    {
                        get
                        {
                            CheckLazy("_calling_user");
                            return _calling_user;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _calling_user = value;

                            // Writing under "_calling_user" means assigning the caller never
                            // touches the handling user's cached field or column.
                            UpdateColumn("_calling_user", value);
                            OnPropertyChanged("calling_user");
                        }
                    }
        
                            /// <summary>
                            /// Eager reference to the shaft entity; the mapper key is "_shaft".
                            /// </summary>
                            [ManyToOne("shaft", FetchType = FetchType.EAGER)]
                    private SHAFT _shaft;
                

                    public SHAFT shaft
                    {
                        get
                        {
                            // Loads the shaft if needed before the field is returned.
                            CheckLazy("_shaft");
                            return _shaft;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _shaft = value;

                            // The shaft entity goes to UpdateColumn under "_shaft", and
                            // shaft_number keeps its old value.
                            UpdateColumn("_shaft", value);
                            OnPropertyChanged("shaft");
                        }
                    }
        
                    public int duration
                    {
                        // duration is a raw int from the row, and this class applies no unit
                        // conversion to it.
                        get { return _row.duration; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("duration", value);
                            OnPropertyChanged("duration");
                        }
                    }
        
                    /// <summary>
                    /// internal_call, completed_elsewhere and dispatched_by_server are plain ints,
                    /// and their setters store any value, not just 0 or 1.
                    /// </summary>
                    public int internal_call
                    {
                        get { return _row.internal_call; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("internal_call", value);
                            OnPropertyChanged("internal_call");
                        }
                    }
        
                    public int completed_elsewhere
                    {
                        get { return _row.completed_elsewhere; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("completed_elsewhere", value);
                            OnPropertyChanged("completed_elsewhere");
                        }
                    }
        
                    public int dispatched_by_server
                    {
                        get { return _row.dispatched_by_server; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("dispatched_by_server", value);
                            OnPropertyChanged("dispatched_by_server");
                        }
                    }
        
    }
}
