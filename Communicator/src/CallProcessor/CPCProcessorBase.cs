/*
 * Runs the CPC request/answer exchange over DTMF on the processor's worker thread as a state
 * machine: request the ID, request the alarm data, send an acknowledgement and wait for its
 * confirmation. Work holds the lock on this instance while it inspects the reply buffer that
 * IncomingDtmf fills. It waits on the same monitor for digits, send completions or Stop, and sends
 * the chosen command only after releasing the lock. A reply counts as complete once no digit has
 * arrived for the character timeout. Bad or missing replies resend the same command and count as
 * errors until Error ends the call. Subclasses supply encoding, decoding and payload extraction.
 */
using System;
using System.Threading;
using NLog;
using pjsipLibCS;
using static pjsipLibCS.External;
using SharedStrings;

namespace Communicator.CallProcessor
{
    public abstract class CPCProcessorBase : CallProcessorBase
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The standard and antenna constant sets are both loaded, so the alarm step can accept the
        /// standard answer prefix even when the antenna set drives the exchange.
        /// </summary>
        protected CPCConstants CONSTANTS;
        protected CPCConstants CONSTANTS_ANTENNA;

        /// <summary>
        /// Silence limit: how long after a send the buffer may stay empty before the last command
        /// is resent.
        /// </summary>
        TimeSpan CMD_TIMEOUT;
        /// <summary>
        /// Quiet period after the last received digit that marks a reply as complete; it is also
        /// the longest wait between checks in Work.
        /// </summary>
        TimeSpan CHAR_TIMEOUT;

        const int PROGRESS_CHANGE = 33;

        public enum CPCStates
        {
            Start,
            SentIdReq,
            SentAlarmReq,
            AckSent,
            Finished
        }

        /// <summary>
        /// Starts at Start, the enum's default, and only Work changes it.
        /// </summary>
        CPCStates state;

        /// <summary>
        /// lastCmd is the plain command last sent, kept so checkForSilence can resend it. command
        /// is the one chosen in the current pass of Work and is sent once the lock is released.
        /// delay is passed with it to the phone client.
        /// </summary>
        string lastCmd;
        string command;
        int delay;

        /// <summary>
        /// The constant set that drives the exchange; the antenna processor overrides it, so every
        /// step reads the set of the concrete processor.
        /// </summary>
        public virtual CPCConstants Constants
        {
            get { return CONSTANTS; }
        }

        public override bool Error
        {
            // Fails once errors exceed MaxErrors. With MaxErrors 3, the fourth error without an
            // intervening successful step ends the call, because the ID and alarm steps reset
            // errCount.
            get { return errCount > Constants.MaxErrors; }
        }

        public override int GapMs
        {
            // Digit gap handed to SendDtmf: CharDelay in seconds converted to whole milliseconds,
            // truncated, then times four. CharDelay 0.05 gives 200 ms.
            get { return ((int)(Constants.CharDelay*1000)) * 4; }
        }


        #region CPC
        /// <summary>
        /// Subclass hooks: EncodeMsg wraps a plain command before sending, DecodeMsg returns false
        /// for a reply that fails its check and otherwise yields the plain text, and ExtractData
        /// cuts the payload after the answer prefix or returns null.
        /// </summary>
        protected abstract string EncodeMsg(string msg);
        protected abstract bool DecodeMsg(string msg, out string decodedMsg);
        protected abstract string ExtractData(string msg, string alarmAns);
        #endregion CPC

        public CPCProcessorBase(IPhoneClient client, string name)
            : base(client, name)
        {
            CONSTANTS = GetCPCConstants();
            CONSTANTS_ANTENNA = GetCPCAntennaConstants();
            // The timeouts come from Constants, which is virtual: both sets are assigned above, so
            // an antenna processor reads the antenna set here.
            CHAR_TIMEOUT = TimeSpan.FromSeconds(Constants.CharTimeout);
            CMD_TIMEOUT = TimeSpan.FromSeconds(Constants.CmdTimeout);
        }

        protected override void Work()
        {
            string str;
            RegisterThread();

            TimeSpan rxTimeout = CHAR_TIMEOUT;

            // Each pass picks at most one command under the lock, then either waits on the monitor
            // or sends it outside the lock. This way IncomingDtmf and the send-done callback are
            // not held up while a command is handed to the phone client.
            while (!Finished)
            {
                lock (this)
                {
                    // Cleared every pass so that only a command chosen in this pass gets sent.
                    command = null;
                    if (cancel)
                    {
                        // After Stop, the loop ends here and reports no error and no data.
                        onFinished(false, null, null);
                        return;
                    }

                    switch (state)
                    {
                        case CPCStates.Start:
                            // On the first pass the ID request is sent at once, without waiting
                            // for any input.
                            command = Constants.ReqIdCmd;
                            delay = Constants.MsgDelayMs;
                            rxTimeout = CHAR_TIMEOUT;
                            Progress = 25;
                            state = CPCStates.SentIdReq;
                            break;

                        case CPCStates.SentIdReq:
                            // Order matters: silence is checked first, for the case where nothing
                            // was received, then whether a started reply has gone quiet. If
                            // neither holds, the pass falls through and waits for more digits.
                            if (checkForSilence())
                                break;

                            if (!charTimeout())
                                break;

                            str = null;
                            rxTimeout = CHAR_TIMEOUT;
                            delay = Constants.MsgDelayMs;
                            // A reply that fails decoding counts as an error; the ID request is
                            // resent and the partial buffer is dropped.
                            if (!DecodeMsg(buffer.ToString(), out str))
                            {
                                errCount++;
                                _logger.Debug(Resources.CPC_CannotRecieveId + " CRC");
                                ErrorMsg = Resources.CPC_CannotRecieveId;

                                command = Constants.ReqIdCmd;
                                buffer.Clear();
                                break;
                            }

                            // Only an answer starting with IdAns moves on to the alarm request;
                            // any other decoded text is an error and repeats the ID request.
                            if (str.StartsWith(Constants.IdAns))
                            {
                                command = Constants.ReqAlarm;

                                errCount = 0;
                                Progress = 50;
                                state = CPCStates.SentAlarmReq;
                            }
                            else
                            {
                                errCount++;

                                _logger.Debug(Resources.CPC_CannotRecieveId);
                                ErrorMsg = Resources.CPC_CannotRecieveId;

                                command = Constants.ReqIdCmd;
                            }
                            // The buffer is cleared after every evaluated reply so that the next
                            // reply starts empty.
                            buffer.Clear();
                            break;

                        case CPCStates.SentAlarmReq:
                            if (checkForSilence())
                                break;

                            if (!charTimeout())
                                break;

                            str = null;
                            rxTimeout = CHAR_TIMEOUT;
                            delay = Constants.MsgDelayMs;
                            if (!DecodeMsg(buffer.ToString(), out str))
                            {
                                errCount++;

                                _logger.Debug(Resources.CPC_CannotReceiveAlarm + " CRC");
                                ErrorMsg = Resources.CPC_CannotReceiveAlarm;

                                command = Constants.ReqAlarm;
                                buffer.Clear();
                                break;
                            }

                            // The alarm answer is matched against the active set's prefix first,
                            // then the standard set's; for the standard processor both are the
                            // same. ExtractData gets the prefix that matched, and its result,
                            // possibly null, becomes DtmfData.
                            var flag = false;
                            if (str.StartsWith(Constants.AlarmAns))
                            {
                                DtmfData = ExtractData(str, Constants.AlarmAns);
                                flag = true;
                            }
                            else if (str.StartsWith(CONSTANTS.AlarmAns))
                            {
                                DtmfData = ExtractData(str, CONSTANTS.AlarmAns);
                                flag = true;
                            }

                            if (flag)
                            {
                                command = Constants.AckCmd;

                                errCount = 0;
                                Progress = 75;
                                state = CPCStates.AckSent;
                            }
                            else
                            {
                                errCount++;

                                _logger.Debug(Resources.CPC_CannotReceiveAlarm);
                                ErrorMsg = Resources.CPC_CannotReceiveAlarm;

                                command = Constants.ReqAlarm;
                            }
                            buffer.Clear();
                            break;

                        case CPCStates.AckSent:
                            if (checkForSilence())
                                break;

                            if (!charTimeout())
                                break;

                            str = null;
                            rxTimeout = CHAR_TIMEOUT;
                            delay = Constants.MsgDelayMs;
                            if (!DecodeMsg(buffer.ToString(), out str))
                            {
                                errCount++;

                                _logger.Debug(Resources.CPC_CannotReceiveAck + " CRC");
                                ErrorMsg = Resources.CPC_CannotReceiveAck;

                                command = Constants.AckCmd;
                                buffer.Clear();
                                break;
                            }

                            // Only AckAck ends the exchange; setting Finished stops the loop after
                            // this pass.
                            if (str.StartsWith(Constants.AckAck))
                            {
                                Progress = 100;
                                state = CPCStates.Finished;
                                Finished = true;
                            }
                            else
                            {
                                errCount++;

                                _logger.Debug(Resources.CPC_CannotReceiveAck);
                                ErrorMsg = Resources.CPC_CannotReceiveAck;

                                command = Constants.AckCmd;
                            }
                            buffer.Clear();
                            break;

                        case CPCStates.Finished:
                            break;
                    }

                    // Checked after every step, including silence resends. As soon as errCount
                    // passes the limit, the call ends with the last ErrorMsg and no data, and any
                    // pending command is not sent.
                    if (Error)
                    {
                        onFinished(Error, ErrorMsg, null);
                        _logger.Debug("terminating cpc: {0}", ErrorMsg);
                        return;
                    }

                    // With nothing to send and the exchange not done, Work waits until
                    // IncomingDtmf, the send-done callback or Stop pulses, or until the character
                    // timeout, then re-evaluates.
                    if (command == null && !Finished)
                        Monitor.Wait(this, rxTimeout);
                }
                if (command != null)
                    sendCmd();
            }
            _logger.Debug("cpc finished successfully");
            // Reports success together with the alarm payload extracted earlier.
            onFinished(Error, ErrorMsg, DtmfData);
        }

        /// <summary>
        /// True only when some digits have arrived and none for longer than CHAR_TIMEOUT, so the
        /// reply is taken as complete.
        /// </summary>
        bool charTimeout()
        {
            if (buffer.Length > 0 && DateTime.Now - lastIncTime > CHAR_TIMEOUT)
            {
                _logger.Debug("char timed out, buffer: {0}", buffer.ToString());

                return true;
            }

            return false;
        }

        /// <summary>
        /// True when nothing has arrived for longer than CMD_TIMEOUT since the last send or its
        /// completion. It counts an error and queues lastCmd again with the delay already set.
        /// </summary>
        bool checkForSilence()
        {
            if (buffer.Length == 0 && DateTime.Now - lastOutTime > CMD_TIMEOUT)
            {
                errCount++;
                _logger.Debug(Resources.CPC_SlaveIsNotResponding);

                ErrorMsg = Resources.CPC_SlaveIsNotResponding;
                command = lastCmd;

                _logger.Debug("cmd: {0} timed out, buffer: {1}", lastCmd, buffer.ToString());

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remembers the plain command for resends and encodes it just before handing it to the
        /// base send with the chosen delay.
        /// </summary>
        void sendCmd()
        {
            _logger.Debug("sending cmd: {0}", command);
            lastCmd = command;
            sendCmd(EncodeMsg(command), delay);
        }
    }
}
