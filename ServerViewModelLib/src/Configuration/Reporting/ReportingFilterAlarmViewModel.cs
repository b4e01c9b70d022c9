/*
 * Holds five alarm-call filter flags as plain auto-properties. Setting them raises no change
 * notification, so a bound view shows only the values present when it reads them.
 */
using AppLib;

namespace ServerViewModelLib.Configuration.Reporting
{
    public class ReportingFilterAlarmViewModel : ViewModelBase
    {
        #region props and vars
                
        public bool AlarmCallFilterReceived { get; set; }

        public bool AlarmCallFilterMissed { get; set; }

        public bool AlarmCallFilterOutgoingAnswered { get; set; }

        public bool AlarmCallFilterTransferredCall { get; set; }

        public bool AlarmCallFilterUnknown { get; set; }
        #endregion
    }
}
