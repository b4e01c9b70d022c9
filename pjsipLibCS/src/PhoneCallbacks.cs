namespace pjsipLibCS
{
    /// <summary>
    /// The handlers Phone calls for the wrapper's events. Each NotDispatched handler runs first,
    /// on the wrapper's thread; the other runs through the dispatcher given to Phone.Start.
    /// </summary>
    public class PhoneCallbacks
    {
        public PhoneOnAcceptIncomingCallDel onAcceptIncomingCall;
        public PhoneOnAcceptIncomingCallDel onAcceptIncomingCallNotDispatched;
        public PhoneOnCallStartedDel onCallStarted;
        public PhoneOnCallStartedDel onCallStartedNotDispatched;
        public PhoneOnCallEndsDel onCallEnded;
        public PhoneOnCallEndsDel onCallEndsNotDispatched;
        public PhoneOnIncomingDtmfDel onIncomingDtmf;
        public PhoneOnIncomingDtmfDel onIncomingDtmfNotDispatched;
        public PhoneOnLineRegisteredDel onLineRegistered;
        public PhoneOnLineRegisteredDel onLineRegisteredNotDispatched;
        public PhoneOnCallEndsDel onCallWasNotAccepted;
        public PhoneOnCallEndsDel onCallWasNotAcceptedNotDispatched;
        public PhoneOnIncomingMessage onIncomingMessage;
        public PhoneOnIncomingMessage onIncomingMessageNotDispatched;
        public PhoneOnIncomingVideoWindowShown onIncomingVideoWindowShown;
        public PhoneOnIncomingVideoWindowShown onIncomingVideoWindowShownNotDispatched;
    }
}
