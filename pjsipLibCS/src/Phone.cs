/*
 * Wraps a native SIP phone library behind one static class, so the process runs at most one phone
 * at a time. Start hands the native library function pointers to managed callbacks, and the
 * library then calls them from its own thread when lines register, calls start or end, and DTMF
 * digits, messages or video windows arrive. Each callback runs the caller's "NotDispatched"
 * handler first on that library thread, then runs the matching handler through the dispatcher
 * given to Start. Delegates handed to native code are held in static fields or in _done so the GC
 * cannot collect them while the library still holds their pointers. Most public methods return
 * false without calling native code while the phone is inactive, and return true only when the
 * native call reports LN_RET_OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using pclibCS;
using pclibCS.External;
using static pjsipLibCS.External;

namespace pjsipLibCS
{
    /// <summary>
    /// StdCall delegates whose shapes match the native callbacks; string parameters are marshalled
    /// as ANSI strings by the LPStr attribute.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnLineRegisteredDel(int lineId,
        [MarshalAs(UnmanagedType.LPStr)] string reg_state_string,
        int reg_state_code,
        ELnBool result);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnCallStartedDel(int lineId, int callId, [MarshalAs(UnmanagedType.LPStr)] string pClip);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnIncomingDtmfDel(int lineId, int call_id, char digit);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnCallEndsDel(int lineId, int call_id, bool completed_elsewhere);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void SendDtmfDelayedDel(int call_id);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnAcceptIncomingCallDel(int lineId, int callId,
        [MarshalAs(UnmanagedType.LPStr)] string pclip);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnIncomingMessage(int callId, [MarshalAs(UnmanagedType.LPStr)] string from,
        [MarshalAs(UnmanagedType.LPStr)] string to, [MarshalAs(UnmanagedType.LPStr)] string text);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PhoneOnIncomingVideoWindowShown(int callId, IntPtr window_handle);

    public enum AudioDeviceType
    {
        Recording = 0,
        Voice = 1,
        Ringing = 2,
        All = 3
    }

    public static class Phone
    {
        /// <summary>
        /// Each field holds the delegate whose function pointer was passed to the native library in
        /// Start; without these references the GC could collect a delegate and the library would
        /// call into a freed thunk.
        /// </summary>
        private static PhoneOnLineRegisteredDel reg_del;
        private static PhoneOnCallStartedDel start_del;
        private static PhoneOnIncomingDtmfDel dtmf_del;
        private static PhoneOnCallEndsDel ends_del;
        private static PhoneOnCallEndsDel call_not_accepted_del;
        private static PhoneOnAcceptIncomingCallDel in_del;
        /// <summary>
        /// Completion callbacks for pending delayed or multi-digit DTMF sends; locked because Keep
        /// adds from the caller's thread while the native library removes from its own.
        /// </summary>
        private static readonly List<SendDtmfDelayedDel> _done = new List<SendDtmfDelayedDel>();
        private static PhoneOnIncomingMessage message;
        private static PhoneOnIncomingVideoWindowShown incoming_video_window;
        /// <summary>
        /// Set only after the native Start succeeds and cleared first thing in Stop; every callback
        /// checks it, so events that arrive after Stop are dropped.
        /// </summary>
        private static bool _active;
        private static Dispatcher _dispatcher;
        private static PhoneCallbacks _callbacks;
        /// <summary>
        /// Cached 0 to 255 values reported by GetMicVolume and GetSpeakerVolume; they are not read
        /// back from the native library.
        /// </summary>
        private static byte _micVolume;
        private static byte _speakerVolume;

        /// <summary>
        /// Fallback used by SetMicVolume and SetSpeakerVolume when the requested volume does not
        /// fit in a byte.
        /// </summary>
        public const int DefVolume = 170;

        public static bool IsActive => _active;

        public static bool Start(
            Dispatcher dispatcher,
            int localPort,
            int rtpPort,
            int maximumSimultaneousCalls,
            string userAgent,
            string certFile,
            TransportType transportType,
            RtpType rtpType,
            PhoneCallbacks callbacks,
            bool enableLocalAccount,
            out int retVal)
        {
            retVal = 0;

            // A second Start while active returns false with retVal left at 0, and the running
            // session is kept as it is.
            if (_active) return false;

            _callbacks = callbacks;
            _dispatcher = dispatcher;
            // Both cached volumes are reset to full scale here, but no native volume call is made,
            // so the library's own level is not changed.
            _micVolume = 255;
            _speakerVolume = 255;

            // Each delegate is stored in its static field in the same expression that takes its
            // pointer, so it stays reachable for as long as the library may call it.
            retVal = EntryPoints.Start(localPort, maximumSimultaneousCalls, userAgent, transportType, rtpType,
                rtpPort, certFile, enableLocalAccount ? ELnBool.LN_TRUE : ELnBool.LN_FALSE, ELnBool.LN_TRUE,
                Marshal.GetFunctionPointerForDelegate(in_del = PhoneOnAcceptIncomingCall),
                Marshal.GetFunctionPointerForDelegate(start_del = PhoneOnCallStarted),
                Marshal.GetFunctionPointerForDelegate(dtmf_del = PhoneOnIncomingDtmf),
                Marshal.GetFunctionPointerForDelegate(ends_del = PhoneOnCallEnds),
                Marshal.GetFunctionPointerForDelegate(reg_del = PhoneOnLineRegistered),
                Marshal.GetFunctionPointerForDelegate(call_not_accepted_del = PhoneOnWasNotAccepted),
                Marshal.GetFunctionPointerForDelegate(message = PhoneOnIncomingMessage),
                Marshal.GetFunctionPointerForDelegate(incoming_video_window = PhoneOnIncomingVideoWindowShown)
            );

            // Zero means success; any other value is the native error code, handed back to the
            // caller through retVal while the phone stays inactive.
            if (retVal == 0) _active = true;

            return retVal == 0;
        }

        #region CALLBACKS

        /// <summary>
        /// Every callback below follows the same order: the not-dispatched handler runs
        /// synchronously on the library thread, then Dispatch runs the UI handler and blocks the
        /// library thread until it returns.
        /// </summary>
        private static void PhoneOnAcceptIncomingCall(int lineId, int callId, string pClip)
        {
            if (!_active) return;

            if (_callbacks.onAcceptIncomingCallNotDispatched != null)
                _callbacks.onAcceptIncomingCallNotDispatched(lineId, callId, pClip);

            Dispatch(_callbacks.onAcceptIncomingCall, lineId, callId, pClip);
        }

        private static void PhoneOnCallStarted(int lineId, int callId, string pClip)
        {
            if (!_active) return;

            if (_callbacks.onCallStartedNotDispatched != null)
                _callbacks.onCallStartedNotDispatched(lineId, callId, pClip);

            Dispatch(_callbacks.onCallStarted, lineId, callId, pClip);
        }

        private static void PhoneOnCallEnds(int lineId, int call_id, bool completed_elsewhere)
        {
            if (!_active) return;

            if (_callbacks.onCallEndsNotDispatched != null)
                _callbacks.onCallEndsNotDispatched(lineId, call_id, completed_elsewhere);

            Dispatch(_callbacks.onCallEnded, lineId, call_id, completed_elsewhere);
        }

        private static void PhoneOnIncomingDtmf(int lineId, int call_id, char digit)
        {
            if (!_active) return;

            if (_callbacks.onIncomingDtmfNotDispatched != null)
                _callbacks.onIncomingDtmfNotDispatched(lineId, call_id, digit);

            // A null onIncomingDtmf is skipped here rather than being passed to Dispatch.
            if (_callbacks.onIncomingDtmf != null)
                Dispatch(_callbacks.onIncomingDtmf, lineId, call_id, digit);
        }

        private static void PhoneOnLineRegistered(int lineId, string reg_state, int reg_code, ELnBool result)
        {
            if (!_active) return;

            if (_callbacks.onLineRegisteredNotDispatched != null)
                _callbacks.onLineRegisteredNotDispatched(lineId, reg_state, reg_code, result);

            Dispatch(_callbacks.onLineRegistered, lineId, reg_state, reg_code, result);
        }

        /// <summary>
        /// Shares the call-ends delegate type, so it receives the same lineId, call id and
        /// completed-elsewhere flag.
        /// </summary>
        private static void PhoneOnWasNotAccepted(int lineId,
            int call_id,
            bool completed_elsewhere)
        {
            if (!_active) return;

            if (_callbacks.onCallWasNotAcceptedNotDispatched != null)
                _callbacks.onCallWasNotAcceptedNotDispatched(lineId, call_id, completed_elsewhere);

            Dispatch(_callbacks.onCallWasNotAccepted, lineId, call_id, completed_elsewhere);
        }

        private static void PhoneOnIncomingMessage(int callId, string from, string to, string text)
        {
            if (!_active) return;

            if (_callbacks.onIncomingMessageNotDispatched != null)
                _callbacks.onIncomingMessageNotDispatched(callId, from, to, text);

            Dispatch(_callbacks.onIncomingMessage, callId, from, to, text);
        }

        private static void PhoneOnIncomingVideoWindowShown(int callId, IntPtr window_handle)
        {
            if (!_active) return;

            if (_callbacks.onIncomingVideoWindowShownNotDispatched != null)
                _callbacks.onIncomingVideoWindowShownNotDispatched(callId, window_handle);

            Dispatch(_callbacks.onIncomingVideoWindowShown, callId, window_handle);
        }

        /// <summary>
        /// Runs a handler through the dispatcher given to Start and waits for it. With no
        /// dispatcher (Mono's cannot Invoke from another thread) it runs on the library thread.
        /// </summary>
        private static void Dispatch(Delegate handler, params object[] args)
        {
            // Dispatcher.Invoke is synchronous, so a slow handler on the dispatcher thread holds
            // up the native library thread that raised the event.
            if (_dispatcher == null)
                handler.DynamicInvoke(args);
            else
                _dispatcher.Invoke(handler, args);
        }

        #endregion CALLBACKS

        /// <summary>
        /// Returns false when already stopped. The active flag is cleared before the native Stop,
        /// so the phone counts as stopped even if the native call fails.
        /// </summary>
        public static bool Stop()
        {
            if (!_active) return false;

            _active = false;
            ELnRet res = EntryPoints.Stop();

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// On success the native library writes the new line's id into lineId, which is later used
        /// by MakeCall, SendSMS and UnregisterLine.
        /// </summary>
        public static bool RegisterLine(
            string sip_server,
            string domain,
            string registrar,
            string user,
            string auth_name,
            string password,
            int regTimeout,
            ref int lineId)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.RegisterLine(
                sip_server, 
                domain,
                registrar,
                user, auth_name, 
                password,
                regTimeout,
                ref lineId
            );

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// On success the native library writes the new call's id into callId; that id identifies
        /// the call in later callbacks and in DTMF, hang-up, answer and transfer calls.
        /// </summary>
        public static bool MakeCall(int lineId,string uri, ref int callId)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.MakeCall(
                lineId,
                uri,
                ref callId
            );

            return res == ELnRet.LN_RET_OK;
        }

        public static bool SendDTMF(int callId, char digit)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.SendDtmf(callId, digit);

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Each pending send's callback is held in _done until the library calls it, so a later
        /// send does not leave an earlier one's delegate to the GC while its pointer is pending.
        /// </summary>
        private static SendDtmfDelayedDel Keep(SendDtmfDelayedDel done)
        {
            // The variable is declared and set to null first so the lambda can refer to itself and
            // remove its own entry from _done.
            SendDtmfDelayedDel kept = null;
            kept = callId =>
            {
                // The entry is removed before the caller's delegate runs, so it leaves _done even
                // if that delegate throws.
                lock (_done) _done.Remove(kept);
                done(callId);
            };
            lock (_done) _done.Add(kept);
            return kept;
        }

        public static bool SendDTMFDigits(int callId, int gapMs, string digits, SendDtmfDelayedDel done)
        {
            if (!_active) return false;

            // A null done passes a zero pointer, and nothing is added to _done.
            var res = EntryPoints.SendDtmfDigits(callId, digits, gapMs,
                done == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(Keep(done)));

            return res == ELnRet.LN_RET_OK;
        }

        public static bool SendDTMFDigitsDelayed(int callId, int gapMs, int delayMs, string digits,
            SendDtmfDelayedDel done)
        {
            if (!_active) return false;

            var res = EntryPoints.SendDtmfDigitsDelayed(callId, digits, gapMs, delayMs,
                done == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(Keep(done)));

            return res == ELnRet.LN_RET_OK;
        }

        public static bool SendDTMFDelayed(int callId, char digit, int delayInMs, SendDtmfDelayedDel done)
        {
            if (!_active) return false;

            // The native call takes the delay before the digit, which is the reverse of this
            // method's parameter order.
            var res = EntryPoints.SendDtmfDelayed(callId, delayInMs, digit,
                done == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(Keep(done)));

            return res == ELnRet.LN_RET_OK;
        }

        public static bool HangupCall(int callId)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.HangupCall(callId);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool AnswerCall(int callId, bool answer)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.AnswerCall(callId, answer ? ELnBool.LN_TRUE : ELnBool.LN_FALSE);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool TransferCall(int callId, string uri)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.TransferCall(callId, uri);

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Returns true only when the native check reports LN_RET_OK, and false whenever the phone
        /// is inactive.
        /// </summary>
        private static bool CallIsBusy(int callId)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.CallIsBusy(callId);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool UnregisterLine(int lineId)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.UnregisterLine(lineId);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool SetAudioDevices(int inputDevice, int playbackDevice)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.SetAudioDevices(inputDevice, playbackDevice);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool GetAudioDevices(ref int inputDevice, ref int playbackDevice)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.GetAudioDevices(ref inputDevice, ref playbackDevice);

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// On success the native library writes the number of devices it found into dev_count.
        /// </summary>
        public static bool RefreshAudioDevices(ref uint dev_count)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.RefreshAudioDevices(ref dev_count);

            return res == ELnRet.LN_RET_OK;
        }

        public static bool LookupAudioDevice(string driver_name, string device_name, ref int device_id)
        {
            if (!_active) return false;

            ELnRet res = EntryPoints.LookupAudioDevice(driver_name, device_name, ref device_id);

            return res == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Fetches a native array of device structs with its count, copies it into managed
        /// AudioDevice objects, then frees the native buffer. Returns true only when at least one
        /// device was copied; on a native failure devices is left unchanged.
        /// </summary>
        public static bool GetAudioLines(ref AudioDevice[] devices)
        {
            var result = false;

            if (!_active) return false;

            IntPtr ptr = IntPtr.Zero;
            uint cnt = 0;

            if (EntryPoints.GetAudioLines(ref ptr, ref cnt) == ELnRet.LN_RET_OK)
            {
                // The structs are copied out before FreePP, because ptr no longer points at valid
                // memory after the free.
                var ss = Utils.StructArrayFromIntPtr<AudioDeviceStr>(ptr, cnt);
                EntryPoints.FreePP(ref ptr);
                devices = ss.Select(d => new AudioDevice(d)).ToArray();
                result = devices.Length > 0;
            }

            return result;
        }

        /// <summary>
        /// The native library allocates the URI as an ANSI string; it is copied into a managed
        /// string and then freed. On failure uri is left unchanged.
        /// </summary>
        public static bool MakeURI(string domain, string phoneNumber, ref string uri, bool tls)
        {
            if (!_active)
            {
                return false;
            }

            var ptr = IntPtr.Zero;

            if (EntryPoints.MakeUri(domain, phoneNumber, ref ptr, tls ? ELnBool.LN_TRUE : ELnBool.LN_FALSE) == ELnRet.LN_RET_OK)
            {
                uri = Marshal.PtrToStringAnsi(ptr);
                EntryPoints.FreePP(ref ptr);
                return true;
            }

            return false;
        }

        public static byte GetMicVolume()
        {
            return _micVolume;
        }

        public static byte GetSpeakerVolume()
        {
            return _speakerVolume;
        }

        /// <summary>
        /// Convert.ToByte throws for values below 0 or above 255, and the catch stores DefVolume
        /// instead, so for example 300 is set as 170.
        /// </summary>
        public static bool SetSpeakerVolume(int volume)
        {
            if (!_active) return false;

            try
            {
                _speakerVolume = Convert.ToByte(volume);
            }
            catch
            {
                _speakerVolume = DefVolume;
            }

            // Maps the 0 to 255 byte onto a 0 to 1 exponential curve, (e^(v/255) - 1) / (e - 1): 0
            // gives 0, 255 gives 1, and 170 gives (1.948 - 1) / 1.718, about 0.55. The cached byte
            // is updated even if the native call then fails.
            var volVal = (float) ((Math.Exp(_speakerVolume / 255f) - 1) / (Math.E - 1));
            return EntryPoints.SetSpeakerVolume(volVal) == ELnRet.LN_RET_OK;
        }

        public static bool SetMicVolume(int volume)
        {
            if (!_active) return false;

            try
            {
                _micVolume = Convert.ToByte(volume);
            }
            catch
            {
                _micVolume = DefVolume;
            }

            var volVal = (float) ((Math.Exp(_micVolume / 255f) - 1) / (Math.E - 1));
            return EntryPoints.SetMicVolume(volVal) == ELnRet.LN_RET_OK;
        }

        public static bool UnmuteMic(int callId)
        {
            if (!_active) return false;

            return EntryPoints.UnmuteMic(callId) == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Unlike most methods here it does not check the active flag, so it calls the native
        /// library even before Start.
        /// </summary>
        public static bool SetRingingDevice(int deviceId)
        {
            return EntryPoints.SetRingingDevice(deviceId) == ELnRet.LN_RET_OK;
        }

        public static void RingingDevTest(bool start)
        {
            EntryPoints.RingingDevTest(start);
        }

        public static bool SendSMS(int lineId, string uri, string text)
        {
            if (!_active) return false;

            return EntryPoints.SendSMS(lineId, uri, text) == ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Throws when the phone is inactive instead of returning false as the other methods do.
        /// </summary>
        public static void SetVideoWindowPosition(int x, int y)
        {
            if(!_active)
            {
                throw new Exception("phone is not active");
            }

            EntryPoints.SetVideoWindowPosition(x, y);
        }

        public static void SetVideoWindowSize(int w, int h)
        {
            if (!_active)
            {
                throw new Exception("phone is not active");
            }

            EntryPoints.SetVideoWindowSize(w, h);
        }

        /// <summary>
        /// Makes no active check; x and y are written only when the native call succeeds and are
        /// otherwise left as the caller passed them.
        /// </summary>
        public static bool GetVideoWindowPosition(int callId, ref int x, ref int y)
        {
            int xx = 0, yy = 0;
            bool result = false;

            if (EntryPoints.GetVideoWindowPosition(callId, out xx, out yy) == ELnRet.LN_RET_OK)
            {
                x = xx;
                y = yy;
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The native library returns width and height as pointer-sized values, which ToInt32
        /// narrows to int; width and height are left unchanged when the call fails.
        /// </summary>
        public static bool GetVideoWindowSize(int callId, ref int width, ref int height)
        {
            IntPtr w = IntPtr.Zero;
            IntPtr h = IntPtr.Zero;
            bool result = false;

            if (EntryPoints.GetVideoWindowSize(callId, out w, out h) == ELnRet.LN_RET_OK)
            {
                width = w.ToInt32();
                height = h.ToInt32();
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
