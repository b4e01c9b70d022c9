/*
 * Checks that a CheckingCall wrapper follows its entity. Changing the entity's result string
 * raises ResultString on the wrapper, and the wrapper then returns the new value.
 */
using System;
using serverModelLib.Model;
using Xunit;

namespace ServerViewModelLib.Tests
{
    public class CheckingCallTests : ServerHost
    {
        [Fact]
        public void CheckingCall_ShowsTheEntitysNewResultString()
        {
            var entity = NewEntity<CHECKING_CALL_LAST>(c => { c.tel_num = NewName(); c.time_stamp = DateTime.Now; c.result_string = "CPC_OK"; });
            On(() =>
            {
                var call = new CheckingCall(entity);
                string raised = null;
                // This keeps the last name raised, so ResultString must be the final notification
                // from the change.
                call.PropertyChanged += (s, e) => raised = e.PropertyName;
                entity.result_string = "CPC_FAILED";
                Assert.Equal("ResultString", raised);
                Assert.Equal("CPC_FAILED", call.ResultString);
            });
        }
    }
}
