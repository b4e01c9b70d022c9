/*
 * Defines the phone-client contract and the shared base for call processors that talk to a remote
 * unit by DTMF. Start runs PreWork on a dedicated thread, which waits StartSleepMs and then calls
 * the subclass's Work loop. The phone side feeds received digits through IncomingDtmf and reports
 * finished sends through dtmfSent. Both of these, like Stop, update shared state under the lock on
 * the processor and pulse its monitor to wake a waiting Work. Results go out through the Done
 * event and progress through ProgresChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Communicator.CallProcessor;
using NLog;
using pclibCS;
using pclibCS.Generated;
using pjsipLibCS;
using static pjsipLibCS.External;
using SharedStrings;

namespace Communicator
{
    public enum CallState
    {
        None,
        Ringing,
        Calling,
        NotAccepted,
        Transferred,
        CompletedElsewhere
    }

    public interface IPhoneClient
    {
        void SendDtmf(string digits, int gapMs, SendDtmfDelayedDel doneAction);
        /// <summary>
        /// sendCmd uses the overload with a delay only for a nonzero delay; either way it passes
        /// dtmfSent as the completion action.
        /// </summary>
        void SendDtmf(string digits, int gapMs, int delay, SendDtmfDelayedDel doneAction);
    }

    public enum MainWindowState
    {
        None,
        Connect,
        Authenticated,
        Call,
        DtmfCom,
        ImgDownload
    }
}

namespace Communicator.CallProcessor
{
    public interface ICallProcessor : IDisposable
    {
        event ProgressChangedEventHandler ProgresChanged;

        event Action<CallProcessorBase, bool, string, string> Done;

        bool Error { get; }
        string ErrorMsg { get; }
        bool Finished { get; }
        bool StartOnCallBegin { get; }
        bool StartOnCallEnd { get; }
        string DtmfData { get; }

        void IncomingDtmf(string digits);

        void Start();
        void Stop();
    }

    public abstract class CallProcessorBase : ICallProcessor
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public event ProgressChangedEventHandler ProgresChanged;

        public event Action<CallProcessorBase, bool, string, string> Done;

        int progress;

        #region members

        protected Thread thread;

        #endregion members

        #region properties

        public string ErrorMsg { get; protected set; }
        public bool Finished { get; protected set; }
        public bool StartOnCallBegin { get; protected set; }
        public bool StartOnCallEnd { get; protected set; }
        /// <summary>
        /// Received digits: IncomingDtmf appends to it, and Work reads and clears it under the lock
        /// on this instance.
        /// </summary>
        protected StringBuilder buffer = new StringBuilder();
        public string DtmfData { get; protected set; }

        #endregion properties
        protected int Progress
        {
            get { return progress; }
            set
            {
                // Raises ProgresChanged only when the value actually changes.
                if (progress == value)
                    return;
                progress = value;
                onProgressChanged();
            }
        }

        protected IPhoneClient client;
        protected DateTime lastIncTime;
        protected DateTime lastOutTime;
        /// <summary>
        /// cancel is set by Stop and polled by Work; errCount is compared with each subclass's
        /// error limit.
        /// </summary>
        protected bool cancel;
        protected int errCount;

        protected DtmfConstants DTMF_CONSTANTS;

        public CallProcessorBase(IPhoneClient client, string name)
        {
            this.client = client;
            this.thread = new Thread(PreWork);

            this.thread.Name = name;
            // By default a processor starts at call begin only; subclasses may change this.
            StartOnCallBegin = true;
            StartOnCallEnd = false;
            DTMF_CONSTANTS = pjsipLibCS.External.GetDtmfonstants();
        }

        #region ICallProcessor

        /// <summary>
        /// Can be called only once, because a second Thread.Start on the same thread throws.
        /// </summary>
        public void Start()
        {
            thread.Start();
        }

        public void Stop()
        {
            lock (this)
            {
                // Pulsing wakes a Work that is waiting on the monitor, so it sees cancel without
                // waiting out its timeout.
                cancel = true;
                Monitor.Pulse(this);
            }
        }

        #endregion ICallProcessor

        #region methods

        void PreWork()
        {
            // lastIncTime is stamped just before Work runs, so time-based checks start from now
            // rather than from the default DateTime.
            Thread.Sleep(DTMF_CONSTANTS.StartSleepMs);

            lastIncTime = DateTime.Now;
            Work();
        }

        protected abstract void Work();

        public abstract bool Error { get; }
        public abstract int GapMs { get; }

        protected virtual void sendCmd(string cmd)
        {
            client.SendDtmf(cmd, GapMs, dtmfSent);
            // lastOutTime marks the hand-over; dtmfSent restamps it when sending completes.
            lastOutTime = DateTime.Now;
        }

        protected virtual void dtmfSent(int callId)
        {
            lock (this)
            {
                // Both stamps move to completion time, so silence and character timeouts count
                // from when the digits finished going out.
                lastOutTime = lastIncTime = DateTime.Now;
                Monitor.Pulse(this);
            }
            _logger.Debug("dtmf cmd sent.");
        }

        protected virtual void sendCmd(string cmd, int delay)
        {
            if (delay == 0)
            {
                sendCmd(cmd);
                return;
            }
            client.SendDtmf(cmd, GapMs, delay, dtmfSent);
            lastOutTime = DateTime.Now;
        }
        #endregion methods
        public void IncomingDtmf(string digits)
        {
            lock (this)
            {
                buffer.Append(digits);
                lastIncTime = DateTime.Now;
                Monitor.Pulse(this);
            }
            _logger.Debug("incoming dtmf: {0}, lastIncTime: {1}.{2}", digits, lastIncTime, lastIncTime.Millisecond);
        }

        protected virtual void onFinished(bool error, string errorMsg, string dtmfData)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from making it null
            // between the check and the call.
            var del = Done;
            if (del != null) del(this, error, errorMsg, dtmfData);
        }

        protected virtual void onProgressChanged()
        {
            ProgressChangedEventHandler eh = ProgresChanged;
            if (eh != null)
                eh(this, new ProgressChangedEventArgs(progress, null));
        }
        public abstract bool CompareLiftIdWithDtmfData(string liftId, GeneratedTables.GenALARM_CALL_EVALUATE_TYPE callEvaluteType);

        /// <summary>
        /// Only requests cancellation; it does not wait for the worker thread to end.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
