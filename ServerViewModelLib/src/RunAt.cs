/*
 * Runs an action once after a delay, or repeatedly at a millisecond interval, using a
 * System.Threading.Timer whose callback invokes the action passed as the timer state. Dispose
 * stops and releases the timer, so a Do call must come first.
 */
using System;
using System.Threading;

namespace ServerViewModelLib
{
    public class RunAt : IDisposable
    {
        TimerCallback timerCallback;
        Timer timer;

        public void Do(Action action, TimeSpan delay, int interval = -1)
        {
            timerCallback = new TimerCallback(ExecuteDelayedAction);
            // The delay is rounded to whole milliseconds, and the default interval of -1 means the
            // action runs only once.
            timer = new Timer(timerCallback, action, Convert.ToInt32(delay.TotalMilliseconds), interval);
        }

        public void Do(Action action, int delay, int interval = -1)
        {
            this.Do(action, TimeSpan.FromMilliseconds(delay), interval);
        }

        public void Do(Action action, DateTime dueTime, int interval = -1)
        {
            // A past due time throws; otherwise the time still remaining becomes the delay.
            if (dueTime < DateTime.Now)
            {
                throw new ArgumentOutOfRangeException(nameof(dueTime), "The specified due time has already elapsed.");
            }

            this.Do(action, dueTime - DateTime.Now, interval);
        }

        /// <summary>
        /// Invoked by the timer on a thread pool thread, not on the caller's thread.
        /// </summary>
        void ExecuteDelayedAction(object o)
        {
            (o as Action).Invoke();
        }

        public void Dispose()
        {
            // Setting both values to -1 stops further callbacks before the timer is released.
            timer.Change(-1, -1);
            timer.Dispose();
        }
    }
}
