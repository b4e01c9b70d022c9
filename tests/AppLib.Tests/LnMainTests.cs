/*
 * Drives LnMain through a connect, a failed login, an interruption, a host drop and a user
 * disconnect, and checks its busy counting. The constructor points the pclib layer at a per-test
 * folder through environment variables, sets a complete TCP login, and records ConnectingStarted
 * and the two disconnect events in order. Complete and OnDispatcher run code on the single
 * dispatcher thread and block the test thread, for up to ten seconds, until LnMain reports back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using pclibCS;
using pclibCS.Connect;
using pclibCS.External;
using Tests.Shared;
using Xunit;

namespace AppLib.Tests
{
    /// <summary>
    /// LnMain as a program runs it, on the pclib stand-in: its callbacks go to one dispatcher
    /// thread, and each test has its own remote folder and host-drop file.
    /// </summary>
    public class LnMainTests : IDisposable
    {
        private readonly string _remote = Path.Combine(Path.GetTempPath(), "applib-tests-" + Guid.NewGuid().ToString("N"));
        private readonly TestDispatcher _queue = new TestDispatcher();
        private readonly LnMain _main;
        private readonly List<string> _events = new List<string>();


        public LnMainTests()
        {
            Directory.CreateDirectory(_remote);
            // The remote root and the host-drop path are passed through environment variables.
            // Writing the drop file is what makes the host end the link in
            // HostDroppingTheLink_RaisesDisconnectedByHost.
            Environment.SetEnvironmentVariable("PCLIB_REMOTE_ROOT", _remote);
            Environment.SetEnvironmentVariable("PCLIB_HOST_DROP_FILE", _remote + ".drop");
            Externals.Init(new ELnPcLogCfg { p_logs_dir = _remote + "/" }, new ELnPclibStartInfo { p_app_name = "tests" });
            _main = new LnMain(new TestTimers()) { LocalClientDescription = "SERVICE_TOOL" };
            _main.ConnectingStarted += () => _events.Add("started");
            _main.DisconnectedByHost += () => _events.Add("host");
            _main.DisconnectedByUser += () => _events.Add("user");
            _main.LoginContext.Address = "localhost";
            _main.LoginContext.Port = 7007;
            _main.LoginContext.Type = LnConnectType.Tcp;
            _main.LoginContext.Username = "Admin";
            _main.LoginContext.Password = "1234";
        }

        /// <summary>
        /// Runs action on the dispatcher thread, then waits for ConnectingCompleted.
        /// </summary>
        private Tuple<LnMain.MainState, string> Complete(Action action)
        {
            var done = new TaskCompletionSource<Tuple<LnMain.MainState, string>>();
            // TrySetResult keeps a second raise from throwing.
            LnMain.ConnectingCompletedHandler handler = (state, error) => done.TrySetResult(Tuple.Create(state, error));
            // Subscribing before the post means a completion raised while action itself runs is
            // not missed.
            _main.ConnectingCompleted += handler;
            _queue.Post(action);
            Assert.True(done.Task.Wait(10000), "ConnectingCompleted not raised");
            // Unsubscribed so that handlers from earlier calls don't pile up on the event.
            _main.ConnectingCompleted -= handler;
            return done.Task.Result;
        }

        private void OnDispatcher(Action action)
        {
            var done = new ManualResetEventSlim();
            // done is set only after action returns. If action throws, done stays unset and the
            // assertion fails after ten seconds.
            _queue.Post(() => { action(); done.Set(); });
            Assert.True(done.Wait(10000));
        }

        [Fact]
        public void Connect_LogsInThenDisconnectByUserEndsTheLink()
        {
            bool busyWhileConnecting = false;
            var result = Complete(() =>
            {
                _main.Connect(ELnDpClientType.user, _queue);
                // Read in the same dispatcher turn as Connect, which shows that Connect returns
                // while the connection is still in progress.
                busyWhileConnecting = _main.IsConnecting && _main.IsBusy;
            });

            Assert.Equal(LnMain.MainState.CONNECTED, result.Item1);
            Assert.Null(result.Item2);
            Assert.True(busyWhileConnecting);
            Assert.True(_main.IsConnected);
            Assert.False(_main.IsConnecting);
            // State afterwards reads Authenticated, not the CONNECTED that the completion
            // reported.
            Assert.Equal(LnMain.MainState.Authenticated, _main.State);
            // Built as address:port from LoginContext, which here gives "localhost" and 7007.
            Assert.Equal("localhost:7007", _main.FormatHostString());

            OnDispatcher(() => _main.Disconnect());
            Assert.False(_main.IsConnected);
            Assert.Equal(LnMain.MainState.DISCONNECTED, _main.State);
            // A user disconnect raises DisconnectedByUser and not DisconnectedByHost.
            Assert.Equal(new[] { "started", "user" }, _events);
        }

        [Fact]
        public void HostDroppingTheLink_RaisesDisconnectedByHost()
        {
            Assert.Equal(LnMain.MainState.Idle, Complete(() => _main.Connect(ELnDpClientType.user, _queue)).Item1);
            var dropped = new ManualResetEventSlim();
            _main.DisconnectedByHost += () => dropped.Set();

            // An empty file is enough. The event arrives asynchronously, so the test waits for it.
            File.WriteAllText(_remote + ".drop", "");

            Assert.True(dropped.Wait(10000), "DisconnectedByHost not raised");
            Assert.False(_main.IsConnected);
            Assert.Equal(LnMain.MainState.DISCONNECTED, _main.State);
            Assert.Equal(new[] { "started", "host" }, _events);
        }

        [Fact]
        public void WrongPassword_CompletesNotAuthenticated()
        {
            // Makes the login's "1234" the wrong password for this test only.
            Environment.SetEnvironmentVariable("PCLIB_PASSWORD", "4321");
            try
            {
                var result = Complete(() => _main.Connect(ELnDpClientType.user, _queue));

                Assert.Equal(LnMain.MainState.ERROR_AUTH_FAIL, result.Item1);
                Assert.False(_main.IsConnected);
            }
            finally
            {
                // Environment variables are process-wide, so the override is cleared even when an
                // assertion fails.
                Environment.SetEnvironmentVariable("PCLIB_PASSWORD", null);
            }
        }

        [Fact]
        public void InterruptedConnect_CompletesNotConnected()
        {
            var result = Complete(() =>
            {
                _main.Connect(ELnDpClientType.user, _queue);
                // Interrupting in the same dispatcher turn as Connect stops the connect before it
                // finishes, so the completion reports NotConnected.
                _main.InterruptConnection();
            });

            Assert.Equal(LnMain.MainState.NotConnected, result.Item1);
            Assert.True(_main.ConnectionWasInterrupted);
            Assert.False(_main.IsConnected);
            Assert.False(_main.IsConnecting);
        }

        [Fact]
        public void AsyncFuncs_KeepLnMainBusyUntilEachIsDone()
        {
            _main.AsyncFuncStart("load");
            _main.AsyncFuncStart("save");
            _main.AsyncFuncDone();
            Assert.True(_main.IsBusy);

            _main.AsyncFuncDone();
            // After two starts and three dones, the surplus done doesn't push the count below
            // zero, because the single new start below makes LnMain busy again.
            _main.AsyncFuncDone();
            Assert.False(_main.IsBusy);
            _main.AsyncFuncStart("load");
            Assert.True(_main.IsBusy);
        }

        public void Dispose()
        {
            // Only a connected LnMain needs the disconnect, which runs on the dispatcher like the
            // other connection calls.
            if (_main.IsConnected)
            {
                OnDispatcher(() => _main.Disconnect());
            }
            _queue.Dispose();
            // The recursive delete also removes the log folder given to Externals.Init, which is
            // this same path.
            Directory.Delete(_remote, true);
        }
    }
}
