using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AppLib;
using pclibCS;
using pclibCS.External;
using Tests.Shared;
using Xunit;

namespace CentralModelLib.Tests
{
    /// <summary>
    /// The program's connection to a unit, made as the programs make it (LnMain.Connect), to the
    /// pclib stand-in whose remote file system is a temporary folder. Transaction results come
    /// through a dispatcher thread of the test's own.
    /// </summary>
    public class UnitFixture : IDisposable
    {
        public readonly string Remote = Path.Combine(Path.GetTempPath(), "unit-" + Guid.NewGuid().ToString("N"));
        public readonly TestDispatcher Dispatcher = new TestDispatcher();
        public readonly LnMain LnMain;

        public UnitFixture()
        {
            Directory.CreateDirectory(Remote);
            Environment.SetEnvironmentVariable("PCLIB_REMOTE_ROOT", Remote);
            Externals.Init(new ELnPcLogCfg { p_logs_dir = Remote, max_log_files_count = 1, max_log_files_size = 1000 }, new ELnPclibStartInfo { p_app_name = "tests" });
            LnMain = new LnMain(new TestTimers());
            LnMain.LoginContext.Address = "localhost";
            LnMain.LoginContext.Port = 7007;
            LnMain.LoginContext.Username = "service";
            LnMain.LoginContext.Password = "service";
            var state = Wait<LnMain.MainState>(done =>
            {
                LnMain.ConnectingCompleted += (s, error) => done(s);
                LnMain.Connect(ELnDpClientType.user, Dispatcher);
            });
            Assert.Equal(LnMain.MainState.CONNECTED, state);
        }

        /// <summary>
        /// Local path of a file of the unit.
        /// </summary>
        public string Local(string remotePath)
        {
            return Path.Combine(Remote, remotePath.TrimStart('/'));
        }

        public void Write(string remotePath, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Local(remotePath)));
            File.WriteAllText(Local(remotePath), text);
        }

        public string Read(string remotePath)
        {
            return File.ReadAllText(Local(remotePath));
        }

        /// <summary>
        /// Starts a job on the dispatcher thread, as the program starts it on its UI thread, and
        /// waits for the result it hands to done.
        /// </summary>
        public T Wait<T>(Action<Action<T>> start)
        {
            var result = new TaskCompletionSource<T>();
            Dispatcher.BeginInvoke(this, (Action)(() =>
            {
                try
                {
                    start(r => result.TrySetResult(r));
                }
                catch (Exception e)
                {
                    result.TrySetException(e);
                }
            }));
            Assert.True(result.Task.Wait(TimeSpan.FromSeconds(20)), "the job did not finish");
            return result.Task.Result;
        }

        public RepositoryResultEventArgs Wait(Action<EventHandler<RepositoryResultEventArgs>> start)
        {
            return Wait<RepositoryResultEventArgs>(done => start((sender, e) => done(e)));
        }

        public void Dispose()
        {
            LnMain.Disconnect();
            Directory.Delete(Remote, true);
        }

    }

    [CollectionDefinition("Unit")]
    public class UnitCollection : ICollectionFixture<UnitFixture>
    {
    }
}
