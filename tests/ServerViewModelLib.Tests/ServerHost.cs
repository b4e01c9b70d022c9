using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppLib;
using pclibCS;
using pclibCS.Database.Model;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using ServerViewModelLib;
using Tests.Shared;
using Xunit;

namespace ServerViewModelLib.Tests
{
    /// <summary>
    /// Hosts ServerViewModelLib as the server administration program would: LnMain logged in to the pclib
    /// stand-in, a ServerModel set as EntityManagerProxy.Manager, and an administrator as
    /// LoggedUser.User. All model and view-model work runs on one dispatcher thread. The stand-in
    /// keeps its tables for the whole run, so every test names its rows afresh.
    /// </summary>
    public abstract class ServerHost : IDisposable
    {
        /// <summary>
        /// The stand-in's remote file system: a folder of this test process's own, as other test
        /// processes run at the same time.
        /// </summary>
        protected static readonly string RemoteRoot = Path.Combine(Path.GetTempPath(), "pclib-remote-" + Guid.NewGuid().ToString("N"));
        private static int _names;
        protected readonly TestDispatcher Queue = new TestDispatcher();
        protected readonly LnMain Main;
        protected readonly ServerModel Model;

        static ServerHost()
        {
            Directory.CreateDirectory(RemoteRoot);
            Environment.SetEnvironmentVariable("PCLIB_REMOTE_ROOT", RemoteRoot);
        }

        protected ServerHost()
        {
            Main = new LnMain(new TestTimers());
            Main.UseDatabase(new ModelMapper());
            Main.LoginContext.Address = "localhost";
            Main.LoginContext.Port = 7008;
            Main.LoginContext.Username = "admin";
            Main.LoginContext.Password = "admin";
            var state = Run<LnMain.MainState>(done =>
            {
                LnMain.ConnectingCompletedHandler handler = null;
                handler = (s, e) => { Main.ConnectingCompleted -= handler; done(s); };
                Main.ConnectingCompleted += handler;
                Main.Connect(ELnDpClientType.communicator, Queue);
            });
            Assert.Equal(LnMain.MainState.CONNECTED, state);
            Model = On(() =>
            {
                DpProtocol.GetInstance().DbVersionMatched();
                var model = new ServerModel(Main.Mapper);
                model.Init();
                EntityManagerProxy.Manager = model;
                var admin = model.GetRepository<USER>().New();
                admin.username = NewName();
                admin.password = "secret";
                admin.user_flags = 1;
                LoggedUser.User = new User(admin, User.UserState.New);
                return model;
            });
        }

        public virtual void Dispose()
        {
            On(() => Main.Disconnect());
            Queue.Dispose();
        }

        protected T Run<T>(Action<Action<T>> start)
        {
            var result = new TaskCompletionSource<T>();
            Queue.Post(() =>
            {
                try { start(r => result.TrySetResult(r)); }
                catch (Exception e) { result.TrySetException(e); }
            });
            Assert.True(result.Task.Wait(10000), "timed out");
            return result.Task.Result;
        }

        protected T On<T>(Func<T> func)
        {
            return Run<T>(done => done(func()));
        }

        protected void On(Action action)
        {
            On(() => { action(); return true; });
        }

        protected void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!On(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }

        protected static string NewName()
        {
            return "name" + Interlocked.Increment(ref _names);
        }

        protected IEntityRepository<T> Repo<T>() where T : IEntityBase
        {
            return Model.GetRepository<T>();
        }

        /// <summary>
        /// Sends the pending changes to the server, as the program's save command does.
        /// </summary>
        protected void DbSave()
        {
            Assert.True(Run<bool>(done => Main.DbSave(done)));
        }

        protected T NewEntity<T>(Action<T> set) where T : IEntityBase
        {
            return On(() =>
            {
                var entity = Repo<T>().New();
                set(entity);
                Assert.True(Repo<T>().Save(entity));
                return entity;
            });
        }
    
        /// <summary>
        /// Changes the server's table as the server itself or another client would; the server then
        /// notifies the model.
        /// </summary>
        protected void ServerSave(ELnCRUDType type, GenTABLE_TYPE table, GenTableBase row)
        {
            var save = new Save(new List<ELnCRUDAction> { new ELnCRUDAction(type, table, row) });
            var done = Run<TransactionCollBase>(finished =>
            {
                var sequence = new Sequence(true, coll => finished(coll));
                sequence.Add(save);
                sequence.Start();
            });
            Assert.True(done.Success);
            Assert.True(save.SaveSuccess);
        }

        /// <summary>
        /// A server row with its fixed-size text fields allocated, as the server's rows come.
        /// </summary>
        protected static T NewRow<T>() where T : GenTableBase, new()
        {
            var row = new T();
            foreach (var field in typeof(T).GetFields())
            {
                var marshal = (System.Runtime.InteropServices.MarshalAsAttribute)Attribute.GetCustomAttribute(field, typeof(System.Runtime.InteropServices.MarshalAsAttribute));
                if (field.FieldType == typeof(byte[]) && marshal != null)
                    field.SetValue(row, new byte[marshal.SizeConst]);
            }
            return row;
        }

        protected static byte[] Text(string value, int length)
        {
            var bytes = new byte[length];
            System.Text.Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, 0);
            return bytes;
        }
    }
}
