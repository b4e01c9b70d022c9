/*
 * Tunnel peer kinds: user is 0, CU is 1.
 */
namespace pclibCS.External
{
    public enum ELnTunnelPeerType
    {
        LN_DP_TUNNEL_PEER_TYPE_USER,
        LN_DP_TUNNEL_PEER_TYPE_CU
    }
}
