/*
 * Exposes one checking-call row of type GenDbCHECKING_CALL as an entity whose properties read from
 * the row and push changes through UpdateColumn, raising a change notification after each update.
 * Timestamps are stored as whole seconds since the Unix epoch and converted to and from local
 * DateTime values. The lift and lift_tel_num properties hold related LIFT and LIFT_TEL_NUM
 * entities in attributed fields, and CheckLazy is called on each field before it is read. Every
 * setter does nothing while IsReadOnly is true.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    public class CHECKING_CALL : EntityBase<GenDbCHECKING_CALL, CHECKING_CALL>
    {
        /// <summary>
        /// Exposes the generated row type this entity wraps, the same type the second constructor
        /// takes as its row argument.
        /// </summary>
        public static Type RowType = typeof(GenDbCHECKING_CALL);

        /// <summary>
        /// Builds an entity without a supplied row; setDefaultValues runs before bindEvents is
        /// called.
        /// </summary>
        internal CHECKING_CALL(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Wraps an existing row and skips setDefaultValues, so the values already in the row are
        /// kept.
        /// </summary>
        internal CHECKING_CALL(ServerModel model, ModelMapper mapper, GenDbCHECKING_CALL row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        /// <summary>
        /// Empty, so a checking call built without a row gets no defaults from this method.
        /// </summary>
        private void setDefaultValues()
        {
                        }

                    public DateTime time_stamp
                    {
                        // The epoch is built with unspecified kind, which ToLocalTime treats as
                        // UTC; a stored 86400 reads as 1970-01-02 00:00 UTC, shown in local time.
                        get { return new DateTime(1970, 01, 01).AddSeconds( _row.time_stamp ).ToLocalTime(); }
                        set
                        {
                            // A read-only entity ignores the assignment silently, with no column
                            // update and no notification.
                            if (IsReadOnly) return;

                            // Converts to UTC first so the offset is measured against the UTC
                            // epoch; the double-to-uint cast drops fractional seconds, so 90.7
                            // seconds after the epoch is stored as 90.
                            UpdateColumn("time_stamp", (uint)((value.ToUniversalTime() - new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds));
                            OnPropertyChanged("time_stamp");
                        }
                    }
        
                    public string tel_num
                    {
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
        
                            [ManyToOne("lift", FetchType = FetchType.EAGER)]
                    private LIFT _lift;
                

                    public LIFT lift
                    {
                        get
                        {
                            // CheckLazy receives the name of the attributed field so that field is
                            // handled before it is returned.
                            CheckLazy("_lift");
                            return _lift;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _lift = value;

                            // The key passed here is the field name _lift rather than a column
                            // name, and it matches the field assigned on the line above.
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

                            _lift_tel_num = value;

                            // Follows the same pattern as lift: the field is assigned first, then
                            // UpdateColumn receives the field name and the entity.
                            UpdateColumn("_lift_tel_num", value);
                            OnPropertyChanged("lift_tel_num");
                        }
                    }
        
                    public int result
                    {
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
                        // Returns the generated GenCHECKING_CALL_TYPE value straight from the row,
                        // without any conversion.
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
