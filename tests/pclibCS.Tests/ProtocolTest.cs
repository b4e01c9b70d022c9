using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using pclibCS;
using pclibCS.External;
using pclibCS.Protocol;
using Tests.Shared;
using Xunit;

namespace pclibCS.Tests
{
    /// <summary>
    /// Runs DpProtocol as a program does: started on the pclib stand-in, its callbacks handed to
    /// one dispatcher thread. Each test gets its own remote folder (PCLIB_REMOTE_ROOT) and
    /// host-drop file (PCLIB_HOST_DROP_FILE).
    /// </summary>
    public abstract class ProtocolTest : IDisposable
    {
        protected readonly string Remote = Path.Combine(Path.GetTempPath(), "pclib-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly DpProtocol Protocol;
        private readonly TestDispatcher _queue = new TestDispatcher();


        protected string DropFile { get { return Remote + ".drop"; } }

        protected ProtocolTest()
        {
            Directory.CreateDirectory(Remote);
            Environment.SetEnvironmentVariable("PCLIB_REMOTE_ROOT", Remote);
            Environment.SetEnvironmentVariable("PCLIB_HOST_DROP_FILE", DropFile);
            Protocol = DpProtocol.CreateInstance(new TestTimers());
            var settings = new ELnDpConnectionSettings { type = ELnDpConnectionType.CLIENT, address = "localhost", port = 4000 };
            Assert.True(Protocol.Start(settings, 1000, 5000, _queue));
        }

        /// <summary>
        /// Calls start on the dispatcher thread and waits for it to hand over a result.
        /// </summary>
        protected T Run<T>(Action<Action<T>> start)
        {
            var result = new TaskCompletionSource<T>();
            _queue.Post(() => start(result.SetResult));
            Assert.True(result.Task.Wait(10000), "timed out");
            return result.Task.Result;
        }

        /// <summary>
        /// Starts the transactions in one sequence (through a tunnel to targetId when given) and
        /// returns it once all are done.
        /// </summary>
        protected Sequence RunSequence(uint? targetId, params Transaction[] transactions)
        {
            return (Sequence)Run<TransactionCollBase>(done =>
            {
                var sequence = new Sequence(true, coll => done(coll)) { TargetId = targetId };
                foreach (var transaction in transactions)
                {
                    sequence.Add(transaction);
                }
                sequence.Start();
            });
        }

        public virtual void Dispose()
        {
            Run<bool>(done => { Protocol.Stop(); done(true); });
            _queue.Dispose();
            Directory.Delete(Remote, true);
        }
    }
}
