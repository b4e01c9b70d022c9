/*
 * Wraps a server CHECKING_CALL record for display, exposing its time stamp and a localized result
 * text.
 */
using SharedStrings;
using System;

namespace Communicator.ViewModel {
    public class CheckingCall {

        private serverModelLib.Model.CHECKING_CALL checkingCall;
        public CheckingCall(serverModelLib.Model.CHECKING_CALL checkingCall) {
            this.checkingCall = checkingCall;
        }

        public DateTime time_stamp {
            get {
            return  this.checkingCall.time_stamp;
            }
        }

        public String result_string {
            get {
                string localizedStr = this.checkingCall.result_string == null ? null : SharedStrings.Resources.ResourceManager.GetString(this.checkingCall.result_string);
                // The stored result is used as a resource key. A null or unknown key yields an
                // empty string, never the raw text.
                return (localizedStr != null) ? localizedStr : string.Empty;
            }
        }
    }
}
