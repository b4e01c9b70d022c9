/*
 * Checks that a checking-call view model stops following the server once it is disposed. A row is
 * created on the server after disposal, and the test waits until the repository holds it. Its
 * absence from the view model's calls therefore cannot come from the row not having arrived yet.
 */
using System;
using System.Linq;
using pclibCS.External;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class CheckingCallViewModelTests : ServerHost
    {
        [Fact]
        public void CheckingCalls_AfterDispose_NoLongerFollowTheServer()
        {
            var log = On(() => new CheckingCallViewModel());
            On(() => log.Dispose());

            var telNum = NewName();
            var row = NewRow<GenDbCHECKING_CALL_LAST>();
            row.tel_num = Text(telNum, row.tel_num.Length);
            row.time_stamp = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.CHECKING_CALL_LAST, row);
            WaitFor(() => Repo<CHECKING_CALL_LAST>().Items.Any(c => c.tel_num == telNum));

            Assert.DoesNotContain(On(() => log.Calls.ToList()), c => c.TelNum == telNum);
        }
    }
}
