/*
 * Runs each call processor through a whole alarm call over the phone library, which the
 * constructor points at four files in a per-test folder. StartAlarmCall starts the phone,
 * registers a line, rings in a call by writing the ring file, answers it and hands its id to the
 * client. Run stores the processor in _handler, which the tone callback feeds, then starts it and
 * blocks until Done. A Lift thread polls the outgoing tone file, records every tone line and
 * writes its answer into the incoming file. Callbacks queue text events that Next takes in arrival
 * order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Communicator.CallProcessor;
using pjsipLibCS;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace Communicator.Tests
{
    /// <summary>
    /// Each call processor from the start of an alarm call to its result, over the SIP wrapper
    /// stand-in: the processor sends its tones through Phone as MainWindowViewModel.SendDtmf does,
    /// and gets the lift's tones from the wrapper's callback as OnIncomingDtmf hands them on. The
    /// lift is played by <see cref="Lift"/> through the stand-in's tone files.
    /// </summary>
    public class CallProcessorTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder of tone and
        /// ring files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "communicator-calls-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Callbacks may arrive on the library's threads, so events go through a blocking queue and
        /// Next waits on it with a timeout.
        /// </summary>
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
        private readonly SipPhoneClient _client = new SipPhoneClient();
        /// <summary>
        /// Set only by Run; until then the tone callback drops incoming digits.
        /// </summary>
        private ICallProcessor _handler;
        private Lift _lift;

        public CallProcessorTests()
        {
            Directory.CreateDirectory(_dir);
            // The file names pair with what the test itself uses: StartAlarmCall writes the ring
            // file, Lift reads dtmf-out and writes dtmf-in.
            Environment.SetEnvironmentVariable("PJSIP_LIB_RING_FILE", Path.Combine(_dir, "ring"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_HANGUP_FILE", Path.Combine(_dir, "hangup"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_DTMF_IN_FILE", Path.Combine(_dir, "dtmf-in"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_DTMF_FILE", Path.Combine(_dir, "dtmf-out"));
        }

        public void Dispose()
        {
            // The processor and the lift are disposed before Phone.Stop. Either can be null when a
            // test never reached Run or StartAlarmCall, such as the audio device test.
            if (_handler != null)
                _handler.Dispose();
            if (_lift != null)
                _lift.Dispose();
            Phone.Stop();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Log-in's phone start and line, then an alarm call from the lift, picked up: the point
        /// where OnCallStarted makes the processor.
        /// </summary>
        private void StartAlarmCall(Func<string, string> liftAnswer)
        {
            // Each callback that matters becomes a text event for Next; digits not dispatched
            // elsewhere go to the running processor, if any.
            var callbacks = new PhoneCallbacks();
            callbacks.onAcceptIncomingCall = (line, call, clip) => _events.Add("incoming " + call);
            callbacks.onCallStarted = (line, call, clip) => _events.Add("started " + call);
            callbacks.onCallEnded = (line, call, elsewhere) => _events.Add("ended " + call);
            callbacks.onCallWasNotAccepted = (line, call, elsewhere) => _events.Add("not accepted " + call);
            callbacks.onLineRegistered = (line, state, code, result) => _events.Add("registered " + result);
            callbacks.onIncomingDtmfNotDispatched = (line, call, digit) => { if (_handler != null) _handler.IncomingDtmf(digit.ToString()); };
            callbacks.onIncomingMessage = (call, from, to, text) => { };
            callbacks.onIncomingVideoWindowShown = (call, window) => { };
            int retVal;
            Assert.True(Phone.Start(null, 5060, 4000, 1, "Communicator", null, External.TransportType.UDP,
                External.RtpType.Auto, callbacks, false, out retVal));
            int lineId = -1;
            // lineId starts at -1 and is filled through ref; registration must be the first event
            // queued.
            Assert.True(Phone.RegisterLine("sip.example", "sip.example", "sip.example", "100", "100", "secret", 300, ref lineId));
            Assert.Equal("registered LN_TRUE", Next());

            // The lift listens before the ring, so it is ready when the processor sends its first
            // tones.
            _lift = new Lift(_dir, liftAnswer);
            File.WriteAllText(Path.Combine(_dir, "ring"), "0420123456\n");
            // The event after the ring must be "incoming <id>": for "incoming 7", Split(' ')[1]
            // gives "7" and callId is 7.
            var callId = int.Parse(Next().Split(' ')[1]);
            Assert.True(Phone.AnswerCall(callId, true));
            Assert.Equal("started " + callId, Next());
            // The client sends tones only to this id, so it is set after the call is answered and
            // started.
            _client.CallId = callId;
        }

        private string Next()
        {
            string e;
            Assert.True(_events.TryTake(out e, 5000), "no callback within 5 s");
            return e;
        }

        /// <summary>Starts the processor as StartDtmfCommunication does and waits for Done.</summary>
        private Tuple<bool, string, string> Run(ICallProcessor handler)
        {
            _handler = handler;
            var done = new BlockingCollection<Tuple<bool, string, string>>();
            // Item1 is the error flag, Item2 the error message and Item3 the data; the tests check
            // these three.
            handler.Done += (proc, error, errorMsg, data) => done.Add(Tuple.Create(error, errorMsg, data));
            handler.Start();
            Tuple<bool, string, string> result;
            Assert.True(done.TryTake(out result, 60000), "the processor did not finish");
            return result;
        }

        /// <summary>The lift's side of a CPC exchange: identity, alarm data, acknowledgement.</summary>
        private static Func<string, string> CpcLift(bool kone, string alarmAnswer)
        {
            // Any tones that do not decode get no answer. Requests "10" and "30" are answered with
            // "11" and "31", "20" with alarmAnswer, anything else with nothing; answers are
            // encoded with the same kone flag as the decoding.
            return tones =>
            {
                string request;
                if (!External.CPCDecodeMsg(tones, out request, kone))
                    return null;
                var answer = request == "10" ? "11" : request == "20" ? alarmAnswer : request == "30" ? "31" : null;
                return answer == null ? null : External.CPCEncodeMsg(answer, kone);
            };
        }

        [Fact]
        public void CpcAntennaGetsTheLiftSerialShaftAndPosition()
        {
            // The lift answers the alarm request with "21" and then the data; the processor hands
            // back the data without the "21".
            StartAlarmCall(CpcLift(false, "21" + "12345678A31"));

            var result = Run(new CPCAntennaProcessor(_client));

            Assert.False(result.Item1);
            Assert.Equal("12345678A31", result.Item3);
            Assert.True(_handler.Finished);
            Assert.True(((CallProcessorBase)_handler).CompareLiftIdWithDtmfData("12345678", GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA));
            // The lift saw exactly three requests, in order, decoded with kone false.
            Assert.Equal(new[] { "10", "20", "30" }, _lift.Sent.Select(t => { string m; External.CPCDecodeMsg(t, out m, false); return m; }));
        }

        [Fact]
        public void CpcAntennaExtDataWithItsEndBeforeTheSerialOffsetMatchesNoLift()
        {
            // The data "1A5" is still handed back whole, but comparing it with the id "1" under
            // DB_CPC_ANTENNA_EXT finds no match.
            StartAlarmCall(CpcLift(false, "21" + "1A5"));

            var result = Run(new CPCAntennaProcessor(_client));

            Assert.Equal("1A5", result.Item3);
            Assert.False(((CallProcessorBase)_handler).CompareLiftIdWithDtmfData("1", GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA_EXT));
        }

        [Fact]
        public void CpcKoneSkipsTheSerialOffsetBeforeTheData()
        {
            // The Kone answer carries an extra "0" after "21", which the processor drops: Item3 is
            // "87654321A20".
            StartAlarmCall(CpcLift(true, "21" + "0" + "87654321A20"));

            var result = Run(new CPCKoneProcessor(_client));

            Assert.False(result.Item1);
            Assert.Equal("87654321A20", result.Item3);
            Assert.True(((CallProcessorBase)_handler).CompareLiftIdWithDtmfData("87654321", GenALARM_CALL_EVALUATE_TYPE.DB_CPC_KONE));
        }

        [Fact]
        public void CpcLiftThatDoesNotAnswerEndsInTheNotRespondingError()
        {
            var constants = External.GetCPCAntennaConstants();
            var cmdTimeout = constants.CmdTimeout;
            // The timeout is changed on the object GetCPCAntennaConstants returns and put back in
            // finally, so later tests keep the old value.
            constants.CmdTimeout = 2;
            try
            {
                // A lift that never answers: every request runs into the timeout.
                StartAlarmCall(tones => null);

                var result = Run(new CPCAntennaProcessor(_client));

                // The error flag is set, the message is the not-responding text and no data comes
                // back.
                Assert.True(result.Item1);
                Assert.Equal(SharedStrings.Resources.CPC_SlaveIsNotResponding, result.Item2);
                Assert.Null(result.Item3);
                Assert.True(_handler.Error);
                // The identity request and its resends, one for each timeout up to MaxErrors.
                Assert.Equal(constants.MaxErrors + 1, _lift.Sent.Count);
            }
            finally
            {
                constants.CmdTimeout = cmdTimeout;
            }
        }

        [Fact]
        public void P100GetsThePacketAfterTheStartToneAndAcknowledgesIt()
        {
            var constants = External.GetP100Constants();
            // Header "01", lift id, then the sum of the tone values before it mod 100.
            var packet = "01" + "00001234";
            // Worked sum: the digits of "0100001234" add up to 11, 11 mod 100 formats as "11", so
            // the packet is "010000123411".
            packet += (packet.Sum(c => c - '0') % 100).ToString("00");
            // The lift answers only the start command; any other tones get nothing.
            StartAlarmCall(tones => tones == constants.StartCmd ? packet : null);

            var result = Run(new P100Processor(_client));

            Assert.False(result.Item1);
            // Item3 keeps the lift id but drops the "01" header and the check sum.
            Assert.Equal("00001234", result.Item3);
            Assert.True(((CallProcessorBase)_handler).CompareLiftIdWithDtmfData("1234", GenALARM_CALL_EVALUATE_TYPE.DB_P100));
            // The acknowledgement can reach the lift after Done, so the test waits until two tone
            // lines are seen.
            Assert.True(_lift.WaitForSent(2), "no acknowledgement");
            Assert.Equal(new[] { constants.StartCmd, constants.AckCmd }, _lift.Sent);
        }

        [Fact]
        public void P100LiftThatKeepsSendingInvalidPacketsEndsInTheInvalidMessageError()
        {
            var constants = External.GetP100Constants();
            // "01" and lift id with a check sum that does not match.
            StartAlarmCall(tones => tones == constants.StartCmd || tones == constants.RptCmd ? "01" + "00001234" + "00" : null);

            var result = Run(new P100Processor(_client));

            Assert.True(result.Item1);
            Assert.Equal(SharedStrings.Resources.P100_InvladidMsg, result.Item2);
            // The processor sends the repeat command MaxErrors times before it gives up.
            Assert.Equal(constants.MaxErrors, _lift.Sent.Count(t => t == constants.RptCmd));
        }

        [Fact]
        public void CustomPlaysItsBeginSequenceAndAtHangUpItsEndSequence()
        {
            StartAlarmCall(tones => null);
            // The stand-in's alarm sequence is "1@E@#": "1" at the start, "#" at the end.
            var begin = new CUSTOMProcessor(_client, false, CUSTOMProcessor.CallState.BeginCall);
            Assert.True(begin.StartOnCallBegin);
            Assert.True(begin.StartOnCallEnd);

            // The begin run ends without error and without data.
            var result = Run(begin);
            Assert.False(result.Item1);
            Assert.Null(result.Item3);
            Assert.True(_lift.WaitForSent(1));
            // Run(end) replaces _handler, and Dispose only disposes the last one, so the begin
            // processor is disposed here.
            begin.Dispose();

            // Hang-up as StartCPCBeforeHangupCall does: the end sequence first, then HangupCall.
            var end = new CUSTOMProcessor(_client, false, CUSTOMProcessor.CallState.EndCall);
            Assert.True(end.StartOnCallEnd);
            Run(end);
            // The end sequence must reach the lift before the call is hung up.
            Assert.True(_lift.WaitForSent(2));
            Assert.True(Phone.HangupCall(_client.CallId));
            Assert.Equal("ended " + _client.CallId, Next());
            // Over the whole call the lift sees just the begin tone and the end tone.
            Assert.Equal(new[] { "1", "#" }, _lift.Sent);
        }

        [Fact]
        public void CustomBeginTriggerBetweenTheMarkersIsNotSentAsTones()
        {
            StartAlarmCall(tones => null);
            var begin = new CUSTOMProcessor(_client, false, CUSTOMProcessor.CallState.BeginCall);
            // The sequence set here replaces the default one. The "@B@" marker is cut out and the
            // digits on both sides go out together as one string, "1234".
            begin.ExtractDtmfCommands("12@B@34", CUSTOMProcessor.CallState.BeginCall);

            Run(begin);
            Assert.True(_lift.WaitForSent(1));
            Assert.Equal(new[] { "1234" }, _lift.Sent);
        }

        /// <summary>
        /// The started phone's audio devices, as FillAudioDevices keeps them: each has an Active
        /// CoreAudio device of its kind whose full name begins with the SIP name.
        /// </summary>
        [Fact]
        public void EverySipAudioDeviceHasAnActiveCoreAudioDevice()
        {
            // The phone is started with empty callbacks and no call; only its device list is read.
            int retVal;
            Assert.True(Phone.Start(null, 5060, 4000, 1, "Communicator", null, External.TransportType.UDP,
                External.RtpType.Auto, new PhoneCallbacks(), false, out retVal));
            AudioDevice[] sipDevices = null;
            Assert.True(Phone.GetAudioLines(ref sipDevices));
            using (var audioDevices = new AudioDevices(null))
            {
                var coreDevices = audioDevices.GetDevices();
                // Every SIP device needs an active device whose full name starts with the SIP name
                // and whose capture type matches IsRecord.
                Assert.All(sipDevices, d => Assert.Contains(coreDevices, c => c.State == AudioSwitcher.AudioApi.DeviceState.Active
                    && c.FullName.StartsWith(d.Name) && (c.DeviceType == AudioSwitcher.AudioApi.DeviceType.Capture) == d.IsRecord));
            }
        }

        /// <summary>
        /// MainWindowViewModel's IPhoneClient side: the tones go to the call through Phone.
        /// </summary>
        private class SipPhoneClient : IPhoneClient
        {
            /// <summary>
            /// Set by StartAlarmCall once the call is answered; every tone string goes to this
            /// call.
            /// </summary>
            public int CallId;

            public void SendDtmf(string digits, int gap, SendDtmfDelayedDel doneAction)
            {
                Phone.SendDTMFDigits(CallId, gap, digits, doneAction);
            }

            public void SendDtmf(string digits, int gap, int delay, SendDtmfDelayedDel doneAction)
            {
                // A delay of 0 sends at once; any other delay goes through the delayed send.
                if (delay == 0)
                    Phone.SendDTMFDigits(CallId, gap, digits, doneAction);
                else
                    Phone.SendDTMFDigitsDelayed(CallId, gap, delay, digits, doneAction);
            }
        }

        /// <summary>
        /// The calling lift: reads the tones the stand-in played on the call and answers each
        /// with the tones its answer function gives (none for null).
        /// </summary>
        private class Lift : IDisposable
        {
            private readonly string _outFile;
            private readonly string _inFile;
            private readonly Func<string, string> _answer;
            private readonly List<string> _sent = new List<string>();
            private readonly Thread _thread;
            /// <summary>
            /// Volatile so the listening thread sees the flag that Dispose sets on another thread.
            /// </summary>
            private volatile bool _stop;

            public Lift(string dir, Func<string, string> answer)
            {
                _outFile = Path.Combine(dir, "dtmf-out");
                _inFile = Path.Combine(dir, "dtmf-in");
                _answer = answer;
                _thread = new Thread(Listen) { IsBackground = true };
                _thread.Start();
            }

            public List<string> Sent
            {
                // A copy is returned under the lock, so callers can count and enumerate while the
                // listener adds.
                get { lock (_sent) return _sent.ToList(); }
            }

            public bool WaitForSent(int count)
            {
                // Polls at most 100 times, 50 ms apart, so it waits up to about 5 s before
                // returning false.
                for (int i = 0; i < 100 && Sent.Count < count; i++)
                    Thread.Sleep(50);
                return Sent.Count >= count;
            }

            private void Listen()
            {
                while (!_stop)
                {
                    Thread.Sleep(50);
                    if (!File.Exists(_outFile))
                        continue;
                    var text = File.ReadAllText(_outFile);
                    // Only complete lines count: for "a 12\nb 3", the text up to the last newline
                    // is "a 12\n", giving one line, and "b 3" waits for its newline.
                    var lines = text.Substring(0, text.LastIndexOf('\n') + 1).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // Lines already recorded are skipped by starting at Sent.Count, which holds
                    // only while the file only grows.
                    for (int i = Sent.Count; i < lines.Length; i++)
                    {
                        // Keeps the text after the first space: "x 123" gives "123"; a line
                        // without a space stays whole, as IndexOf returns -1.
                        var tones = lines[i].Substring(lines[i].IndexOf(' ') + 1);
                        lock (_sent) _sent.Add(tones);
                        var reply = _answer(tones);
                        if (reply != null)
                        {
                            // The answer is written to a temporary file and then moved into place,
                            // so a reader of dtmf-in never sees half an answer.
                            File.WriteAllText(_inFile + ".tmp", reply + "\n");
                            File.Move(_inFile + ".tmp", _inFile);
                        }
                    }
                }
            }

            public void Dispose()
            {
                _stop = true;
                // Join waits out the current 50 ms sleep and any answers still being written.
                _thread.Join();
            }
        }
    }
}
