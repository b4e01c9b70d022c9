/*
 * Wraps one generated report row as a model entity tied to a lift group through an eager
 * many-to-one reference. The properties fall into groups: a def value, subject and body texts for
 * checking, alarm, outgoing and instant reports, and integer counters, filters and activity flags.
 * Every setter follows the same sequence: it returns silently when read-only, writes the column
 * through UpdateColumn and then raises OnPropertyChanged with the property name. Getters read the
 * row directly, and string columns pass through GetStringColumnValue.
 */
using System;

using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model
{
    /// <summary>
    /// The generic arguments bind _row to GenDbREPORT, so each getter is a typed read of one row
    /// column.
    /// </summary>
    public class REPORT : EntityBase<GenDbREPORT, REPORT>
    {
        /// <summary>
        /// This is the only reference on a report. The field is tagged with the column name
        /// "lift_group", while the accessors below use the field name "_lift_group".
        /// </summary>
        [ManyToOne("lift_group", FetchType = FetchType.EAGER)]
        private LIFT_GROUP _lift_group;

        /// <summary>
        /// def is a plain int column with no range check in the setter, so any integer is written
        /// as given.
        /// </summary>
        public int def
        {
            get
            {
                return _row.def;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("def", value);
                OnPropertyChanged("def");
            }
        }

        public LIFT_GROUP lift_group
        {
            get
            {
                // CheckLazy is given the backing field name, not the column name, before the
                // cached field is returned.
                CheckLazy("_lift_group");
                return _lift_group;
            }
            set
            {
                if (IsReadOnly) return;
                // The field is updated before the column, so reading lift_group right after
                // assignment returns the new group.
                _lift_group = value;
                UpdateColumn("_lift_group", value);
                OnPropertyChanged("lift_group");
            }
        }

        /// <summary>
        /// Text ktery se pripoji k diagnostice
        /// </summary>
        public string checking_body_text
        {
            get
            {
                // String texts go through GetStringColumnValue rather than returning the row
                // member directly, unlike the int columns below.
                return GetStringColumnValue(_row.checking_body_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("checking_body_text", value);
                OnPropertyChanged("checking_body_text");
            }
        }

        /// <summary>
        /// Text ktery se dá do predmetu mailu pri diagnostice
        /// </summary>
        public string checking_subject_text
        {
            get
            {
                return GetStringColumnValue(_row.checking_subject_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("checking_subject_text", value);
                OnPropertyChanged("checking_subject_text");
            }
        }

        /// <summary>
        /// Text ktery se pripoji k poruchovemu hlaseni
        /// </summary>
        public string alarm_body_text
        {
            get
            {
                return GetStringColumnValue(_row.alarm_body_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("alarm_body_text", value);
                OnPropertyChanged("alarm_body_text");

            }
        }

        /// <summary>
        /// Text ktery se dá do predmetu mailu u poruchoveho hlaseni
        /// </summary>
        public string alarm_subject_text
        {
            get
            {
                return GetStringColumnValue(_row.alarm_subject_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("alarm_subject_text", value);
                OnPropertyChanged("alarm_subject_text");

            }
        }

        /// <summary>
        /// Text ktery se pripoji k odchozimu hovoru
        /// </summary>
        public string outgoing_body_text
        {
            get
            {
                return GetStringColumnValue(_row.outgoing_body_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("outgoing_body_text", value);
                OnPropertyChanged("outgoing_body_text");

            }
        }

        /// <summary>
        /// Text ktery se dá do predmetu mailu u odchoziho hovoru
        /// </summary>
        public string outgoing_subject_text
        {
            get
            {
                return GetStringColumnValue(_row.outgoing_subject_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("outgoing_subject_text", value);
                OnPropertyChanged("outgoing_subject_text");

            }
        }

        /// <summary>
        /// The three *_calls counts share one pattern: a raw int read from the row and written back
        /// unchanged, with no validation of negative or zero values.
        /// </summary>
        public int checking_calls
        {
            get
            {
                return _row.checking_calls;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("checking_calls", value);
                OnPropertyChanged("checking_calls");
            }
        }

        public int alarm_calls
        {
            get
            {
                return _row.alarm_calls;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("alarm_calls", value);
                OnPropertyChanged("alarm_calls");
            }
        }

        public int outgoing_calls
        {
            get
            {
                return _row.outgoing_calls;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("outgoing_calls", value);
                OnPropertyChanged("outgoing_calls");
            }
        }

        /// <summary>
        /// The *_calls_filter columns are plain ints in the same way. This class does not interpret
        /// their values.
        /// </summary>
        public int checking_calls_filter
        {
            get
            {
                return _row.checking_calls_filter;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("checking_calls_filter", value);
                OnPropertyChanged("checking_calls_filter");
            }
        }

        public int alarm_calls_filter
        {
            get
            {
                return _row.alarm_calls_filter;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("alarm_calls_filter", value);
                OnPropertyChanged("alarm_calls_filter");
            }
        }

        public int outgoing_calls_filter
        {
            get
            {
                return _row.outgoing_calls_filter;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("outgoing_calls_filter", value);
                OnPropertyChanged("outgoing_calls_filter");
            }
        }

        /// <summary>
        /// This is kept as an int rather than a bool, so any integer is accepted on set. Callers
        /// decide what the stored number means.
        /// </summary>
        public int is_instant_report_active
        {
            get
            {
                return _row.is_instant_report_active;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("is_instant_report_active", value);
                OnPropertyChanged("is_instant_report_active");
            }
        }

        /// <summary>
        /// This follows the same int-flag pattern as is_instant_report_active, and the class does
        /// not link the two values.
        /// </summary>
        public int is_instant_report_alarm_calls_active
        {
            get
            {
                return _row.is_instant_report_alarm_calls_active;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("is_instant_report_alarm_calls_active", value);
                OnPropertyChanged("is_instant_report_alarm_calls_active");
            }
        }

        public int is_instant_report_check_calls_active
        {
            get
            {
                return _row.is_instant_report_check_calls_active;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("is_instant_report_check_calls_active", value);
                OnPropertyChanged("is_instant_report_check_calls_active");
            }
        }

        /// <summary>
        /// The instant texts have the same read and write path as the documented texts above. They
        /// differ only in which row column they map to.
        /// </summary>
        public string instant_body_text
        {
            get
            {
                return GetStringColumnValue(_row.instant_body_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("instant_body_text", value);
                OnPropertyChanged("instant_body_text");
            }
        }

        public string instant_subject_text
        {
            get
            {
                return GetStringColumnValue(_row.instant_subject_text); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("instant_subject_text", value);
                OnPropertyChanged("instant_subject_text");
            }
        }

        /// <summary>
        /// The value is read through GetStringColumnValue like the other text columns and is stored
        /// without length or content checks.
        /// </summary>
        public string instant_group_description
        {
            get
            {
                return GetStringColumnValue(_row.instant_group_description); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("instant_group_description", value);
                OnPropertyChanged("instant_group_description");
            }
        }

        /// <summary>
        /// Constructor for a new report without a row. Defaults run before events are bound,
        /// matching the other entities in this model.
        /// </summary>
        internal REPORT(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Constructor that wraps an already loaded row. setDefaultValues is skipped, so only event
        /// binding runs.
        /// </summary>
        internal REPORT(ServerModel model, ModelMapper mapper, GenDbREPORT row) : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {

        }

        /// <summary>
        /// Exposes the generated row type as a public static field, the same type used as the
        /// base's first generic argument.
        /// </summary>
        public static Type RowType = typeof(GenDbREPORT);
    }
}
