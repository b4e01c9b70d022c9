/*
 * Drives ServerModel end to end against a live pclib server. Rows are made through the model's
 * repositories, sent with DbSave, and then checked either in the model's collections or in the
 * server's own rows fetched by GetList transactions. Run posts a step to the dispatcher thread and
 * blocks up to ten seconds for its result, On wraps plain calls in Run, and WaitFor polls because
 * server notifications arrive later. ServerSave acts as another client, and Reconnect makes the
 * model reload, so the tests can check how references are linked in whatever order their rows
 * arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppLib;
using pclibCS;
using pclibCS.Database.Cache;
using pclibCS.Database.Model;
using pclibCS.External;
using pclibCS.Protocol;
using serverModelLib.Model;
using Tests.Shared;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Tests
{
    /// <summary>
    /// Joins ServerModel as the dispatcher program does: LnMain using a ModelMapper, logged in to
    /// the pclib stand-in, a ServerModel on LnMain.Mapper, Init after connecting and Reset after
    /// disconnecting. All model work runs on one dispatcher thread, as on a UI thread. The
    /// stand-in keeps its tables for the whole run, so every test names its rows afresh.
    /// </summary>
    public class ServerModelTests : IDisposable
    {
        /// <summary>
        /// Static, so names stay unique across every test instance while the server keeps rows from
        /// earlier tests.
        /// </summary>
        private static int _names;
        private readonly TestDispatcher _queue = new TestDispatcher();
        private readonly LnMain _main;
        private readonly ServerModel _model;


        /// <summary>
        /// Connect must finish before the model is built and initialised; both of those steps run
        /// on the dispatcher thread.
        /// </summary>
        public ServerModelTests()
        {
            _main = new LnMain(new TestTimers());
            _main.UseDatabase(new ModelMapper());
            _main.LoginContext.Address = "localhost";
            _main.LoginContext.Port = 7008;
            _main.LoginContext.Username = "admin";
            _main.LoginContext.Password = "admin";
            Connect();
            _model = On(() => new ServerModel(_main.Mapper));
            On(() => _model.Init());
        }

        private void Connect()
        {
            var state = Run<LnMain.MainState>(done =>
            {
                // The handler removes itself on its first call, so handlers do not pile up over
                // reconnects and a later Connect cannot reach an old done.
                LnMain.ConnectingCompletedHandler handler = null;
                handler = (s, e) => { _main.ConnectingCompleted -= handler; done(s); };
                _main.ConnectingCompleted += handler;
                _main.Connect(ELnDpClientType.communicator, _queue);
            });
            Assert.Equal(LnMain.MainState.CONNECTED, state);
            On(() => DpProtocol.GetInstance().DbVersionMatched());
        }

        /// <summary>
        /// Disconnects and connects again, so the model reads everything afresh from the server.
        /// </summary>
        private void Reconnect()
        {
            // Disconnect and Reset run in one dispatcher step, so no queued notification is
            // handled between them.
            On(() => { _main.Disconnect(); _model.Reset(); });
            Connect();
            On(() => _model.Init());
        }

        public void Dispose()
        {
            On(() => _main.Disconnect());
            _queue.Dispose();
        }

        private T Run<T>(Action<Action<T>> start)
        {
            var result = new TaskCompletionSource<T>();
            _queue.Post(() =>
            {
                // Exceptions from start go onto the task, so Result rethrows them here inside an
                // AggregateException instead of TestDispatcher only noting them; TrySetResult
                // ignores a second completion.
                try { start(r => result.TrySetResult(r)); }
                catch (Exception e) { result.TrySetException(e); }
            });
            // Each step is bounded by ten seconds, so a callback that never comes fails the test
            // instead of hanging it.
            Assert.True(result.Task.Wait(10000), "timed out");
            return result.Task.Result;
        }

        private T On<T>(Func<T> func)
        {
            // Entity and repository state is read only on the dispatcher thread, and this hands
            // the value back to the test thread.
            return Run<T>(done => done(func()));
        }

        private void On(Action action)
        {
            On(() => { action(); return true; });
        }

        private void WaitFor(Func<bool> condition)
        {
            // The deadline is checked only after a failed poll, so a condition that turns true on
            // the last try still passes; polls are 20 ms apart.
            var end = DateTime.Now.AddSeconds(10);
            while (!On(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }

        private static string NewName()
        {
            // Interlocked keeps names unique even for parallel tests; the first name handed out is
            // name1.
            return "name" + Interlocked.Increment(ref _names);
        }

        private IEntityRepository<T> Repo<T>() where T : IEntityBase
        {
            return _model.GetRepository<T>();
        }

        private void DbSave()
        {
            // DbSave hands its success flag to done, and the test fails on false.
            Assert.True(Run<bool>(done => _main.DbSave(done)));
        }

        /// <summary>
        /// A new entity, set and saved through its repository on the dispatcher thread.
        /// </summary>
        private T NewEntity<T>(Action<T> set) where T : IEntityBase
        {
            // New, set and Save run in one dispatcher step, so no notification interleaves, and
            // Save must accept the entity.
            return On(() =>
            {
                var entity = Repo<T>().New();
                set(entity);
                Assert.True(Repo<T>().Save(entity));
                return entity;
            });
        }

        private LIFT NewLift(string name)
        {
            return NewEntity<LIFT>(lift => { lift.name = name; lift.password = "2n"; });
        }

        private USER NewUser(string name)
        {
            return NewEntity<USER>(user => { user.username = name; user.password = "secret"; });
        }

        private Sequence RunSequence(Transaction transaction)
        {
            return (Sequence)Run<TransactionCollBase>(done =>
            {
                // The Sequence's completion callback passes the finished collection back through
                // Run.
                var sequence = new Sequence(true, coll => done(coll));
                sequence.Add(transaction);
                sequence.Start();
            });
        }

        /// <summary>
        /// The server's rows of a table, read past the cache.
        /// </summary>
        private T[] ServerRows<T>(GenTABLE_TYPE table)
        {
            var list = new GetList(table);
            Assert.True(RunSequence(list).Success);
            // Data holds the fetched rows as GenTableBase[], cast here to the table's row type.
            return ((GenTableBase[])list.Data).Cast<T>().ToArray();
        }

        /// <summary>
        /// Changes the server's table as another client would; the server then notifies us.
        /// </summary>
        private void ServerSave(ELnCRUDType type, GenTABLE_TYPE table, GenTableBase row)
        {
            // Both the transaction and the server's own save result must succeed.
            var save = new Save(new List<ELnCRUDAction> { new ELnCRUDAction(type, table, row) });
            Assert.True(RunSequence(save).Success);
            Assert.True(save.SaveSuccess);
        }

        private static byte[] Text(string value, int length)
        {
            // The zeroed buffer keeps the field's fixed length, so Text("shaft", 8) gives 5 text
            // bytes and 3 zeros; a value longer than the buffer makes GetBytes throw.
            var bytes = new byte[length];
            Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, 0);
            return bytes;
        }

        [Fact]
        public void Init_LoadsTheServerTablesIntoTheCollections()
        {
            var name = NewName();
            NewUser(name);
            DbSave();

            // The reconnect drops the in-memory user, so finding it by name and password shows
            // that it came back from the server.
            Reconnect();

            WaitFor(() => Repo<USER>().Items.Any(u => u.username == name && u.password == "secret"));
        }

        [Fact]
        public void Save_GivesTheNewEntityTheServersId()
        {
            var name = NewName();
            var lift = NewLift(name);
            // Before DbSave the new lift's id is at or above 0x80000000 and the lift is already
            // listed; after saving, the id is below that bound and names the server's row.
            Assert.True(On(() => lift.Id) >= 0x80000000);
            Assert.Contains(lift, On(() => Repo<LIFT>().Items.ToList()));

            DbSave();

            var id = On(() => lift.Id);
            Assert.True(id < 0x80000000);
            var row = ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT).Single(r => r.id == id);
            Assert.Equal(name, ModelMapper.GetEncodedString(row.name));
        }

        [Fact]
        public void UpdateAndDelete_ReachTheServersTable()
        {
            var lift = NewLift(NewName());
            DbSave();
            var id = On(() => lift.Id);

            // Both changed fields go out in one DbSave.
            On(() => { lift.description = "shaft B"; lift.rescue_active = 1; });
            DbSave();
            var row = ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT).Single(r => r.id == id);
            Assert.Equal("shaft B", ModelMapper.GetEncodedString(row.description));
            Assert.Equal(1, row.rescue_active);

            On(() => Repo<LIFT>().Delete(lift));
            DbSave();
            Assert.DoesNotContain(ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT), r => r.id == id);
            // The deleted entity also leaves the collection.
            Assert.DoesNotContain(lift, On(() => Repo<LIFT>().Items.ToList()));
        }

        [Fact]
        public void ServerSideChanges_ShowInTheCollection()
        {
            var lift = NewLift(NewName());
            DbSave();
            var id = On(() => lift.Id);
            var changed = new List<string>();
            lift.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            var row = ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT).Single(r => r.id == id);

            // Text fields are fixed-size byte arrays, so the new text is padded to the field's
            // current length.
            row.description = Text("changed elsewhere", row.description.Length);
            ServerSave(ELnCRUDType.Update, GenTABLE_TYPE.LIFT, row);
            WaitFor(() => lift.description == "changed elsewhere");
            Assert.Contains("description", On(() => changed.ToList()));

            var otherName = NewName();
            row.name = Text(otherName, row.name.Length);
            // The same row sent as a Create under a new name must bring a lift of that name into
            // the collection.
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.LIFT, row);
            WaitFor(() => Repo<LIFT>().Items.Any(l => l.name == otherName));

            // The row still holds the saved lift's id, so this delete must remove that entity.
            ServerSave(ELnCRUDType.Delete, GenTABLE_TYPE.LIFT, row);
            WaitFor(() => !Repo<LIFT>().Items.Contains(lift));
        }

        [Fact]
        public void Links_AreResolvedWhenTheirRowsArriveLater()
        {
            string groupName = NewName(), userName = NewName(), liftName = NewName();
            var lift = NewLift(liftName);
            var user = NewUser(userName);
            var group = NewEntity<LIFT_GROUP>(g => g.name = groupName);
            On(() => { lift.lift_group = group; lift.users.Add(user); });
            // Adding the user to the lift lists the lift on the user as well, before anything is
            // saved.
            Assert.Contains(lift, On(() => user.lifts.ToList()));
            DbSave();

            // The lifts are read first; their group, users and user links come after them.
            Reconnect();
            LIFT loaded = null;
            // The lift can appear before its user link arrives, so the wait includes the link.
            WaitFor(() => (loaded = Repo<LIFT>().Items.SingleOrDefault(l => l.name == liftName)) != null
                && loaded.users.Count == 1);
            On(() =>
            {
                Assert.Equal(groupName, loaded.lift_group.name);
                Assert.Same(loaded.lift_group, Repo<LIFT_GROUP>().Items.Single(g => g.name == groupName));
                var loadedUser = loaded.users.Single();
                Assert.Equal(userName, loadedUser.username);
                Assert.Contains(loaded, loadedUser.lifts);
            });
        }

        [Fact]
        public void LinkMadeElsewhere_IsListedOnceAfterTheLinkedRowChanges()
        {
            string userName = NewName(), liftName = NewName();
            NewUser(userName);
            NewLift(liftName);
            DbSave();
            Reconnect();
            USER user = null;
            LIFT lift = null;
            WaitFor(() => (user = Repo<USER>().Items.SingleOrDefault(u => u.username == userName)) != null
                && (lift = Repo<LIFT>().Items.SingleOrDefault(l => l.name == liftName)) != null);
            Assert.Empty(On(() => user.lifts.ToList()));

            // Another client links the two; then the lift's row changes.
            var link = new GenDbUSER_LIFT { user_id = On(() => user.Id), lift_id = On(() => lift.Id) };
            // struct_len is set to the row's marshalled size before the row is sent.
            link.struct_len = (uint)System.Runtime.InteropServices.Marshal.SizeOf(link);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.USER_LIFT, link);
            WaitFor(() => user.lifts.Contains(lift));
            var row = ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT).Single(r => r.id == link.lift_id);
            row.description = Text("changed elsewhere", row.description.Length);
            ServerSave(ELnCRUDType.Update, GenTABLE_TYPE.LIFT, row);
            WaitFor(() => lift.description == "changed elsewhere");

            // The lift's update must not list it on the user a second time.
            Assert.Same(lift, Assert.Single(On(() => user.lifts.ToList())));
        }

        [Fact]
        public void ListedEntity_StaysListedOnceWhenItsNewReferenceArrivesLater()
        {
            string liftName = NewName(), groupName = NewName(), otherName = NewName();
            var lift = NewLift(liftName);
            NewEntity<LIFT_GROUP>(g => g.name = groupName);
            DbSave();
            var cache = DbCache.GetInstance();

            // The lift is moved to a group this client has not loaded yet.
            On(() => cache.SetNotificationToTable(GenTABLE_TYPE.LIFT_GROUP, false));
            var group = ServerRows<GenDbLIFT_GROUP>(GenTABLE_TYPE.LIFT_GROUP).Single(g => ModelMapper.GetEncodedString(g.name) == groupName);
            group.name = Text(otherName, group.name.Length);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.LIFT_GROUP, group);
            // The group is read again by its new name to learn the id the server gave it.
            group = ServerRows<GenDbLIFT_GROUP>(GenTABLE_TYPE.LIFT_GROUP).Single(g => ModelMapper.GetEncodedString(g.name) == otherName);
            var row = ServerRows<GenDbLIFT>(GenTABLE_TYPE.LIFT).Single(r => r.id == On(() => lift.Id));
            row.lift_group = group.id;
            ServerSave(ELnCRUDType.Update, GenTABLE_TYPE.LIFT, row);
            // Only the raw row shows the new group id; the entity has no group object for it yet.
            WaitFor(() => ((GenDbLIFT)((IModelBase)lift).GetRow()).lift_group == group.id);
            On(() => cache.SetNotificationToTable(GenTABLE_TYPE.LIFT_GROUP, true));

            // With notifications back on, sending the group again delivers it, and the lift then
            // resolves its reference.
            ServerSave(ELnCRUDType.Update, GenTABLE_TYPE.LIFT_GROUP, group);
            WaitFor(() => lift.lift_group != null && lift.lift_group.name == otherName);

            // The late resolution must not list the lift twice.
            Assert.Single(On(() => Repo<LIFT>().Items.Where(l => l == lift).ToList()));
        }

        [Fact]
        public void Links_InACycleAreResolved()
        {
            var liftName = NewName();
            var lift = NewLift(liftName);
            var error = NewEntity<ERROR_CALL>(e => { e.lift = lift; e.note = "no audio"; });
            // The lift and its error call refer to each other, so on reload neither can be
            // resolved before the other arrives.
            On(() => lift.last_audio_error_call = error);
            DbSave();

            // The lift waits for its error call, which waits for the lift.
            Reconnect();
            LIFT loaded = null;
            WaitFor(() => (loaded = Repo<LIFT>().Items.SingleOrDefault(l => l.name == liftName)) != null);
            On(() =>
            {
                Assert.Equal("no audio", loaded.last_audio_error_call.note);
                Assert.Same(loaded, loaded.last_audio_error_call.lift);
            });
        }

        [Fact]
        public void UndoAll_RestoresTheEntitiesAndDropsTheRefusedOnes()
        {
            var lift = NewLift(NewName());
            DbSave();
            On(() => lift.description = "not saved");
            var added = NewLift(NewName());
            // As the server view models join the model: an entity whose save was refused is kept,
            // offers an undo-all, and is deleted when the undo-all runs.
            IEntityManager manager = _model;
            var refused = new List<USER>();
            On(() =>
            {
                manager.RegisterCanUndoAllFunc(() => refused.Count > 0);
                // The undo-all deletes the refused users from the repository and forgets them,
                // which turns CanUndoAll false.
                manager.UndoAllOccured += () => { refused.ForEach(Repo<USER>().Delete); refused.Clear(); };
                var user = Repo<USER>().New();
                user.username = "sixteen_chars_xx";
                // Save refuses this 16-character username, and the entity is kept so that the
                // undo-all can delete it.
                Assert.False(Repo<USER>().Save(user));
                refused.Add(user);
            });
            Assert.True(On(() => manager.CanUndoAll()));
            var cache = DbCache.GetInstance();

            Run<bool>(done =>
            {
                // The model's listeners drop the refused entities first: once the cache has
                // undone its queue, it counts no pending new rows left to cancel.
                manager.UndoAll();
                // The cache's per-row callback is posted back to the dispatcher with the row and
                // its last flag, so UndoTables runs there after this step ends; done is called
                // once the cache has finished.
                cache.UndoAll(() => done(true),
                    (row, last) => _queue.BeginInvoke(this, new Action<object, bool>(cache.UndoTables), row, last));
            });

            // The saved lift's unsaved description returns to its saved empty value, and the lift
            // that was only added is gone.
            Assert.Equal("", On(() => lift.description));
            Assert.DoesNotContain(added, On(() => Repo<LIFT>().Items.ToList()));
            Assert.False(On(() => manager.CanUndoAll()));
            // After the undo the cache has nothing pending and no change left in error.
            Assert.False(cache.DbDirty());
            Assert.True(cache.DbAllChangesAreOk());
        }

        [Fact]
        public void InvalidValues_AreRefusedBeforeSaving()
        {
            var user = On(() =>
            {
                var entity = Repo<USER>().New();
                entity.username = "sixteen_chars_xx";
                entity.password = "secret";
                Assert.False(Repo<USER>().Save(entity));
                return entity;
            });
            // The indexer gives an error text for the invalid field, and the refused user stays
            // out of the collection.
            Assert.NotNull(On(() => user["username"]));
            Assert.DoesNotContain(user, On(() => Repo<USER>().Items.ToList()));

            // The entity is accepted again as soon as the value is mended.
            var name = NewName();
            On(() => user.username = name);
            Assert.Null(On(() => user.Error));
            // Once the name is mended, the user is listed without another Save call.
            Assert.Contains(user, On(() => Repo<USER>().Items.ToList()));

            var other = NewUser(NewName());
            // A second user with the same name is flagged on that field, and the cache then
            // refuses to save.
            On(() => other.username = name);
            Assert.NotNull(On(() => other["username"]));
            Assert.False(DbCache.GetInstance().CanSave());
        }
    }
}
