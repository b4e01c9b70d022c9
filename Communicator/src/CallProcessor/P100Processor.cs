/*
 * Receives one data packet over DTMF. It sends a start tone, collects the reply that IncomingDtmf
 * buffers, and once the reply has gone quiet either acknowledges a valid packet and keeps its
 * payload as DtmfData or asks for a repeat. Work shares the buffer and the timestamps with the
 * callbacks under the lock on this instance, waits on its monitor between checks, and sends any
 * chosen command after releasing the lock. Missing or invalid replies count toward MaxErrors,
 * while an unexpected message type ends the call at once.
 */
using System;
using NLog;
using pclibCS.Generated;
using static pjsipLibCS.External;
using SharedStrings;

namespace Communicator.CallProcessor
{
    public class P100Processor : CallProcessorBase
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public enum P100States
        {
            SendStart,
            WaitForPacket,
            DataReceived,
            AckSent,
            Finished
        }

        P100States state;
        P100Constants CONSTANTS;
        /// <summary>
        /// START_TIMEOUT bounds the wait for the first digit after a send; CHAR_TIMEOUT is the
        /// quiet time that closes a reply.
        /// </summary>
        TimeSpan START_TIMEOUT;
        TimeSpan CHAR_TIMEOUT;

        const int PROGRESS_CHANGE = 33;
        /// <summary>
        /// error is set by an unexpected message type and fails the call regardless of errCount.
        /// replyStarted makes errCount reset only once, on the first reply.
        /// </summary>
        private bool error;
        private bool replyStarted;

        public override bool Error
        {
            get { return errCount > CONSTANTS.MaxErrors || error; }
        }

        public override int GapMs
        {
            // CharDelay in seconds as whole milliseconds, truncated; 0.075 gives 75.
            get { return (int)(CONSTANTS.CharDelay * 1000); }
        }

        public P100Processor(IPhoneClient mv)
            : base(mv, "P100 handler thread")
        {
            CONSTANTS = GetP100Constants();
            START_TIMEOUT = TimeSpan.FromMilliseconds(CONSTANTS.StartToneTimeoutMs);
            CHAR_TIMEOUT = TimeSpan.FromSeconds(CONSTANTS.CharTimeout);
        }

        protected override void Work()
        {
            RegisterThread();
            TimeSpan rxTimeout = START_TIMEOUT;
            // Kept across passes: start tones go out without delay, while acknowledgement and
            // repeat requests use MsgDelayMs.
            int delay = 0;

            while (!Finished)
            {
                string cmd = null;

                lock (this)
                {
                    if (cancel)
                    {
                        onFinished(false, null, null);
                        return;
                    }

                    switch (state)
                    {
                        case P100States.SendStart:
                            buffer.Clear();
                            replyStarted = false;
                            cmd = CONSTANTS.StartCmd;
                            rxTimeout = START_TIMEOUT;
                            state = P100States.WaitForPacket;
                            Progress = PROGRESS_CHANGE;

                            _logger.Debug("sending start tone");
                            break;

                        case P100States.WaitForPacket:

                            // With no digits yet, the start tone is resent once START_TIMEOUT has
                            // passed since the last send or its completion. If this pushes Error
                            // over the limit, the error text is set and the check after the switch
                            // ends the call.
                            if (buffer.Length == 0)
                            {
                                if (DateTime.Now - lastOutTime > START_TIMEOUT)
                                {
                                    cmd = CONSTANTS.StartCmd;
                                    rxTimeout = START_TIMEOUT;
                                    delay = 0;

                                    errCount++;
                                    _logger.Debug("sending start tone again");

                                    if (Error)
                                    {
                                        ErrorMsg = Resources.CPC_SlaveIsNotResponding;
                                        _logger.Debug("slave unit not responding");
                                    }
                                }
                                break;
                            }

                            state = P100States.DataReceived;
                            // Errors from start-tone resends are forgiven only when the first
                            // reply arrives, not after a repeat request.
                            if (!replyStarted)
                            {
                                errCount = 0;
                                replyStarted = true;
                            }
                            Progress = PROGRESS_CHANGE * 2;

                            rxTimeout = CHAR_TIMEOUT;
                            // Falls straight into DataReceived, so an already quiet buffer is
                            // evaluated in this same pass.
                            goto case P100States.DataReceived;

                        case P100States.DataReceived:
                            // The reply is taken as complete once no digit has come for
                            // CHAR_TIMEOUT; until then the pass waits up to that long.
                            if (DateTime.Now - lastIncTime > CHAR_TIMEOUT)
                            {
                                _logger.Debug("msg received");

                                var msg = buffer.ToString();
                                if (P100ValidateMsg(msg))
                                {
                                    _logger.Debug("valid msg");

                                    state = P100States.AckSent;
                                    cmd = CONSTANTS.AckCmd;
                                    delay = CONSTANTS.MsgDelayMs;
                                    Progress = 100;

                                    // The first character must be '0' or '1'. Otherwise error is
                                    // set, and the check after the switch ends the call before the
                                    // acknowledgement is sent.
                                    if (msg[0] != '0' && msg[0] != '1')
                                    {
                                        error = true;
                                        ErrorMsg = Resources.P100_UnexpectedMsg;
                                    }
                                    else
                                    {
                                        // The payload drops the first two and last two characters,
                                        // so a 12-character message yields characters 2 through 9.
                                        DtmfData = msg.Substring(2, msg.Length - 2 - 2);
                                    }

                                    // Finished is set while AckCmd is pending: the ack is sent
                                    // after the lock is released, and the loop then ends.
                                    Finished = true;
                                }
                                else
                                {
                                    errCount++;
                                    cmd = CONSTANTS.RptCmd;
                                    delay = CONSTANTS.MsgDelayMs;
                                    // Resetting lastIncTime and the buffer starts the wait for the
                                    // repeated packet afresh.
                                    lastIncTime = DateTime.Now;
                                    rxTimeout = START_TIMEOUT;
                                    state = P100States.WaitForPacket;
                                    buffer.Clear();

                                    _logger.Debug("invalid msg");

                                    if (Error)
                                        ErrorMsg = Resources.P100_InvladidMsg;
                                }
                            }

                            break;

                        case P100States.AckSent:
                            break;

                        case P100States.Finished:
                            break;
                    }

                    if (Error)
                    {
                        onFinished(Error, ErrorMsg, null);
                        _logger.Debug("terminating p100: {0}", ErrorMsg);
                        return;
                    }

                    if (cmd == null && !Finished)
                        System.Threading.Monitor.Wait(this, rxTimeout);
                }
                if (cmd != null)
                    sendCmd(cmd, delay);
            }
            onFinished(Error, ErrorMsg, DtmfData);
        }

        public override bool CompareLiftIdWithDtmfData(string liftId, GeneratedTables.GenALARM_CALL_EVALUATE_TYPE type)
        {
            if (liftId == null)
                return false;

            var dataPrepared = liftId;
            // Left-pads the ID with zeros to eight characters, so "1234" becomes "00001234";
            // longer IDs are kept as they are.
            if (liftId.Length < 8)
                for (var i = 0; i < (8 - liftId.Length); i++)
                    dataPrepared = "0" + dataPrepared;

            var serialNumber = DtmfData;
            // The serial is the data up to the first 'A', or all of it. A null DtmfData never
            // matches, since liftId is not null here.
            if (DtmfData != null && DtmfData.Contains("A"))
                serialNumber = DtmfData.Substring(0, DtmfData.IndexOf('A'));

            return dataPrepared == serialNumber;
        }

    }
}
