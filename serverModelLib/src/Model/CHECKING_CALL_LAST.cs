/*
 * Wraps one generated row of the latest-checking-call table and behaves the same way as
 * CHECKING_CALL. Scalar getters read the row and convert the epoch-second time_stamp to local
 * time. The lift and lift-number references come from cached fields that CheckLazy fills on first
 * read. Each setter returns at once in read-only mode; otherwise it writes through UpdateColumn
 * and then raises OnPropertyChanged. Only the constructor without a row runs the empty defaults
 * step, and both constructors bind events last.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    /// <summary>
    /// Same fields as CHECKING_CALL, mapped to a separate table for the latest checking call.
    /// </summary>
    public class CHECKING_CALL_LAST : EntityBase<GenDbCHECKING_CALL_LAST, CHECKING_CALL_LAST>
    {
        /// <summary>
        /// Generated row type for this table, matching the first type argument of EntityBase.
        /// </summary>
        public static Type RowType = typeof(GenDbCHECKING_CALL_LAST);

        /// <summary>
        /// Used for a new row. The defaults step runs first and bindEvents runs last, as in the
        /// other entities.
        /// </summary>
        internal CHECKING_CALL_LAST(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Existing row; stored values are kept as loaded.
        /// </summary>
        internal CHECKING_CALL_LAST(ServerModel model, ModelMapper mapper, GenDbCHECKING_CALL_LAST row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        /// <summary>
        /// There are no defaults, so a new entity starts from the empty row.
        /// </summary>
        private void setDefaultValues()
        {
                        }

                    /// <summary>
                    /// Seconds since 1970-01-01 in the row, returned converted to local time.
                    /// </summary>
                    public DateTime time_stamp
                    {
                        // A stored 7200 becomes 1970-01-01 02:00 UTC, because ToLocalTime treats
                        // the unspecified base date as UTC, and is then shown in the local zone.
                        get { return new DateTime(1970, 01, 01).AddSeconds( _row.time_stamp ).ToLocalTime(); }
                        set
                        {
                            if (IsReadOnly) return;

                            // UTC whole seconds; sub-second parts are truncated by the cast to
                            // uint.
                            UpdateColumn("time_stamp", (uint)((value.ToUniversalTime() - new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds));
                            // For example, setting 00:00:59.99 UTC stores 59, so a value read back
                            // can be up to a second earlier than the one set.
                            OnPropertyChanged("time_stamp");
                        }
                    }
        
                    public string tel_num
                    {
                        // Read through GetStringColumnValue, as are lift_id, result_string and
                        // note.
                        get { return GetStringColumnValue(_row.tel_num); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("tel_num", value);
                            OnPropertyChanged("tel_num");
                        }
                    }
        
                    public string lift_id
                    {
                        get { return GetStringColumnValue(_row.lift_id); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("lift_id", value);
                            OnPropertyChanged("lift_id");
                        }
                    }
        
                            /// <summary>
                            /// The string lift_id above and this reference are set independently.
                            /// </summary>
                            [ManyToOne("lift", FetchType = FetchType.EAGER)]
                    private LIFT _lift;
                

                    public LIFT lift
                    {
                        get
                        {
                            // Loads the lift under the same "_lift" key that the setter writes
                            // with.
                            CheckLazy("_lift");
                            return _lift;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _lift = value;

                            // The LIFT entity is passed to UpdateColumn as is; lift_id keeps its
                            // stored string.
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
                            // Loads the related number if needed before the cached field is
                            // returned.
                            CheckLazy("_lift_tel_num");
                            return _lift_tel_num;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            // The cache is set before the column update, so the getter returns the
                            // new number immediately.
                            _lift_tel_num = value;

                            UpdateColumn("_lift_tel_num", value);
                            OnPropertyChanged("lift_tel_num");
                        }
                    }
        
                    public int result
                    {
                        // result is a raw int and result_string is separate text; neither setter
                        // changes the other.
                        get { return _row.result; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("result", value);
                            OnPropertyChanged("result");
                        }
                    }
        
                    public string result_string
                    {
                        get { return GetStringColumnValue(_row.result_string); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("result_string", value);
                            OnPropertyChanged("result_string");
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
        
                    public GenCHECKING_CALL_TYPE type
                    {
                        // The checking-call type is stored as the generated enum with no further
                        // check.
                        get { return _row.type; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("type", value);
                            OnPropertyChanged("type");
                        }
                    }
        
    }
}
