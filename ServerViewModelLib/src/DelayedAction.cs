/*
 * Runs an action once, after a fixed delay, on the dispatcher of the thread that created its
 * DispatcherTimer. The timer exists only while a run is pending. A call to ExecuteAfterDelay while
 * a run is pending either restarts the full delay or is ignored, depending on the update flag. The
 * tick tears the timer down before it invokes the action.
 */
using System;
using System.Timers;
using System.Windows.Threading;

namespace ServerViewModelLib
{
    /// <summary>
    /// executes an action after a delay
    /// </summary>
    public class DelayedAction
    {
        private DispatcherTimer _timer;

        private readonly Action _action;
        private readonly TimeSpan _delay;
        private readonly bool _update;

        public DelayedAction(Action action, TimeSpan delay, bool update)
        {
            _action = action;
            _delay = delay;
            _update = update;
        }

        public void ExecuteAfterDelay()
        {
            if (_timer != null)
            {
                // With update false, later calls are dropped and the first call's deadline holds.
                // With true, each call pushes the run back by a full delay. For example, with a
                // 500 ms delay, calls at 0 and 300 ms fire once at 800 ms.
                if (!_update) return;

                _timer.Stop();
            }
            else
            {
                _timer = new DispatcherTimer();
                _timer.Tick += Timer_Tick;
            }

            _timer.Interval = _delay;
            _timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer) sender;
            // _timer is cleared before the action runs, so the action can call ExecuteAfterDelay
            // itself and schedule a fresh run.
            _timer.Tick -= Timer_Tick;
            timer.Stop();
            _timer = null;
            _action?.Invoke();
        }
    }
}
