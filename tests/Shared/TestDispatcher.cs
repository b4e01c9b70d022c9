using System;
using System.Collections.Concurrent;
using System.Threading;
using pclibCS;

namespace Tests.Shared
{
    /// <summary>
    /// One thread that runs what is handed to it in order, standing for a program's UI thread:
    /// the dispatcher the programs give DpProtocol and LnMain. An action that throws (code that
    /// ends in WPF, which Mono lacks) is noted in Errors, and the thread goes on.
    /// </summary>
    public class TestDispatcher : ILnDispatcher, IDisposable
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        public readonly ConcurrentQueue<Exception> Errors = new ConcurrentQueue<Exception>();

        public TestDispatcher()
        {
            new Thread(() =>
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Errors.Enqueue(e);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Post(Action action)
        {
            _queue.Add(action);
        }

        public void BeginInvoke(object sender, Delegate run, params object[] args)
        {
            _queue.Add(() => run.DynamicInvoke(args));
        }

        public void Dispose()
        {
            _queue.CompleteAdding();
        }
    }

    /// <summary>
    /// Timers without WPF, which Mono lacks.
    /// </summary>
    public class TestTimers : ILnTimerFactory
    {
        public ILnTimer Create() { return new WpfNotDispatchedTimer(); }
        public ILnTimer CreateNotDispatched() { return new WpfNotDispatchedTimer(); }
    }
}
