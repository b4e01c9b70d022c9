/*
 * Wraps a server ALARM_CALL record for display. It passes time and duration through unchanged and
 * turns the note and the handling agent into readable text.
 */
using SharedStrings;
using System;

namespace Communicator.ViewModel {

    public class AlarmCall {

        private serverModelLib.Model.ALARM_CALL alarmCall;
        public AlarmCall(serverModelLib.Model.ALARM_CALL alarmCall) {
            this.alarmCall = alarmCall;
        }

        public DateTime time_stamp {
            get {
                return this.alarmCall.time_stamp;
            }
        }
        public int duration {
            get {
                return this.alarmCall.duration;
            }
        }

        public String note {
            get {
                // The stored note is tried as a resource key. If no resource has that name the raw
                // note is shown, and a null note stays null.
                String localizedStr = this.alarmCall.note == null ? null : SharedStrings.Resources.ResourceManager.GetString(this.alarmCall.note);
                return (localizedStr != null) ? localizedStr : this.alarmCall.note;
            }
        }

        public String Agent {
            get {
                serverModelLib.Model.USER user = this.alarmCall.user;
                string resultString = string.Empty;

                // A call dispatched by the server shows the server label even when a user is
                // attached.
                if (this.alarmCall.dispatched_by_server == 1)
                    resultString = SharedStrings.Resources.CallAgentServer;
                else if (user != null) {
                    if (!string.IsNullOrEmpty(user.firstname))
                        resultString = user.firstname + " ";

                    if (!string.IsNullOrEmpty(user.surname))
                        resultString = resultString + user.surname + " ";

                    // Missing names are skipped. First name A, surname B and user name ab give "A
                    // B (ab)", while a user name alone gives "(ab)". With no user, the result
                    // stays empty.
                    resultString = resultString + "(" + user.username + ")";
                }

                return resultString;
            }
        }

    }
}
