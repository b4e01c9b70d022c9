/*
 * Wraps the native pclib.dll exports for managed callers: a private nested class declares the
 * Cdecl P/Invoke signatures, and the public static methods turn their raw results into managed
 * values. Most remote operations start a native transaction and report its id through Return,
 * which gives null plus the status code when the call fails. That id is then passed to the
 * transaction query methods for progress, status, type, data or error details. Buffers that native
 * code hands back (USB devices, log messages, format-string groups, server transaction ids) are
 * copied into managed arrays before the matching native free call. The only shared state is the
 * static callback delegate that StartCommunication stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using pclibCS.Generated;

namespace pclibCS.External
{
    public static class Externals
    {
        public const int LN_DP_MAX_PATH_LEN = 255;
        /// <summary>
        /// Used as the default tunnelId for every transaction wrapper below that takes one, so
        /// callers that omit it pass 0 to the native side.
        /// </summary>
        public const ushort LN_DP_NO_TUNNEL_ID = 0;
        /// <summary>
        /// Only used in ComputeHash, where SHA30_LEN * 2 + 4 + 1 = 65 sets both the buffer size and
        /// the read limit.
        /// </summary>
        public const int SHA30_LEN = 30;

        /// <summary>
        /// Holds the wrapper delegate whose function pointer native code keeps; a static field
        /// keeps it reachable between calls, and each StartCommunication call replaces it.
        /// </summary>
        private static ELnTransactionUpdated _transactionUpdated;
        /// <summary>
        /// Holds the raw P/Invoke declarations. Every entry uses the Cdecl calling convention
        /// against _dllName, and the public methods of Externals are the only callers shown.
        /// </summary>
        private static class EntryPoints
        {
            public const string _dllName = "pclib.dll";
            /// <summary>
            /// The native side fills devices with a pointer to a contiguous array and devicesCount
            /// with its length; EnumerateUsbDevices walks that array.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_usb_enumerator_enumerate", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnBool EnumerateUsbDevices(ref IntPtr devices, ref int devicesCount);

            [DllImport(_dllName, EntryPoint = "ln_pclib_usb_enumerator_free", CallingConvention = CallingConvention.Cdecl)]
            public static extern void FreeUsbDevices();

            [DllImport(_dllName, EntryPoint = "ln_pclib_usb_enumerator_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern void InitUsbDevices();

            [DllImport(_dllName, EntryPoint = "ln_pclib_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Init(ELnPcLogCfg log_cfg, ELnPclibStartInfo start_info);

            [DllImport(_dllName, EntryPoint = "ln_pclib_exit", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Exit();

            /// <summary>
            /// p_on_transaction_updated is a raw function pointer, not a delegate, so the
            /// marshaller does not keep any managed object alive for it.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_start_communication", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnBool StartCommunication(ELnDpConnectionSettings settings,
                UInt32 keep_alive_send, UInt32 keep_alive_timeout,
                System.IntPtr p_on_transaction_updated,
                [MarshalAs(UnmanagedType.LPStr)] string endpoint_name);

            [DllImport(_dllName, EntryPoint = "ln_pclib_stop_communication", CallingConvention = CallingConvention.Cdecl)]
            public static extern void StopCommunication();

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_state", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnPclibState GetState();

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_progress", CallingConvention = CallingConvention.Cdecl)]
            public static extern UInt32 GetTransactionProgress(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_status", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnDpTransactionStatus GetTransactionStatus(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnDpTransactionType GetTransactionType(UInt32 transaction_id);

            /// <summary>
            /// Returns a pointer to an ANSI string rather than a string, so the managed side copies
            /// it with PtrToStringAnsi.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_error_str", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetTransactionErrorStr(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_error_code", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetTransactionErrorCode(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_is_completed", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnBool IsCompleted(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_cancel_transaction", CallingConvention = CallingConvention.Cdecl)]
            public static extern void CancelTransaction(UInt32 transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_transaction_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetTransactionData(UInt32 transaction_id);

            #region Logs
            /// <summary>
            /// On success data points to len ELnLogMsg records, which must be handed back through
            /// FreeLog with the same pointer and length.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_get_log_in_mem", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetLog(ref IntPtr data, ref UInt32 len);

            [DllImport(_dllName, EntryPoint = "ln_pclib_download_log", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet DownloadLogToFile([MarshalAs(UnmanagedType.LPStr)] string loc);

            [DllImport(_dllName, EntryPoint = "ln_pclib_decode_log_from_file", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet DecodeLogFromFile(
                [MarshalAs(UnmanagedType.LPStr)] string ini_file_name,
                [MarshalAs(UnmanagedType.LPStr)] string loc,
                ref IntPtr data,
                ref UInt32 len);

            [DllImport(_dllName, EntryPoint = "ln_pclib_free_log", CallingConvention = CallingConvention.Cdecl)]
            public static extern void FreeLog(IntPtr data, UInt32 len);

            /// <summary>
            /// Binds the same native entry as DownloadLogToFile; without an explicit CharSet the C#
            /// DllImport default is Ansi, so both pass loc as an ANSI string.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_download_log", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet DownloadLog(string loc);

            /// <summary>
            /// Returns three native arrays and two counts; all five values must go back unchanged
            /// to FreeFmtstrData.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_get_fmtstr_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetFmtstrData(
                string file_name,
                ref IntPtr p_groups,
                ref IntPtr p_msgs_types,
                ref IntPtr p_msgs,
                ref int p_groups_max,
                ref int p_msgs_max);

            [DllImport(_dllName, EntryPoint = "ln_pclib_free_fmtstr_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern void FreeFmtstrData(
                IntPtr p_groups,
                IntPtr p_msgs_types,
                IntPtr p_msgs,
                int p_groups_max,
                int p_msgs_max
                );

            [DllImport(_dllName, EntryPoint = "ln_pclib_get_server_transactions", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetServerTransactions(ref IntPtr data, ref UInt32 len);

            [DllImport(_dllName, EntryPoint = "ln_pclib_free", CallingConvention = CallingConvention.Cdecl)]
            public static extern void FreeMemory(IntPtr ptr);

            #endregion

            // File Operations
            [DllImport(_dllName, EntryPoint = "ln_pclib_is_valid_signed_file", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnBool IsValidSignedFile(
                [MarshalAs(UnmanagedType.LPStr)] string path);

            [DllImport(_dllName, EntryPoint = "ln_pclib_calc_crc32", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet CalcCRC32(
                string path, out IntPtr crc);

            // End of File Operations

            // Security
            [DllImport(_dllName, EntryPoint = "ln_pclib_compute_hash", CallingConvention = CallingConvention.Cdecl)]
            public static extern void ComputeHash(
                [MarshalAs(UnmanagedType.LPStr)] string str,
                ref IntPtr hash,
                int max_len);
            // End of Security

            [DllImport(_dllName, EntryPoint = "ln_pclib_interrupt_connection", CallingConvention = CallingConvention.Cdecl)]
            public static extern void InterruptConnection();

            /// <summary>
            /// Like every transaction-starting entry below, this returns an ELnRet status and
            /// writes the new transaction id into a pointer-sized out value that Return narrows.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_version", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet Version(out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_version2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet Version2(out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_auth_ex", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet Auth(string username, string password,
                string description, ELnDpAuthType auth_type,
                ELnDpClientType client_type, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_send", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet FileSend(string remotePath, string localPath, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_recv", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet FileRecv(string remotePath, string localPath, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_list", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet FileList(string path, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_create_dir", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet CreateDir(string path, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_remove", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet FileRemove(string remotePath, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_file_crc", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet FileCRC(string remotePath, out IntPtr transaction_id, UInt16 tunnel_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_upgrade_fw", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet UpgradeFw(uint flags, out IntPtr transaction_id, UInt16 tunnel_id);

            /// <summary>
            /// The table calls, DbSave and the tunnel calls take no tunnel id, unlike the file and
            /// version calls.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_cnf_get_list", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetList(GeneratedTables.GenTABLE_TYPE tableId, int limit, int offset, out IntPtr transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_cnf_get_item", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet GetItem(GeneratedTables.GenTABLE_TYPE tableId, UInt32 item_id, out IntPtr transaction_id);

            /// <summary>
            /// The IntPtr array is marshalled as a C array of pointers; each element points to one
            /// marshalled ELnCRUDAction built by the public DbSave.
            /// </summary>
            [DllImport(_dllName, EntryPoint = "ln_pclib_cnf_save", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet DbSave(IntPtr[] data, UInt32 len, out IntPtr transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_tunnel_open", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet TunnelOpen(ELnTunnelPeerType peerType, UInt32 peerId, out IntPtr transaction_id);

            [DllImport(_dllName, EntryPoint = "ln_pclib_tunnel_close", CallingConvention = CallingConvention.Cdecl)]
            public static extern ELnRet TunnelClose(UInt32 tunnelId, out IntPtr transaction_id);
        }

        /// <summary>
        /// Returns true when the native enumerator reports at least one device, and then replaces
        /// devices with a new array of copies; on false, devices is left as passed in and no free
        /// call is made.
        /// </summary>
        public static bool EnumerateUsbDevices(ref EUsbDevice[] devices)
        {
            IntPtr ptr = IntPtr.Zero;

            int count = 0;

            // The enumerator is initialised before every enumeration, so repeated calls start from
            // a fresh native state.
            EntryPoints.InitUsbDevices();

            bool one_found = EntryPoints.EnumerateUsbDevices(ref ptr, ref count) == ELnBool.LN_TRUE;

            if (one_found)
            {
                devices = new EUsbDevice[count];

                for (int i = 0; i < count; ++i)
                {
                    devices[i] = new EUsbDevice();
                    // This PtrToStructure overload fills an existing object, so EUsbDevice must be
                    // a class with a defined layout; a struct would not work here.
                    Marshal.PtrToStructure(ptr, devices[i]);
                    // Advances by one element size using 64-bit arithmetic, so element i is read
                    // at the base address plus i times SizeOf; for example, with a 40-byte struct
                    // the third element starts 80 bytes in.
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(EUsbDevice)));
                }

                // Called only after every element has been copied into managed objects, so nothing
                // is read from the native array after it.
                EntryPoints.FreeUsbDevices();
            }

            return one_found;
        }

        public static void Init(ELnPcLogCfg log_cfg, ELnPclibStartInfo start_info)
        {
            EntryPoints.Init(log_cfg, start_info);
        }

        public static void Exit()
        {
            EntryPoints.Exit();
        }

        /// <summary>
        /// Returns true only when the native start reports LN_TRUE. keepAliveSendingPeriod and
        /// keepAliveTimeout pass through unchanged, and the endpoint name is always "PC_APP".
        /// </summary>
        public static bool StartCommunication(ELnDpConnectionSettings settings,
            uint keepAliveSendingPeriod, uint keepAliveTimeout,
            ELnTransactionUpdated transactionUpdated)
        {
            // This assignment prevents Garbage Collector from freeing the delegate
            return EntryPoints.StartCommunication(settings,
                keepAliveSendingPeriod, keepAliveTimeout,
                Marshal.GetFunctionPointerForDelegate(_transactionUpdated = transactionUpdated.Invoke),
                "PC_APP") == ELnBool.LN_TRUE;
        }

        public static void StopCommunication()
        {
            EntryPoints.StopCommunication();
        }

        public static ELnPclibState GetState()
        {
            return EntryPoints.GetState();
        }

        public static UInt32 GetTransactionProgress(UInt32 transaction_id)
        {
            return EntryPoints.GetTransactionProgress(transaction_id);
        }

        public static ELnDpTransactionType GetTransactionType(UInt32 transaction_id)
        {
            return EntryPoints.GetTransactionType(transaction_id);
        }

        public static bool IsCompleted(UInt32 transaction_id)
        {
            return EntryPoints.IsCompleted(transaction_id) == ELnBool.LN_TRUE;
        }

        public static void CancelTransaction(UInt32 transaction_id)
        {
            EntryPoints.CancelTransaction(transaction_id);
        }

        public static IntPtr GetTransactionData(UInt32 transaction_id)
        {
            return EntryPoints.GetTransactionData(transaction_id);
        }

        /// <summary>
        /// Same pass-through as the other transaction queries; the method keeps its spelling, and
        /// callers must use GeTransactionStatus.
        /// </summary>
        public static ELnDpTransactionStatus GeTransactionStatus(UInt32 transaction_id)
        {
            return EntryPoints.GetTransactionStatus(transaction_id);
        }

        public static string GetTransactionErrorString(UInt32 transaction_id)
        {
            // PtrToStringAnsi copies the native text into a managed string, and returns null when
            // the native pointer is IntPtr.Zero.
            return Marshal.PtrToStringAnsi(EntryPoints.GetTransactionErrorStr(transaction_id));
        }

        public static int GetTransactionErrorCode(UInt32 transaction_id)
        {
            return EntryPoints.GetTransactionErrorCode(transaction_id);
        }

        public static bool IsValidSignedFile(string path)
        {
            return EntryPoints.IsValidSignedFile(path) == ELnBool.LN_TRUE;
        }

        /// <summary>
        /// Returns the text the native hash call writes, read as bytes up to the first NUL or the
        /// 65-byte limit, whichever comes first.
        /// </summary>
        public static string ComputeHash(string str)
        {
            var hash = Marshal.AllocHGlobal(SHA30_LEN*2 + 4 + 1);
            // The buffer pointer goes by ref, and the buffer size is passed as the native max_len
            // argument. The pointer then in hash is the one that is read and freed.
            EntryPoints.ComputeHash(str, ref hash, SHA30_LEN*2 + 4 + 1);

            var i = 0;
            var sb = new StringBuilder();
            const int max_len = SHA30_LEN * 2 + 4 + 1;
            for (;i < max_len; ++i)
            {
                // Each byte is cast directly to char, so byte values map one-to-one onto U+0000 to
                // U+00FF with no UTF-8 decoding.
                var c = (char)Marshal.ReadByte(hash, i);
                if (c == '\0')
                {
                    break;
                }
                sb.Append(c);
            }
            // Freed only after the loop, because the loop reads from hash; the string built from
            // it is a managed copy.
            Marshal.FreeHGlobal(hash);
            return sb.ToString();
        }

        public static void InterruptConnection()
        {
            EntryPoints.InterruptConnection();
        }

        /// <summary>
        /// Shared tail of all transaction wrappers: errorVal always receives the ELnRet as int,
        /// even on success, and the id is returned only for LN_RET_OK. For example, a failing call
        /// yields null with errorVal set to that code, while an OK call with a transaction pointer
        /// of 7 yields 7.
        /// </summary>
        private static uint? Return(ELnRet ret, out int errorVal, IntPtr tran)
        {
            errorVal = (int)ret;
            return ret == ELnRet.LN_RET_OK ? (uint)tran.ToInt32() : new uint?();
        }

        public static uint? Version(out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.Version(out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? Version2(out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.Version2(out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        /// <summary>
        /// flags is passed to the native upgrade call unchanged; this wrapper never inspects it.
        /// </summary>
        public static uint? UpgradeFw(uint flags, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.UpgradeFw(flags, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        /// <summary>
        /// The wrapper takes client_type, auth_type and description in a different order from the
        /// native signature, and the call below reorders them to description, auth_type,
        /// client_type.
        /// </summary>
        public static uint? Auth(string username, string password, ELnDpClientType client_type, ELnDpAuthType auth_type, string description, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.Auth(username, password, description, auth_type, client_type, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? FileSend(string remotePath, string localPath, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.FileSend(remotePath, localPath, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? FileRecv(string remotePath, string localPath, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.FileRecv(remotePath, localPath, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? FileRemove(string remotePath, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.FileRemove(remotePath, out transaction_id, tunnelId), out errorVal, transaction_id);
        }
        
        public static uint? FileCRC(string remotePath, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.FileCRC(remotePath, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? FileList(string path, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.FileList(path, out transaction_id, tunnelId), out errorVal, transaction_id);
        }

        public static uint? CreateDir(string path, out int errorVal, UInt16 tunnelId = LN_DP_NO_TUNNEL_ID)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.CreateDir(path, out transaction_id, tunnelId), out errorVal, transaction_id);
        }
        /// <summary>
        /// Returns the transaction id for the open request, not a tunnel id; the tunnel id used by
        /// the other wrappers has to come from that transaction's result.
        /// </summary>
        public static uint? TunelOpen(ELnTunnelPeerType peerType, UInt32 peerId, out int errorVal)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.TunnelOpen(peerType, peerId, out transaction_id), out errorVal, transaction_id);
        }

        /// <summary>
        /// tunnelId goes to the native close call as its target, not as a routing tunnel like the
        /// defaulted parameters above.
        /// </summary>
        public static uint? TunelClose(UInt32 tunnelId, out int errorVal)
        {
            IntPtr transaction_id;
            return Return(EntryPoints.TunnelClose(tunnelId, out transaction_id), out errorVal, transaction_id);
        }

        public static bool DownloadLogs(ref string fileName)
        {
            // GetTempFileName creates an empty file and returns its path. fileName is set before
            // the download, so the caller gets the path even when the call fails.
            fileName = Path.GetTempFileName();
            return EntryPoints.DownloadLog(fileName) == ELnRet.LN_RET_OK ;
        }
        /// <summary>
        /// Returns null only when the native call reports LN_RET_ERR; any other status goes on to
        /// read count messages from data.
        /// </summary>
        public static LnLogMsg[] GetLog()
        {
            IntPtr data = IntPtr.Zero;
            uint count = 0;
            if (EntryPoints.GetLog(ref data, ref count) == ELnRet.LN_RET_ERR)
            {
                return null;
            }

            // The records are converted before FreeLog runs, so the returned LnLogMsg objects do
            // not depend on native memory.
            var logs = Utils.StructArrayFromIntPtr<ELnLogMsg>(data, count);
            
            EntryPoints.FreeLog(data, count);
            
            return logs.Select(msg => new LnLogMsg(msg)).ToArray();
        }

        /// <summary>
        /// The wrapper's (path, iniFileName) order differs from the native (ini_file_name, loc)
        /// order, so iniFileName is passed first and path becomes loc.
        /// </summary>
        public static LnLogMsg[] DecodeLogFromFile(string path, string iniFileName)
        {
            IntPtr data = IntPtr.Zero;
            uint count = 0;
            if (EntryPoints.DecodeLogFromFile(iniFileName, path, ref data, ref count) == ELnRet.LN_RET_ERR)
            {
                return null;
            }

            var logs = Utils.StructArrayFromIntPtr<ELnLogMsg>(data, count);

            EntryPoints.FreeLog(data, count);

            return logs.Select(msg => new LnLogMsg(msg)).ToArray();
        }

        public static ELnRet DownloadLogToFile(string path)
        {
            return EntryPoints.DownloadLogToFile(path);
        }

        /// <summary>
        /// Returns only the group names; the message-type and message arrays are fetched and then
        /// released unread. Returns null when the native call reports LN_RET_ERR.
        /// </summary>
        public static string[] GetLogGroupIdNames(string fileName)
        {
            var P_NULL = IntPtr.Zero;
            IntPtr p_groups = P_NULL, p_msgs_types = P_NULL, p_msgs = P_NULL;
            int groups_len = 0, msgs_len = 0;

            if (EntryPoints.GetFmtstrData(
                fileName, 
                ref p_groups, 
                ref p_msgs_types, 
                ref p_msgs, 
                ref groups_len, 
                ref msgs_len) == ELnRet.LN_RET_ERR)
            {
                return null;
            }

            var groupPtrs = new IntPtr[groups_len];
            // Copies groups_len native pointers into a managed array; each is then turned into its
            // own ANSI string copy before the free call below.
            Marshal.Copy(p_groups, groupPtrs, 0, groups_len);
            var groups = groupPtrs.Select(ptr => Marshal.PtrToStringAnsi(ptr)).ToArray();

            // All three native pointers and both counts are returned together, after the strings
            // have been copied.
            EntryPoints.FreeFmtstrData(
                    p_groups,
                    p_msgs_types,
                    p_msgs,
                    groups_len,
                    msgs_len
                );

            return groups;
        }

        /// <summary>
        /// size is an element count, not a byte count; the ids are copied as 32-bit ints and then
        /// reinterpreted as uint.
        /// </summary>
        public static UInt32[] GetServerTransactions()
        {
            IntPtr data = IntPtr.Zero;
            UInt32 size = 0;

            if (EntryPoints.GetServerTransactions(ref data, ref size) == ELnRet.LN_RET_ERR)
            {
                return null;
            }

            var ids = new int[size];
            Marshal.Copy(data, ids, 0, (int)size);
            EntryPoints.FreeMemory(data);

            // In the default unchecked context the cast keeps the bit pattern, so a native value
            // read as -1 becomes 4294967295.
            return ids.Select(e => (uint)e).ToArray();
        }

        /// <summary>
        /// The returned ELnRet is not checked; the result always comes from crc, whose
        /// pointer-sized value is cut to its low 32 bits by the uint cast.
        /// </summary>
        public static UInt32 CalcCRC32(string path)
        {
            IntPtr crc = IntPtr.Zero;
            EntryPoints.CalcCRC32(path, out crc);

            return (uint)crc.ToInt64();
        }

        #region databaseaccess

        /// <summary>
        /// Marshals each action into unmanaged memory, passes the array of action pointers to the
        /// native save, and frees everything once the call returns, whatever its result. An empty
        /// list passes an empty array with a length of 0.
        /// </summary>
        public static uint? DbSave(List<ELnCRUDAction> actions, out int errorVal)
        {
            IntPtr tid;

            var crud = new IntPtr[actions.Count];
            uint idx = 0;

            foreach (var action in actions)
            {
                // struct_len is set before marshalling so the native copy carries the marshalled
                // size of its own row.
                action.Row.struct_len = (uint) Marshal.SizeOf(action.Row);
                // RowPtr is stored on the action itself so that the action struct marshalled below
                // carries the row's unmanaged address.
                action.RowPtr = Marshal.AllocHGlobal((int)action.Row.struct_len);
                Marshal.StructureToPtr(action.Row, action.RowPtr, false);

                var ta = action.Row;

                // Row is cleared while the action is marshalled, so only RowPtr carries the row
                // into the native struct. It is restored right after, so the caller's list still
                // holds its row objects.
                action.Row = null;

                var action_ptr = Marshal.AllocHGlobal(Marshal.SizeOf(action));
                Marshal.StructureToPtr(action, action_ptr, false);
                crud[idx++] = action_ptr;

                action.Row = ta;
            }

            // idx equals actions.Count here, since every action adds exactly one pointer to crud.
            var result = Return(EntryPoints.DbSave(crud, idx, out tid), out errorVal, tid);

            // Both kinds of unmanaged blocks are freed only after the native call has returned. A
            // RowPtr left on an action after this loop no longer points to valid memory.
            foreach (var str in crud)
            {
                Marshal.FreeHGlobal(str);
            }
            
            foreach (var action in actions)
            {
                Marshal.FreeHGlobal(action.RowPtr);
            }

            return result;
        }

        /// <summary>
        /// rowId is passed to the native call as the item id within tableId.
        /// </summary>
        public static uint? DbGetItem(GeneratedTables.GenTABLE_TYPE tableId, uint rowId, out int errorVal)
        {
            IntPtr tid;
            return Return(EntryPoints.GetItem(tableId, rowId, out tid), out errorVal, tid);
        }

        /// <summary>
        /// limit and offset are passed through unchanged as signed ints; this wrapper never
        /// validates them.
        /// </summary>
        public static uint? DbGetList(GeneratedTables.GenTABLE_TYPE tableId, int limit, int offset, out int errorVal)
        {
            IntPtr tid;
            return Return(EntryPoints.GetList(tableId, limit, offset, out tid), out errorVal, tid);
        }
        #endregion
    }
}
