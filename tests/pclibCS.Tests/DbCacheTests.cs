/*
 * Exercises the database cache and its model mapper over a running protocol. Rows are built
 * through a small ModelBase subclass and accepted into the cache under generated ids. Once saved,
 * they carry the ids the server gave them, and reads return them. The constructor links the shared
 * cache and a new mapper both ways and marks the cache connected. All cache and mapper work runs
 * inside Run on the dispatcher thread, and each test blocks until its callback hands a result
 * back. Dispose stops the protocol first and only then clears the shared cache instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using pclibCS.Database.Cache;
using pclibCS.Database.Model;
using pclibCS.Protocol.Transactions;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Tests
{
    public class DbCacheTests : ProtocolTest
    {
        /// <summary>
        /// A table's model row, as serverModelLib's models wrap one.
        /// </summary>
        private class Row<T> : ModelBase<T> where T : GenTableBase, new()
        {
            public Row(ModelMapper mapper) : base(mapper) { }
            /// <summary>
            /// Exposes the wrapped generated row (_row from ModelBase), so tests can read fields
            /// such as plan_id after Save or a notification has changed them.
            /// </summary>
            public T Data { get { return _row; } }
            /// <summary>
            /// Every edit in these tests, on new and saved rows alike, goes through the base
            /// class's UpdateColumn by column name.
            /// </summary>
            public void Set(string column, object value) { UpdateColumn(column, value); }
        }

        /// <summary>
        /// GetInstance returns one shared cache, not one per test, so Dispose must call
        /// ClearInstance or the next test would inherit its rows and state.
        /// </summary>
        private readonly DbCache _cache = DbCache.GetInstance();
        private readonly ModelMapper _mapper = new ModelMapper();

        public DbCacheTests()
        {
            _cache.IsConnected = true;
            // The mapper and the cache each hold the other, and both links are set before any row
            // is created.
            _mapper.SetDatabaseCache(_cache);
            _cache.SetDbMapper(_mapper);
        }

        /// <summary>
        /// Creates a plan and a row that refers to it, both under generated ids, and saves them.
        /// </summary>
        private Tuple<Row<GenDbPLAN>, Row<GenDbLIFT_GROUP_PLAN>> SavePlanAndLink()
        {
            return Run<Tuple<Row<GenDbPLAN>, Row<GenDbLIFT_GROUP_PLAN>>>(done =>
            {
                var plan = new Row<GenDbPLAN>(_mapper);
                plan.Set("name", "Ground floor");
                // The plan has an id as soon as it is accepted, so the link can take it as plan_id
                // before either row is saved.
                Assert.True(((IModelBase)plan).AcceptRow());
                var link = new Row<GenDbLIFT_GROUP_PLAN>(_mapper);
                link.Set("plan_id", plan.GetRowId());
                Assert.True(((IModelBase)link).AcceptRow());
                // Before Save, a generated id lies at or above 0x80000000.
                // Save_ReplacesGeneratedIdsAndReadGetsTheRows checks that it falls below
                // afterwards, which is how the range tells a generated id from a server's.
                Assert.True(plan.GetRowId() >= 0x80000000);
                // The tuple is handed out only from Save's callback, so callers get the rows with
                // their final ids.
                _cache.Save(saved =>
                {
                    Assert.True(saved);
                    done(Tuple.Create(plan, link));
                });
            });
        }

        [Fact]
        public void Save_ReplacesGeneratedIdsAndReadGetsTheRows()
        {
            var plan = SavePlanAndLink().Item1;

            Assert.True(plan.GetRowId() < 0x80000000);
            // DbDirty is false here, so the save left nothing pending.
            Assert.False(_cache.DbDirty());
            // Read hands all rows of the given table type to its callback, and done passes them
            // out of the dispatcher.
            var rows = Run<GenTableBase[]>(done => _mapper.Read(r => done(r), typeof(GenDbPLAN)));
            var read = (GenDbPLAN)rows.Single(r => r.id == plan.GetRowId());
            // The name is stored encoded, and GetEncodedString turns it back into the text that
            // was set.
            Assert.Equal("Ground floor", ModelMapper.GetEncodedString(read.name));
        }

        [Fact]
        public void Save_FixesIdsAndReferencesOfTheActionsItSent()
        {
            var first = SavePlanAndLink();
            var second = SavePlanAndLink();
            // A fresh Guid name picks this plan out among rows left by other saves.
            string name = Guid.NewGuid().ToString("N");

            // A refused edit is queued but not sent; a reference is set to an existing plan.
            var added = Run<Row<GenDbPLAN>>(done =>
            {
                first.Item1.Set("name", "Floor \"2\"");
                var plan = new Row<GenDbPLAN>(_mapper);
                plan.Set("name", name);
                Assert.True(((IModelBase)plan).AcceptRow());
                // Points the first link at the second plan, an id the server has already assigned
                // rather than a generated one.
                first.Item2.Set("plan_id", second.Item1.GetRowId());
                _cache.Save(saved =>
                {
                    Assert.True(saved);
                    done(plan);
                });
            });

            var rows = Run<GenTableBase[]>(done => _mapper.Read(r => done(r), typeof(GenDbPLAN)));
            // The id the cache gave the new plan after Save matches the server's row with that
            // name.
            Assert.Equal(rows.Single(r => ModelMapper.GetEncodedString(((GenDbPLAN)r).name) == name).id, added.GetRowId());
            Assert.Equal(second.Item1.GetRowId(), first.Item2.Data.plan_id);
        }

        [Fact]
        public void TableChangeNotification_RefreshesTheCachedRow()
        {
            Protocol.DbVersionMatched();
            var updated = new TaskCompletionSource<GenTableBase>();
            var columns = new List<string>();
            // Every reported column is recorded, so the final check can prove only plan_id
            // changed. TrySetResult does not throw if plan_id is reported again.
            _mapper.RowUpdated += (row, column) =>
            {
                columns.Add(row.GetType().Name + "." + column);
                if (column == "plan_id") updated.TrySetResult(row);
            };

            var saved = SavePlanAndLink();

            // The server gave the link the plan's new id; the notification brings it to the cache,
            // and reports no other column (the plan is read back too, its name unchanged).
            Assert.True(updated.Task.Wait(10000));
            Assert.Equal(saved.Item2.GetRowId(), updated.Task.Result.id);
            Assert.Equal(saved.Item1.GetRowId(), saved.Item2.Data.plan_id);
            Assert.Equal(new[] { "GenDbLIFT_GROUP_PLAN.plan_id" }, columns);
        }

        [Fact]
        public void StorageFile_IsFoundThroughItsStorageRowOnAServerDrive()
        {
            var storage = Run<Row<GenDbFS_STORAGE>>(done =>
            {
                var row = new Row<GenDbFS_STORAGE>(_mapper);
                row.Set("root", "C:\\");
                row.Set("path", "plans\\2024");
                Assert.True(((IModelBase)row).AcceptRow());
                _cache.Save(saved => done(row));
            });
            // The storage row's root "C:\" maps to a folder named C under Remote.
            Directory.CreateDirectory(Path.Combine(Remote, "C", "plans", "2024"));
            File.WriteAllText(Path.Combine(Remote, "C", "plans", "2024", "a.png"), "plan");
            // The file is named as "<storage row id>:a.png", addressing it through its storage row
            // rather than by a path.
            string local = Path.GetTempFileName(), name = storage.GetRowId() + ":a.png";

            // RecvFile copies the file out before FileRemove deletes it on the remote side.
            Assert.True(RunSequence(null, new RecvFile(name, local), new FileRemove(name)).Success);

            Assert.Equal("plan", File.ReadAllText(local));
            Assert.False(File.Exists(Path.Combine(Remote, "C", "plans", "2024", "a.png")));
            File.Delete(local);
        }

        [Fact]
        public void AfterClearDatabaseCache_ARowIsCreatedCanceledAndDeletedAndReadsDoNothing()
        {
            // As LnMain closes the connection.
            _cache.IsConnected = false;
            // The connection is marked closed before the cache is cleared.
            _mapper.ClearDatabaseCache();

            var row = new Row<GenDbPLAN>(_mapper);
            row.CancelRow();
            _mapper.Delete(row);
            // The callback fails the test if Read ever runs it while no cache is present.
            _mapper.Read(rows => Assert.True(false, "read without a cache"), typeof(GenDbPLAN));
            _mapper.Init();
        }

        public override void Dispose()
        {
            // The protocol is stopped on the dispatcher before the shared cache is cleared.
            base.Dispose();
            _cache.ClearInstance();
        }
    }
}
