/*
 * Gives the managed program one static entry to the native SIP wrapper library. EntryPoints holds
 * the raw P/Invoke declarations, and the methods beside it add two things on top of them. The
 * DTMF, CPC (plain and antenna), P100 and CUSTOM constant sets are fetched on first request into
 * private static fields and then reused. The message codecs take a native string through a ref
 * IntPtr, copy it into a managed string and then hand the pointer to FreePP. Init, Exit and
 * RegisterThread pass straight through to the wrapper.
 */
using System;
using System.Runtime.InteropServices;
using pclibCS.External;

namespace pjsipLibCS
{
    /// <summary>
    /// The native SIP wrapper (pjsip_lib.dll): its entry points, constants, enums and the DTMF
    /// message codecs of the lift protocols. Strings are ANSI; a string or array the wrapper
    /// allocates is released with FreePP.
    /// </summary>
    public static class External
    {
        /// <summary>
        /// Start receives this enum as its underlying int, so UDP is 0, TCP 1 and TLS 2. Reordering
        /// or inserting members changes the value the wrapper receives.
        /// </summary>
        public enum TransportType
        {
            UDP,
            TCP,
            TLS
        }

        /// <summary>
        /// Also passed to Start as an int: FirstAvialable 0, Auto 1, Fixed 2. The member order is
        /// therefore part of the native contract.
        /// </summary>
        public enum RtpType
        {
            FirstAvialable,
            Auto,
            Fixed
        }

        /// <summary>
        /// One entry of the wrapper's audio device list. C layout:
        /// { int32 idx; char name[128]; uint32 input_count; uint32 output_count; }.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class AudioDeviceStr
        {
            /// <summary>
            /// With sequential layout the field order and sizes must match the C struct. That makes
            /// one entry 4 + 128 + 4 + 4 = 140 bytes, the step Utils.StructArrayFromIntPtr uses
            /// between entries.
            /// </summary>
            public int idx;
            /// <summary>
            /// ByValTStr reserves the last of the 128 bytes for the terminator, so a name holds at
            /// most 127 ANSI characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string name;
            /// <summary>
            /// Unsigned counts; AudioDevice treats any count above zero as "has inputs" or "has
            /// outputs", so a device can be both record and playback.
            /// </summary>
            public uint input_count;
            public uint output_count;
        }

        /// <summary>
        /// Declared as a class rather than a struct so GetDtmfConstants can take the object itself
        /// and have the marshaller copy the native values back into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class DtmfConstants
        {
            public int StartSleepMs;
        }

        /// <summary>
        /// Delays and timeouts without "Ms" are seconds. Commands and answers are the plain
        /// messages, before CPCEncodeMsg and after CPCDecodeMsg.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class CPCConstants
        {
            /// <summary>
            /// Native layout is three doubles at offsets 0, 8 and 16, four ints at 24 to 36, then
            /// six 16-byte strings from 40. That gives a marshalled size of 40 + 96 = 136 bytes,
            /// which must agree with the wrapper's struct.
            /// </summary>
            public double CharDelay;
            public double CharTimeout;
            public double CmdTimeout;
            public int MsgDelayMs;
            public int MaxErrors;
            public int SerialNrOffset;
            public int SerialNrOffsetExt;
            /// <summary>
            /// Each 16-byte command or answer holds at most 15 ANSI characters plus the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string ReqIdCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string IdAns;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string ReqAlarm;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string AlarmAns;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string AckCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string AckAck;
        }

        /// <summary>
        /// Two doubles (16 bytes), three ints (12) and three 16-byte strings (48) fill 76 bytes.
        /// The doubles' 8-byte alignment pads the struct to 80.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class P100Constants
        {
            public double CharDelay;
            public double CharTimeout;
            /// <summary>
            /// The only timeout in this set named in milliseconds, next to the two doubles.
            /// </summary>
            public int StartToneTimeoutMs;
            public int MsgDelayMs;
            public int MaxErrors;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string StartCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string AckCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string RptCmd;
        }

        /// <summary>
        /// All timing here is in whole milliseconds, and the two command strings may hold up to 127
        /// characters each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class CUSTOMConstants
        {
            public int CharDelayMs;
            public int CharPauseMs;
            /// <summary>
            /// Under CharSet.Ansi a char field is marshalled as a single byte, not as a two-byte
            /// UTF-16 unit.
            /// </summary>
            public char PauseChar;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string AlarmCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string OutgoingCmd;
        }

        /// <summary>
        /// Raw P/Invoke declarations (Cdecl; the callbacks handed to Start are StdCall delegates).
        /// Most return ELnRet.
        /// </summary>
        public static class EntryPoints
        {
            /// <summary>
            /// Every wrapper import shares this name. The library is located on the first call into
            /// it, so a missing DLL shows up as DllNotFoundException at that call rather than at
            /// startup.
            /// </summary>
            public const string _dllName = "pjsip_lib.dll";

            [DllImport(_dllName, EntryPoint = "ln_pjsip_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Init(ELnPcLogCfg log_cfg);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_exit", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Exit();

            [DllImport(_dllName, EntryPoint = "ln_pjsip_register_thread", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet RegisterThread();

            /// <summary>
            /// Each IntPtr callback is a native function pointer. If it comes from a delegate, that
            /// delegate must stay referenced for as long as the wrapper may call it, because the
            /// pointer alone does not keep it from being collected.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_start", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int Start(int local_port, int max_calls, string user_agent,
                TransportType transport_type, RtpType rtp_type, int rtp_port, string cert_file,
                ELnBool enable_local_account, ELnBool enable_video,
                IntPtr on_incoming_call, IntPtr on_call_started, IntPtr on_incoming_dtmf, IntPtr on_call_ends,
                IntPtr on_line_registered, IntPtr on_call_not_accepted, IntPtr on_incoming_message,
                IntPtr on_incoming_video_window_shown);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_stop", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet Stop();

            /// <summary>
            /// line_id is passed by reference so the wrapper can write the new line's id into it.
            /// That id is what UnregisterLine, MakeCall and SendSMS take.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_register_line", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet RegisterLine(string sip_server, string domain, string registrar, string user,
                string auth_name, string password, int reg_timeout, ref int line_id);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_unregister_line", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet UnregisterLine(int line_id);

            /// <summary>
            /// call_id receives the id of the new call, the value the hang-up, answer, transfer and
            /// DTMF functions expect.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_make_call", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet MakeCall(int line_id, string uri, ref int call_id);

            /// <summary>
            /// uri receives a string the wrapper allocates. It is read the same way CPCEncodeMsg
            /// below reads its result: start from IntPtr.Zero, copy with PtrToStringAnsi, then
            /// FreePP.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_make_uri", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet MakeUri(string domain, string phone_number, ref IntPtr uri, ELnBool tls);

            /// <summary>
            /// The pointer goes by reference, so the wrapper gets the address of the caller's
            /// IntPtr rather than its value.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_free_pp", CallingConvention = CallingConvention.Cdecl)]
            public static extern void FreePP(ref IntPtr ptr);

            /// <summary>
            /// With CharSet.Ansi the digit crosses as one byte.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_send_dtmf", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SendDtmf(int call_id, char digit);

            /// <summary>
            /// done is a completion callback pointer, with the same lifetime rule as the callbacks
            /// of Start. gap_ms is the pause between digits.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_send_dtmf_digits", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SendDtmfDigits(int call_id, string digits, int gap_ms, IntPtr done);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_send_dtmf_digits_delayed", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SendDtmfDigitsDelayed(int call_id, string digits, int gap_ms, int delay_ms, IntPtr done);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_send_dtmf_delayed", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SendDtmfDelayed(int call_id, int delay_ms, char digit, IntPtr done);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_hangup_call", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet HangupCall(int call_id);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_answer_call", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet AnswerCall(int call_id, ELnBool answer);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_transfer_call", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet TransferCall(int call_id, string uri);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_call_is_busy", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet CallIsBusy(int call_id);

            /// <summary>
            /// Both ids are AudioDevice.Idx values taken from the list that GetAudioLines returns.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_audio_devices", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetAudioDevices(int input_device, int playback_device);

            /// <summary>
            /// Both arguments go by reference and are filled with the current device ids.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_audio_devices", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetAudioDevices(ref int input_device, ref int playback_device);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_refresh_audio_devices", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet RefreshAudioDevices(ref uint dev_count);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_lookup_audio_device", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet LookupAudioDevice(string driver_name, string device_name, ref int device_id);

            /// <summary>
            /// devices receives a native array of count AudioDeviceStr entries.
            /// Utils.StructArrayFromIntPtr&lt;AudioDeviceStr&gt;(devices, count) reads it; for
            /// count 3 the entries sit at offsets 0, 140 and 280.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_audio_lines", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetAudioLines(ref IntPtr devices, ref uint count);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_speaker_volume", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetSpeakerVolume(float volume);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_mic_volume", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetMicVolume(float volume);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_unmute_mic", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet UnmuteMic(int call_id);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_ringing_device", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetRingingDevice(int device_id);

            /// <summary>
            /// Unlike the other flags, start is a plain bool, which is marshalled by default as a
            /// 4-byte Win32 BOOL rather than as ELnBool.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_ringing_dev_test", CallingConvention = CallingConvention.Cdecl)]
            public static extern void RingingDevTest(bool start);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_send_sms", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SendSMS(int line_id, string uri, string text);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_video_window_position", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetVideoWindowPosition(int x, int y);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_set_video_window_size", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet SetVideoWindowSize(int w, int h);

            /// <summary>
            /// x and y are out parameters that the wrapper fills for the given call's video window.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_video_window_position", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetVideoWindowPosition(int call_id, out int x, out int y);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_video_window_size", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetVideoWindowSize(int call_id, out IntPtr w, out IntPtr h);

            /// <summary>
            /// For a formatted class passed by value, [Out] makes the marshaller copy the native
            /// struct back into the managed object after the call. Without [Out] the fields would
            /// stay at their defaults.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_dtmf_constants", CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetDtmfConstants([Out] DtmfConstants constants);

            /// <summary>
            /// The antenna flag chooses between two distinct CPC sets. That is why the plain and
            /// antenna results are cached in separate fields.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_cpc_constants", CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetCPCConstants([Out] CPCConstants constants, ELnBool antenna);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_p100_constants", CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetP100Constants([Out] P100Constants constants);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_get_custom_constants", CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetCUSTOMConstants([Out] CUSTOMConstants constants);

            /// <summary>
            /// encoded follows the same allocate-then-FreePP contract as MakeUri.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pjsip_cpc_encode_msg", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet CPCEncodeMsg(string msg, ELnBool kone, ref IntPtr encoded);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_cpc_decode_msg", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet CPCDecodeMsg(string msg, ELnBool kone, ref IntPtr decoded);

            [DllImport(_dllName, EntryPoint = "ln_pjsip_p100_validate_msg", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnBool P100ValidateMsg(string msg);

            /// <summary>
            /// Declared without a calling convention, so it uses the platform default (StdCall on
            /// Windows), unlike the Cdecl wrapper imports.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern bool BringWindowToTop(IntPtr hWnd);
        }

        /// <summary>
        /// Each field stays null until its getter first runs, and from then on it holds the one
        /// object returned to every caller.
        /// </summary>
        private static DtmfConstants _dtmfConstants;
        private static CPCConstants _cpcConstants;
        private static CPCConstants _cpcAntennaConstants;
        private static P100Constants _p100Constants;
        private static CUSTOMConstants _customConstants;

        /// <summary>
        /// The constant sets are read from the wrapper once; every caller gets the same object.
        /// </summary>
        public static DtmfConstants GetDtmfonstants()
        {
            // The object is stored only after the native call has filled it. If the call throws,
            // the field stays null and the next request tries again.
            if (_dtmfConstants == null)
            {
                var constants = new DtmfConstants();
                // The [Out] declaration is what makes this call write into the object just
                // created.
                EntryPoints.GetDtmfConstants(constants);
                _dtmfConstants = constants;
            }
            return _dtmfConstants;
        }

        public static CPCConstants GetCPCConstants()
        {
            if (_cpcConstants == null)
            {
                var constants = new CPCConstants();
                // LN_FALSE selects the plain CPC set; GetCPCAntennaConstants asks for the antenna
                // set with LN_TRUE.
                EntryPoints.GetCPCConstants(constants, ELnBool.LN_FALSE);
                _cpcConstants = constants;
            }
            return _cpcConstants;
        }

        public static CPCConstants GetCPCAntennaConstants()
        {
            if (_cpcAntennaConstants == null)
            {
                var constants = new CPCConstants();
                EntryPoints.GetCPCConstants(constants, ELnBool.LN_TRUE);
                _cpcAntennaConstants = constants;
            }
            return _cpcAntennaConstants;
        }

        public static P100Constants GetP100Constants()
        {
            if (_p100Constants == null)
            {
                var constants = new P100Constants();
                EntryPoints.GetP100Constants(constants);
                _p100Constants = constants;
            }
            return _p100Constants;
        }

        public static CUSTOMConstants GetCUSTOMConstants()
        {
            if (_customConstants == null)
            {
                var constants = new CUSTOMConstants();
                EntryPoints.GetCUSTOMConstants(constants);
                _customConstants = constants;
            }
            return _customConstants;
        }

        /// <summary>
        /// Frames a CPC message for sending as tones; null when the message cannot be framed.
        /// </summary>
        public static string CPCEncodeMsg(string msg, bool kone)
        {
            // ptr starts at zero. On any result other than LN_RET_OK the method returns before
            // reading or freeing it.
            var ptr = IntPtr.Zero;
            if (EntryPoints.CPCEncodeMsg(msg, kone ? ELnBool.LN_TRUE : ELnBool.LN_FALSE, ref ptr) != ELnRet.LN_RET_OK)
                return null;

            // The string is copied before FreePP, because reading the pointer after it has been
            // released would touch freed memory.
            var encoded = Marshal.PtrToStringAnsi(ptr);
            EntryPoints.FreePP(ref ptr);
            return encoded;
        }

        /// <summary>
        /// False, with decodedMsg null, for a damaged or incomplete frame.
        /// </summary>
        public static bool CPCDecodeMsg(string msg, out string decodedMsg, bool kone)
        {
            // An out parameter must be assigned on every path, so the failure return leaves
            // decodedMsg null.
            decodedMsg = null;
            var ptr = IntPtr.Zero;
            if (EntryPoints.CPCDecodeMsg(msg, kone ? ELnBool.LN_TRUE : ELnBool.LN_FALSE, ref ptr) != ELnRet.LN_RET_OK)
                return false;

            decodedMsg = Marshal.PtrToStringAnsi(ptr);
            EntryPoints.FreePP(ref ptr);
            return true;
        }

        public static bool P100ValidateMsg(string msg)
        {
            // Any ELnBool value other than LN_TRUE counts as an invalid message.
            return EntryPoints.P100ValidateMsg(msg) == ELnBool.LN_TRUE;
        }

        /// <summary>
        /// A thread of the program's own that calls the wrapper registers itself first.
        /// </summary>
        public static void RegisterThread()
        {
            // The ELnRet result is discarded, so a failed registration is not reported to the
            // caller.
            EntryPoints.RegisterThread();
        }

        public static void Init(ELnPcLogCfg logCfg)
        {
            EntryPoints.Init(logCfg);
        }

        public static void Exit()
        {
            EntryPoints.Exit();
        }
    }
}
