/*
 * Wraps a generated row that holds the destination numbers for one report. It is linked to its
 * REPORT through an eager many-to-one reference and keeps three string destinations for the
 * checking, outgoing and alarm cases. Setters return silently when read-only; otherwise they write
 * the column and raise a property-change notification.
 */
using System;

using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model
{
    public class REPORT_EMAIL_DESTINATION : EntityBase<GenDbREPORT_EMAIL_DESTINATION, REPORT_EMAIL_DESTINATION>
    {
        /// <summary>
        /// The field is tagged with column "report", while the accessors refer to it by the field
        /// name "_report".
        /// </summary>
        [ManyToOne("report", FetchType = FetchType.EAGER)]
        private REPORT _report;

        public REPORT report
        {
            get
            {
                CheckLazy("_report");
                // The field is returned only after CheckLazy has run for "_report".
                return _report;
            }
            set
            {
                if (IsReadOnly) return;
                // The field is assigned before UpdateColumn, so the new report is visible through
                // the getter at once.
                _report = value;
                UpdateColumn("_report", value);
                OnPropertyChanged("report");
            }
        }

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

        /// <summary>
        /// Cisla volanych pri diagnostice
        /// </summary>
        public string checking_call_destination
        {
            get
            {
                // The whole destination list is held as a single string column. No splitting or
                // validation of the numbers happens here.
                return GetStringColumnValue(_row.checking_call_destination); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("checking_call_destination", value);
                OnPropertyChanged("checking_call_destination");
            }
        }

        /// <summary>
        /// Cisla volanych pri odchozich hovorech
        /// </summary>
        public string outgoing_call_destination
        {
            get
            {
                return GetStringColumnValue(_row.outgoing_call_destination); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("outgoing_call_destination", value);
                OnPropertyChanged("outgoing_call_destination");
            }
        }
        /// <summary>
        /// Cisla volanych pri poruchovych hlaseních
        /// </summary>
        public string alarm_call_destination
        {
            get
            {
                return GetStringColumnValue(_row.alarm_call_destination); ;
            }
            set
            {
                if (IsReadOnly) return;
                UpdateColumn("alarm_call_destination", value);
                OnPropertyChanged("alarm_call_destination");
            }
        }

        /// <summary>
        /// Constructor for a new destination row, which applies setDefaultValues and then binds
        /// events.
        /// </summary>
        internal REPORT_EMAIL_DESTINATION(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Constructor that wraps an existing row and binds events only.
        /// </summary>
        internal REPORT_EMAIL_DESTINATION(ServerModel model, ModelMapper mapper, GenDbREPORT_EMAIL_DESTINATION row) : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {

        }

        /// <summary>
        /// Public static reference to the generated row type for this entity.
        /// </summary>
        public static Type RowType = typeof(GenDbREPORT_EMAIL_DESTINATION);
    }
}
