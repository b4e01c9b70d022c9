/*
 * Transaction kinds numbered 0 to 11; each value equals that of the same-named LN_DP_TRANS_TYPE
 * member of ELnPacketsId.
 */
namespace pclibCS.External
{
    public enum ELnDpTransactionType
    {
        UNKNOWN,
        VERSION,
        AUTH,
        FILE_SEND,
        FILE_RECV,
        CNF_INSERT,
        CNF_GET_LIST,
        CNF_GET_ITEM,
        CNF_UPDATE,
        CNF_REMOVE,
        UPGRADE_FW,
        FILE_LIST,
    }
}
