/*
 * Holds four checking-call filter flags as plain auto-properties. Assigning them raises no change
 * notification to bound views.
 */
using AppLib;

namespace ServerViewModelLib.Configuration.Reporting
{
    public class ReportingFilterCheckingViewModel : ViewModelBase
    {
        #region props and vars
                
        public bool CheckingCallFilterIncomingOk { get; set; }

        public bool CheckingCallFilterIncomingError { get; set; }

        public bool CheckingCallFilterOutgoingOk { get; set; }

        public bool CheckingCallFilterOutgoingError { get; set; }
        #endregion
    }
}
