/*
 * Each test starts the static Phone with one fixed set of arguments and callbacks that turn every
 * event into a line of text in a blocking queue. Next takes those lines in arrival order, waiting
 * up to 5 s, and tests compare them whole. Each test works in its own folder; the constructor
 * points the far-side files there through environment variables, and Drop writes them. Dispose
 * stops the Phone so the next test can start it, since a Start on a running Phone is refused. Call
 * ids come from the incoming event's text in Ring, or from MakeCall.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using pclibCS.External;
using pjsipLibCS;
using Xunit;

namespace pjsipLibCS.Tests
{
    /// <summary>
    /// Drives the static Phone over the SIP wrapper stand-in as the Communicator does: its
    /// callbacks, a registered line, calls both ways and tones. The far side rings, hangs up and
    /// sends tones through the stand-in's files. No dispatcher is given (Mono's Dispatcher
    /// cannot Invoke across threads), so the handlers run on the wrapper's thread.
    /// </summary>
    public class PhoneTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pjsip-tests-" + Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
        /// <summary>
        /// Stays -1 until RegisterLine fills it through ref.
        /// </summary>
        private int _lineId = -1;

        public PhoneTests()
        {
            Directory.CreateDirectory(_dir);
            // Environment variables are process-wide, so each test points them at its own fresh
            // folder.
            Environment.SetEnvironmentVariable("PJSIP_LIB_RING_FILE", Path.Combine(_dir, "ring"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_HANGUP_FILE", Path.Combine(_dir, "hangup"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_DTMF_IN_FILE", Path.Combine(_dir, "dtmf-in"));
            Environment.SetEnvironmentVariable("PJSIP_LIB_DTMF_FILE", Path.Combine(_dir, "dtmf-out"));
        }

        public void Dispose()
        {
            // The Phone is static and outlives each test instance, so it is stopped before the
            // folder is deleted.
            Phone.Stop();
            Directory.Delete(_dir, true);
        }

        private PhoneCallbacks Callbacks()
        {
            var callbacks = new PhoneCallbacks();
            // Tests compare these strings whole, so changing a format breaks the assertions. The
            // dtmf and message lines leave out some arguments.
            callbacks.onAcceptIncomingCall = (line, call, clip) => _events.Add($"incoming {line} {call} {clip}");
            callbacks.onCallEnded = (line, call, elsewhere) => _events.Add($"ended {line} {call} {elsewhere}");
            callbacks.onIncomingDtmfNotDispatched = (line, call, digit) => _events.Add($"dtmf {call} {digit}");
            callbacks.onLineRegistered = (line, state, code, result) => _events.Add($"registered {line} {code} {result}");
            callbacks.onCallWasNotAccepted = (line, call, elsewhere) => _events.Add($"not accepted {line} {call} {elsewhere}");
            callbacks.onCallStarted = (line, call, clip) => _events.Add($"started {line} {call} {clip}");
            callbacks.onIncomingMessage = (call, from, to, text) => _events.Add($"message {from} {text}");
            callbacks.onIncomingVideoWindowShown = (call, window) => _events.Add($"video {call}");
            return callbacks;
        }

        private bool Start(out int retVal)
        {
            // Every test starts with the same arguments. retVal is 0 when a second Start is
            // refused and 420006 when no audio device is present.
            return Phone.Start(null, 5060, 4000, 4, "Communicator", null, External.TransportType.UDP,
                External.RtpType.Auto, Callbacks(), false, out retVal);
        }

        private string Next()
        {
            string e;
            // TryTake returns false after 5000 ms with nothing queued, which fails the test with
            // the message instead of hanging.
            Assert.True(_events.TryTake(out e, 5000), "no callback within 5 s");
            return e;
        }

        /// <summary>Starts the phone and registers a line, as the Communicator does at log-in.</summary>
        private void StartRegistered()
        {
            int retVal;
            Assert.True(Start(out retVal));
            // RegisterLine fills _lineId, and the registration must be the very next event, with
            // code 200 and LN_TRUE.
            Assert.True(Phone.RegisterLine("sip.example", "sip.example", "sip.example", "100", "100", "secret", 300, ref _lineId));
            Assert.Equal($"registered {_lineId} 200 LN_TRUE", Next());
        }

        /// <summary>
        /// Writes a far-side file whole, under another name first: the stand-in must not read it
        /// half written.
        /// </summary>
        private void Drop(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path + ".tmp", text);
            File.Move(path + ".tmp", path);
        }

        private int Ring(string number)
        {
            Drop("ring", number + "\n");
            // "incoming line call clip" is split on spaces, so [1] is the line, [2] the call id
            // and [3] the number. For example, "incoming 0 3 0987654" yields call id 3.
            var incoming = Next().Split(' ');
            Assert.Equal(new[] { "incoming", _lineId.ToString(), number }, new[] { incoming[0], incoming[1], incoming[3] });
            return int.Parse(incoming[2]);
        }

        [Fact]
        public void StartRegistersALineAndRefusesASecondStart()
        {
            StartRegistered();

            int retVal;
            // A second Start returns false with retVal 0 and leaves the running Phone active.
            Assert.False(Start(out retVal));
            Assert.Equal(0, retVal);
            Assert.True(Phone.IsActive);
        }

        [Fact]
        public void StartWithoutAudioDeviceIsRefusedWithItsCode()
        {
            // It is cleared in finally, whatever the outcome, because the variable would otherwise
            // reach every later test.
            Environment.SetEnvironmentVariable("PJSIP_LIB_NO_AUDIO", "1");
            try
            {
                int retVal;
                Assert.False(Start(out retVal));
                Assert.Equal(420006, retVal);
                Assert.False(Phone.IsActive);
                // With the Phone not started, RegisterLine is refused too.
                Assert.False(Phone.RegisterLine("sip.example", "sip.example", "sip.example", "100", "100", "secret", 300, ref _lineId));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PJSIP_LIB_NO_AUDIO", null);
            }
        }

        [Fact]
        public void OutgoingCallStartsAndEndsOnHangup()
        {
            StartRegistered();
            string uri = null;
            // The started event reports the dialled number as its clip.
            Assert.True(Phone.MakeURI("sip.example", "0123456", ref uri, false));
            int callId = -1;

            Assert.True(Phone.MakeCall(_lineId, uri, ref callId));
            Assert.Equal($"started {_lineId} {callId} 0123456", Next());
            Assert.True(Phone.HangupCall(callId));
            // The trailing False is the elsewhere flag, written by bool.ToString.
            Assert.Equal($"ended {_lineId} {callId} False", Next());
        }

        [Fact]
        public void IncomingCallAcceptedStartsAndEndsWhenTheCallerHangsUp()
        {
            StartRegistered();
            var callId = Ring("0987654");

            Assert.True(Phone.AnswerCall(callId, true));
            Assert.Equal($"started {_lineId} {callId} 0987654", Next());
            // An empty hangup file is enough; only its appearance is used.
            Drop("hangup", "");
            Assert.Equal($"ended {_lineId} {callId} False", Next());
        }

        [Fact]
        public void IncomingCallRefusedIsNotAccepted()
        {
            StartRegistered();
            var callId = Ring("0555");

            Assert.True(Phone.AnswerCall(callId, false));
            Assert.Equal($"not accepted {_lineId} {callId} False", Next());
            // Once the call is refused, accepting it fails.
            Assert.False(Phone.AnswerCall(callId, true));
        }

        [Fact]
        public void TonesAreSentOnTheCallAndReceivedFromIt()
        {
            StartRegistered();
            var callId = Ring("0987654");
            Assert.True(Phone.AnswerCall(callId, true));
            // Consumes the started event so the send's event comes next.
            Next();

            Assert.True(Phone.SendDTMFDigits(callId, 10, "123#", id => _events.Add($"sent {id}")));
            Assert.Equal($"sent {callId}", Next());
            // The outgoing file holds the call id, then the digits sent.
            Assert.Equal($"{callId} 123#", File.ReadAllText(Path.Combine(_dir, "dtmf-out")).Trim());

            Drop("dtmf-in", "4*");
            // Each incoming digit arrives as its own event, in the order sent.
            Assert.Equal($"dtmf {callId} 4", Next());
            Assert.Equal($"dtmf {callId} *", Next());
        }

        [Fact]
        public void ASecondSendWithACallbackKeepsTheFirstSendsCallback()
        {
            StartRegistered();
            var callId = Ring("0987654");
            Assert.True(Phone.AnswerCall(callId, true));
            Next();

            // The first send is delayed 500 ms, so the second send's callback fires first.
            Assert.True(Phone.SendDTMFDigitsDelayed(callId, 10, 500, "1", id => _events.Add($"first {id}")));
            Assert.True(Phone.SendDTMFDigits(callId, 10, "2", id => _events.Add($"second {id}")));
            // A full collection between the sends and their callbacks shows the first callback is
            // still held, since only the Phone refers to it.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            Assert.Equal($"second {callId}", Next());
            Assert.Equal($"first {callId}", Next());
        }

        [Fact]
        public void AudioDevicesAreListedAndSetAndAVolumeOutOfRangeFallsBack()
        {
            StartRegistered();
            AudioDevice[] devices = null;

            Assert.True(Phone.GetAudioLines(ref devices));
            var record = devices.First(d => d.IsRecord);
            var playback = devices.First(d => d.IsPlayback);
            Assert.True(Phone.SetAudioDevices(record.Idx, playback.Idx));
            // Swapping the record and playback indexes is refused.
            Assert.False(Phone.SetAudioDevices(playback.Idx, record.Idx));

            // 300 is still accepted, but the volume read back is DefVolume.
            Assert.True(Phone.SetSpeakerVolume(300));
            Assert.Equal(Phone.DefVolume, Phone.GetSpeakerVolume());
        }
    }
}
