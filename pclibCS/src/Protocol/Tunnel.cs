using System;
using pclibCS.External;
using pclibCS.Protocol.Transactions;

namespace pclibCS.Protocol
{
    /// <summary>
    /// A tunnel to a central unit that stays open across groups: groups given it send their
    /// transactions through its id.
    /// </summary>
    public class Tunnel
    {
        public ushort TunnelId { get; private set; }

        /// <summary>
        /// done gets whether the tunnel opened.
        /// </summary>
        public void Open(uint peerId, Action<bool> done)
        {
            var open = new TunelOpen(ELnTunnelPeerType.LN_DP_TUNNEL_PEER_TYPE_CU, peerId);
            var seq = new Sequence(true, coll =>
            {
                if (coll.Success)
                {
                    TunnelId = open.NewTunnelId;
                }
                if (done != null)
                {
                    done(coll.Success);
                }
            });
            seq.Add(open);
            seq.Start();
        }

        public void Close()
        {
            if (TunnelId == Transaction.INVALID_TUNNEL_ID)
            {
                return;
            }
            var seq = new Sequence();
            seq.Add(new TunelClose(TunnelId));
            TunnelId = (ushort)Transaction.INVALID_TUNNEL_ID;
            seq.Start();
        }
    }
}
