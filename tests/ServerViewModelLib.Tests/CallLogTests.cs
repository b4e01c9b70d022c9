/*
 * Checks that an alarm-call view model made before a server-side create shows the new call. It
 * then checks that the call drops out after a server-side delete of the same row.
 */
using System;
using System.Linq;
using pclibCS.External;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class CallLogTests : ServerHost
    {
        [Fact]
        public void AlarmCalls_FollowTheServersLastCalls_AddedAndRemoved()
        {
            var telNum = NewName();
            var row = NewRow<GenDbALARM_CALL_LAST>();
            row.tel_num = Text(telNum, row.tel_num.Length);
            // This is seconds since the Unix epoch, truncated to a uint.
            row.time_stamp = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            var log = On(() => new AlarmCallViewModel());
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.ALARM_CALL_LAST, row);
            WaitFor(() => log.Calls.Any(c => c.TelNum == telNum));

            // The delete names the row by id, which only the loaded entity knows, so the id is
            // read back from the repository.
            row.id = On(() => Repo<ALARM_CALL_LAST>().Items.Single(c => c.tel_num == telNum).Id);
            ServerSave(ELnCRUDType.Delete, GenTABLE_TYPE.ALARM_CALL_LAST, row);
            WaitFor(() => !log.Calls.Any(c => c.TelNum == telNum));
        }
    }
}
