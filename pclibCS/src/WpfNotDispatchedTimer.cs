/*
 * Adapts System.Timers.Timer to ILnTimer, raising Run from Elapsed on a thread-pool thread rather
 * than a UI dispatcher.
 */
using System;
using System.Timers;

namespace pclibCS
{
    public class WpfNotDispatchedTimer : System.Timers.Timer, ILnTimer
    {
        public event LnTimerRun Run;

        public WpfNotDispatchedTimer() : base()
        {
            this.Elapsed += new System.Timers.ElapsedEventHandler(WpfTimer_Elapsed);
        }

        void WpfTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Run != null)
            {
                Run();
            }
        }

        public int MsInterval
        {
            get
            {
                // Interval is a double; Convert.ToInt32 rounds it to the nearest integer.
                return Convert.ToInt32(this.Interval);
            }
            set
            {
                this.Interval = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        /// <summary>
        /// The explicit members map ILnTimer's Start and Stop onto the Timer's own methods.
        /// </summary>
        void ILnTimer.Start()
        {
            Start();
        }

        void ILnTimer.Stop()
        {
            Stop();
        }
    }
}
