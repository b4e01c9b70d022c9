/*
 * Links a report to a user through a generated row with two eager many-to-one references. Each
 * reference getter calls CheckLazy before returning its field. Each setter is ignored when
 * read-only, and otherwise updates the field, the column and the change notification in that
 * order.
 */
using System;

using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model
{
    public class REPORT_USER_DESTINATION : EntityBase<GenDbREPORT_USER_DESTINATION, REPORT_USER_DESTINATION>
    {
        [ManyToOne("report", FetchType = FetchType.EAGER)]
        private REPORT _report;

        /// <summary>
        /// The field carries the column name "user", but the accessors use "_user" for CheckLazy
        /// and UpdateColumn.
        /// </summary>
        [ManyToOne("user", FetchType = FetchType.EAGER)]
        private USER _user;

        public REPORT report
        {
            get
            {
                CheckLazy("_report");
                return _report;
            }
            set
            {
                if (IsReadOnly) return;
                _report = value;
                UpdateColumn("_report", value);
                OnPropertyChanged("report");
            }
        }

        public USER user
        {
            get
            {
                CheckLazy("_user");
                return _user;
            }
            set
            {
                if (IsReadOnly) return;
                // Assigning the field first keeps the getter consistent with the pending column
                // update.
                _user = value;
                UpdateColumn("_user", value);
                OnPropertyChanged("user");
            }
        }

        internal REPORT_USER_DESTINATION(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        internal REPORT_USER_DESTINATION(ServerModel model, ModelMapper mapper, GenDbREPORT_USER_DESTINATION row) : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {

        }

        public static Type RowType = typeof(GenDbREPORT_USER_DESTINATION);
    }
}
