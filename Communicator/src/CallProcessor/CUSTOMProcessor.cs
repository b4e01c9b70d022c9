/*
 * Sends a configured sequence of DTMF digit groups to the remote side without reading any reply.
 * The constructor picks the outgoing or alarm sequence. ExtractDtmfCommands keeps the part meant
 * for call begin or call end, sets StartOnCallBegin and StartOnCallEnd, and splits the rest at
 * PauseChar into commands, each with a start delay and an estimated duration. Work then takes the
 * commands one at a time, hands each to the phone client, and sleeps in 250 ms steps for its delay
 * plus duration before taking the next.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using pclibCS.Generated;
using static pjsipLibCS.External;
using SharedStrings;

namespace Communicator.CallProcessor
{
    /// <summary>
    /// One group of digits: Delay is the wait before it starts and Length the estimated time to key
    /// it, both in milliseconds.
    /// </summary>
    public class DtmfCommand
    {
        public DtmfCommand(string cmd, int delay, int length)
        {
            Cmd = cmd;
            Delay = delay;
            Length = length;
        }

        public string Cmd { get; set; }
        public int Delay { get; set; }
        public int Length { get; set; }
    }

    // Send predefined DTMF commands to the remote lift.
    public class CUSTOMProcessor : CallProcessorBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        readonly List<DtmfCommand> _dtmfCommands;
        readonly CUSTOMConstants CCONSTANTS;

        public enum CUSTOMStates
        {
            Send,
            Finished
        }

        /// <summary>
        /// Selects which part of the sequence this processor handles; it is separate from
        /// Communicator.CallState.
        /// </summary>
        public enum CallState
        {
            BeginCall,
            EndCall
        }

        readonly int _dtmfCharDelayMs;
        CUSTOMStates _state;

        public override bool Error { get { return false; } }

        public override int GapMs { get { return CCONSTANTS.CharDelayMs; } }

        //---------------------------------------------------------------------
        public CUSTOMProcessor(IPhoneClient client, bool outgoingCallType, CallState callState)
            : base(client, "CUSTOM processor")
        {
            _dtmfCommands = new List<DtmfCommand>();
            CCONSTANTS = GetCUSTOMConstants();
            // Per-digit time estimate used for Length: CharDelayMs plus 20, so a gap of 100 ms
            // counts as 120 ms per digit.
            _dtmfCharDelayMs = CCONSTANTS.CharDelayMs + 20;

            _logger.Info($"CharPauseMs={CCONSTANTS.CharPauseMs}, PauseChar='{CCONSTANTS.PauseChar}', CharDelayMs={CCONSTANTS.CharDelayMs}");

            _state = CUSTOMStates.Send;
            // Both flags are cleared before parsing, so an empty sequence leaves both off.
            StartOnCallBegin = false;
            StartOnCallEnd = false;

            ExtractDtmfCommands(outgoingCallType ? CCONSTANTS.OutgoingCmd : CCONSTANTS.AlarmCmd, callState);
        }

        //---------------------------------------------------------------------
        private readonly object _lockObj = new object();

        //---------------------------------------------------------------------
        public void ExtractDtmfCommands(string commandSequence, CallState callState)
        {
            // A marker "@X@" sets the trigger to X, upper-cased; without a marker the trigger is
            // B. Trigger E splits the sequence: digits before the marker belong to call begin and
            // digits after it to call end. Any other marker is only removed.
            void ParseDmtfSequence()
            {
                const string DEFAULT_TRIGGER = "B"; // 'Begin Call' if not present
                var cmdTrigger = DEFAULT_TRIGGER;

                if (commandSequence.Length > 0)
                {
                    // predefined trigger symbol - '@'
                    int openSymbol = commandSequence.IndexOf('@');
                    int closeSymbol = -1;
                    if (openSymbol >= 0)
                    {
                        closeSymbol = commandSequence.IndexOf('@', openSymbol + 1);
                        // The search starts after the opening '@', so any closing index that is
                        // found is positive.
                        if (closeSymbol > 0)
                        {
                            cmdTrigger = commandSequence.Substring(openSymbol + 1, (closeSymbol - openSymbol) - 1).ToUpper();
                        }
                    }

                    switch (callState)
                    {
                        case CallState.BeginCall:
                            // Example "12@E@34" at call begin: StartOnCallEnd is true, the
                            // sequence becomes "12", and StartOnCallBegin is true.
                            if (cmdTrigger == "E")
                            {
                                StartOnCallEnd = commandSequence.Substring(closeSymbol + 1).Length > 0;
                                if (openSymbol > -1)
                                    commandSequence = commandSequence.Substring(0, openSymbol);
                                else
                                    commandSequence = string.Empty;
                            }
                            else if (closeSymbol > 0)
                            {
                                // With any other trigger the marker is dropped and both sides run
                                // at call begin, so "12@B@34" becomes "1234".
                                commandSequence = commandSequence.Remove(openSymbol, closeSymbol - openSymbol + 1);
                            }

                            StartOnCallBegin = commandSequence.Length > 0;
                            break;

                        case CallState.EndCall:
                            if (cmdTrigger == "E")
                            {
                                // Example "12@E@34" at call end: StartOnCallBegin is true because
                                // "12" is not empty, and only "34" is kept to send.
                                StartOnCallBegin = commandSequence.Substring(0, openSymbol).Length > 0;
                                commandSequence = commandSequence.Substring(closeSymbol + 1);
                                StartOnCallEnd = commandSequence.Length > 0;
                            }
                            else
                            {
                                // Without an E trigger nothing is sent at call end; only the begin
                                // flag is reported, taken from the raw sequence.
                                StartOnCallBegin = commandSequence.Length > 0;
                                commandSequence = string.Empty;
                            }
                            break;
                    }
                }
            }

            _dtmfCommands.Clear();
            ParseDmtfSequence();

            _logger.Info($"ParseSequence: StartOnCallBegin={StartOnCallBegin}, StartOnCallEnd={StartOnCallEnd}, state={callState}, seq=\"{commandSequence}\"");

            // Example with PauseChar ',', CharPauseMs 500 and CharDelayMs 100: "12,,34" splits
            // into "12", "" and "34". "12" gets delay 0 and length 240, and the empty slot adds
            // 500 ms. "34" gets delay 500 plus the 500 ms put between commands, so 1000, and
            // length 240.
            var cmdSequence = commandSequence.Split(CCONSTANTS.PauseChar);
            int idx = 0;
            int n = cmdSequence.Length;

            while (idx < n)
            {
                // Extract next set of DTMF comamds
                int pause = 0;
                // Each empty or blank slot adds one pause. Trailing slots add nothing, because the
                // loop ends with no command to carry them.
                while (idx < n && string.IsNullOrEmpty(cmdSequence[idx].Trim()))
                {
                    pause += CCONSTANTS.CharPauseMs; // empty positions
                    idx++;
                }

                if (idx >= n) break; // No next commands

                var dtmfCommand = cmdSequence[idx++].Replace(" ", string.Empty);
                // The first command waits only for leading empty slots; every later one also waits
                // one CharPauseMs for the separator itself.
                int delay = pause + ((_dtmfCommands.Count > 0) ? CCONSTANTS.CharPauseMs : 0);
                int length = dtmfCommand.Length * _dtmfCharDelayMs;

                _dtmfCommands.Add(new DtmfCommand(dtmfCommand, delay, length));
            }
        }

        //---------------------------------------------------------------------
        DtmfCommand GetCommand()
        {
            DtmfCommand result = null;

            // Returns null once all commands are taken. Otherwise it sets the time Work must wait
            // before the next command: delay plus estimated duration.
            if (_commandIndex < _dtmfCommands.Count)
            {
                result = _dtmfCommands[_commandIndex++];
                _commandTimeMs = result.Delay + result.Length;
            }
            return result;
        }

        //---------------------------------------------------------------------
        void SetProgress()
        {
            int progress;
            if (_state == CUSTOMStates.Send)
            {
                progress = 20;
                // Progress is 20 once sending starts, plus 80 × (commands taken − 1) / count. With
                // 4 commands, taking the second gives 40 and taking the last gives 80; 100 comes
                // only in the Finished state. With no commands _commandIndex stays 0, so there is
                // no division.
                if (_commandIndex > 0)
                    progress += ((80 * (_commandIndex - 1)) / _dtmfCommands.Count);
            }
            else
                progress = 100;

            Progress = progress;
        }

        //---------------------------------------------------------------------
        int _commandTimeMs;
        int _commandIndex;

        /// <summary>
        /// Sleeps 250 ms on every call and counts the pending wait down by 250, returning true
        /// while time remains. A wait of 1000 ms needs four calls, so the next command goes out
        /// about a second after the previous one was handed over.
        /// </summary>
        bool WaitWhileCommandSending()
        {
            if (_commandTimeMs > 0)
                _commandTimeMs -= 250;
            Thread.Sleep(250);
            return _commandTimeMs > 0;
        }

        //---------------------------------------------------------------------
        protected override void Work()
        {
            RegisterThread();
            _logger.Info("CUSTOM: started");

            DtmfCommand command = null;
            while (!Finished)
            {
                SetProgress();

                // A Stop breaks the countdown early, so cancellation is seen within one 250 ms
                // step.
                if (WaitWhileCommandSending() && !cancel) continue;
                lock (_lockObj)
                {
                    if (cancel)
                    {
                        _logger.Info("CUSTOM: cancelled");
                        onFinished(false, null, null);
                        return;
                    }

                    switch (_state)
                    {
                        case CUSTOMStates.Send:
                            command = GetCommand();
                            if (command != null)
                            {
                                // send current command and wait
                                _logger.Info("CUSTOM: send command \"{0}\" after delay {1} ms; summary len is {2} ms",
                                                command.Cmd, command.Delay, _commandTimeMs);
                                // The raw digits go out unencoded with the command's delay.
                                // Completion is not awaited; the estimated time in _commandTimeMs
                                // paces the next command.
                                sendCmd(command.Cmd, command.Delay);
                            }
                            else
                            {
                                // Finished is set only on the next pass, after that pass's
                                // progress update has reported 100.
                                _state = CUSTOMStates.Finished;
                            }
                            break;

                        case CUSTOMStates.Finished:
                            Finished = true;
                            break;
                    }
                    if (Error)
                    {
                        onFinished(Error, ErrorMsg, null);
                        _logger.Error("CUSTOM: terminating: {0}", ErrorMsg);
                        return;
                    }
                }
            }

            _logger.Info("CUSTOM: finished successfully");
            onFinished(Error, ErrorMsg, null);
        }

        /// <summary>
        /// Every lift ID matches; this processor never fills DtmfData.
        /// </summary>
        public override bool CompareLiftIdWithDtmfData(string liftId, GeneratedTables.GenALARM_CALL_EVALUATE_TYPE callEvaluteType)
        {
            return true;
        }
    }
}
