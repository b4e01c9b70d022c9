/*
 * Builds lifts through the Lift view model over repository entities and checks how its edits reach
 * the model and the server. It covers checking-call tasks and their scheduler, group users,
 * connection state, and the checking-call result. DbSave pushes local changes, and WaitFor polls
 * until the server's answer is loaded.
 */
using System;
using System.Linq;
using pclibCS.External;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class LiftTests : ServerHost
    {
        /// <summary>
        /// Makes a number with the given checking-call periodicity, which the scheduler and the
        /// checking-call state read.
        /// </summary>
        private LIFT_TEL_NUM NewTelNum(int periodicity)
        {
            return NewEntity<LIFT_TEL_NUM>(t => { t.tel_num = NewName(); t.checking_call_periodicity = periodicity; });
        }

        /// <summary>
        /// Makes a lift entity with a number and a type, sets a name and an address through a new
        /// Lift, and saves the entity before returning the view model.
        /// </summary>
        private Lift NewLift(LIFT_TEL_NUM telNum, GenLIFT_TYPE type)
        {
            return On(() =>
            {
                var entity = Repo<LIFT>().New();
                entity.password = "2n";
                entity.tel_num = telNum;
                entity.lift_type = type;
                var lift = new Lift(entity) { Name = NewName(), Address = "Main street 1" };
                Assert.True(Repo<LIFT>().Save(entity));
                return lift;
            });
        }

        [Fact]
        public void Lift_EditedAndSaved_WithItsNumber_AndActiveCheckingCallsScheduleATask()
        {
            var telNum = NewTelNum(6);
            var lift = NewLift(telNum, GenLIFT_TYPE.DB_2N_HELIOS);
            DbSave();

            On(() =>
            {
                Assert.Equal(telNum.tel_num, lift.TelNum.TelNum);
                lift.Description = "shaft B";
                // The attempts are carried into the task's par1, as the wait below checks with 3.
                lift.CheckingCallAttempts = 3;
                lift.ActiveCheckingCalls = true;
                // Helios lifts accept active checking calls, while the Lift8 test shows another
                // type that does not.
                Assert.True(lift.ActiveCheckingCalls);
            });
            DbSave();

            // The task is found by the number in strpar1, its type and the attempt count.
            WaitFor(() => Repo<TASK>().Items.Any(t => t.strpar1 == telNum.tel_num && t.type == GenTASK_TYPE.DB_ACTIVE_CHECKING_CALL && t.par1 == 3));
            On(() =>
            {
                var scheduler = Repo<SCHEDULER>().Items.Single(s => s.task != null && s.task.strpar1 == telNum.tel_num);
                // The scheduler's hours equal the number's periodicity of 6.
                Assert.Equal(6, scheduler.hours);
                // The number's periodicity is mirrored into the scheduler.
                lift.CheckCallPeriodicity = 12;
                Assert.Equal(12, scheduler.hours);
                // The description set through the view model is now on the entity.
                Assert.Equal("shaft B", lift.LiftEntity.description);
            });
            DbSave();

            // Turning checking calls off and saving removes the task on the server.
            On(() => lift.ActiveCheckingCalls = false);
            DbSave();
            WaitFor(() => !Repo<TASK>().Items.Any(t => t.strpar1 == telNum.tel_num));
        }

        [Fact]
        public void Lift_FirstRunSetBeforeCheckingCallsAreActive_IsKept()
        {
            var lift = NewLift(NewTelNum(6), GenLIFT_TYPE.DB_2N_HELIOS);
            // A first run set while checking calls are off is held by the view model and read back
            // unchanged.
            var firstRun = new DateTime(2030, 1, 2, 8, 0, 0);

            On(() =>
            {
                lift.CheckingCallFirstRun = firstRun;
                Assert.Equal(firstRun, lift.CheckingCallFirstRun);
            });
        }

        [Fact]
        public void Lift_OfAnotherType_KeepsNoCheckingCallTask()
        {
            var telNum = NewTelNum(6);
            var lift = NewLift(telNum, GenLIFT_TYPE.DB_2N_LIFT8);
            DbSave();

            On(() =>
            {
                lift.ActiveCheckingCalls = true;
                // A Lift8 lift refuses active checking calls: the flag stays false and no task is
                // made for its number.
                Assert.False(lift.ActiveCheckingCalls);
                Assert.DoesNotContain(Repo<TASK>().Items, t => t.strpar1 == telNum.tel_num);
            });
        }

        [Fact]
        public void Lift_JoinedToAGroup_TakesTheGroupsUsers()
        {
            var anna = NewEntity<USER>(u => { u.username = NewName(); u.password = "secret"; });
            var bob = NewEntity<USER>(u => { u.username = NewName(); u.password = "secret"; });
            var group = NewEntity<LIFT_GROUP>(g => { g.name = NewName(); g.users.Add(anna); g.users.Add(bob); });
            var lift = NewLift(NewTelNum(0), GenLIFT_TYPE.DB_2N_LIFT8);
            DbSave();

            On(() =>
            {
                // Anna is added to the lift before the group is set, so the check below shows she
                // is not listed twice.
                lift.LiftEntity.users.Add(anna);
                lift.LiftGroupEntity = group;
                // The lift's users become the group's users, in the group's order.
                Assert.Equal(new[] { anna, bob }, lift.Users.ToArray());
                Assert.Same(group, lift.LiftGroupEntity);
            });
            DbSave();
            // After saving, the server's copy holds the group and still two users.
            WaitFor(() => lift.LiftEntity.lift_group == group && lift.Users.Count == 2);
        }

        [Fact]
        public void Lift_AlreadyConnectedToTheServer_CanBeTunnelled()
        {
            var lift = NewLift(NewTelNum(0), GenLIFT_TYPE.DB_2N_LIFT8);
            DbSave();
            var row = NewRow<GenDbCONNECTION>();
            // The connection row points at the lift by its id.
            row.lift_id = On(() => lift.LiftEntity.Id);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.CONNECTION, row);
            WaitFor(() => Repo<CONNECTION>().Items.Any(c => c.lift_id == lift.LiftEntity));

            // A lift view model made after its connection was loaded.
            On(() =>
            {
                // This Lift is made after the connection is in the repository, so its state
                // reflects the connection already loaded.
                var connected = new Lift(lift.LiftEntity);
                Assert.Equal(LiftConnectedState.ConnectedToServer, connected.ConnectedState);
                Assert.True(connected.ConnectDisconnectCmd.CanExecute(null));
            });
        }

        /// <summary>
        /// Writes a checking-call row on the server for the lift and its number with the given
        /// result, then waits until the repository holds one more row than before.
        /// </summary>
        private void ServerCheckingCall(Lift lift, int result)
        {
            var row = NewRow<GenDbCHECKING_CALL_LAST>();
            row.time_stamp = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            row.lift = On(() => lift.LiftEntity.Id);
            row.lift_tel_num = On(() => lift.TelNum.LiftTelNumEntity.Id);
            row.result = result;
            // Counting first lets the wait tell the new row apart from earlier ones.
            var count = On(() => Repo<CHECKING_CALL_LAST>().Items.Count);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.CHECKING_CALL_LAST, row);
            WaitFor(() => Repo<CHECKING_CALL_LAST>().Items.Count > count);
        }

        [Fact]
        public void CheckingCalls_WithinThePeriod_DecideTheLiftsState()
        {
            var lift = NewLift(NewTelNum(6), GenLIFT_TYPE.DB_2N_LIFT8);
            DbSave();
            // With no checking call yet in the period, the state is Error.
            Assert.Equal(CheckingCallResult.Error, On(() => lift.IsCheckingCallOk));

            ServerCheckingCall(lift, 1);
            // UpdateLastCheckingCall reads the newly arrived row into the lift's state.
            On(() => lift.UpdateLastCheckingCall());
            // Result 1 gives Ok.
            Assert.Equal(CheckingCallResult.Ok, On(() => lift.IsCheckingCallOk));

            ServerCheckingCall(lift, 0);
            On(() => lift.UpdateLastCheckingCall());
            // Result 0, now the latest call, gives Invalid.
            Assert.Equal(CheckingCallResult.Invalid, On(() => lift.IsCheckingCallOk));

            // Without a period every lift counts as checked.
            On(() => { lift.CheckCallPeriodicity = 0; lift.UpdateLastCheckingCall(); });
            Assert.Equal(CheckingCallResult.Ok, On(() => lift.IsCheckingCallOk));
        }
    }
}
