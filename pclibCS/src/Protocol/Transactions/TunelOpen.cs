/*
 * Asks the native library to open a tunnel to a peer of the given type and id, passing no TunnelId
 * because it runs outside any tunnel. Once Update sees the finished status with a data pointer, it
 * stores the new id in NewTunnelId.
 */
using System;
using System.Runtime.InteropServices;
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Opens a tunnel to a peer; the finished data is the new tunnel id as one uint16.
    /// </summary>
    public class TunelOpen : Transaction
    {
        private ELnTunnelPeerType _peerType;
        private uint _peerId;

        public ushort NewTunnelId { get; private set; }

        public TunelOpen(ELnTunnelPeerType peerType, uint peerId)
        {
            _peerType = peerType;
            _peerId = peerId;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.TunelOpen(_peerType, _peerId, out error), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                // The cast keeps the bits of the signed read, so -1 becomes 65535.
                NewTunnelId = (ushort)Marshal.ReadInt16(data);
            }
        }
    }
}
