/*
 * Where a transaction error came from: the transaction itself or a host disconnect.
 */
namespace pclibCS.Protocol
{
    public enum TransactionErrorSourceType
    {
        TransactionError,
        DisconnectedByHost
    }
}
