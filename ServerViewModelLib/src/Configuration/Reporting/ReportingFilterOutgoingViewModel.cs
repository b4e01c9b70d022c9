/*
 * Holds two outgoing-call filter flags as plain auto-properties that raise no change notification.
 */
using AppLib;

namespace ServerViewModelLib.Configuration.Reporting
{
    public class ReportingFilterOutgoingViewModel : ViewModelBase
    {
        #region props and vars
                
        public bool OutgoingCallFilterOk { get; set; }

        public bool OutgoingCallFilterMissed { get; set; }
        #endregion
    }
}
