/*
 * Asks the native library for the CRC32 of the remote file Path through this transaction's tunnel.
 * Once Update sees the finished status with a data pointer, it reads the checksum into Crc.
 */
using System;
using System.Runtime.InteropServices;
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// CRC32 of a remote file; the finished data is one uint32.
    /// </summary>
    public class FileCRC : Transaction
    {
        public string Path { get; private set; }
        public UInt32 Crc { get; private set; }

        public FileCRC(string path)
        {
            Path = path;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.FileCRC(Path, out error, TunnelId), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                // ReadInt32 returns a signed value and the cast keeps its bits, so -1 becomes
                // 4294967295.
                Crc = (UInt32)Marshal.ReadInt32(data);
            }
        }
    }
}
