using System;
using System.Windows.Threading;
using pclibCS;

namespace AppLib.Timers
{
    /// <summary>
    /// Timer whose Run comes on the dispatcher thread that created it, so handlers may touch WPF
    /// controls directly; the dispatched twin of pclibCS's WpfNotDispatchedTimer. IsEnabled,
    /// Start and Stop are DispatcherTimer's own.
    /// </summary>
    public class WpfTimer : DispatcherTimer, ILnTimer
    {
        public event LnTimerRun Run;

        public WpfTimer()
        {
            Tick += (sender, e) =>
            {
                if (Run != null)
                {
                    Run();
                }
            };
        }

        public int MsInterval
        {
            get { return (int)Interval.TotalMilliseconds; }
            set { Interval = TimeSpan.FromMilliseconds(value); }
        }
    }

    /// <summary>
    /// Queues pclibCS's callbacks on a WPF dispatcher, usually the main window's.
    /// </summary>
    public class WpfDispatcher : ILnDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public WpfDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void BeginInvoke(object sender, Delegate run, params object[] args)
        {
            _dispatcher.BeginInvoke(run, args);
        }
    }
}
