/*
 * Return codes, with LN_RET_OK as 0 and every other code nonzero, from 1 up to LN_RET_ERR_DECODING
 * at 13.
 */
namespace pclibCS.External
{
    public enum ELnRet
    {
        LN_RET_OK,
        LN_RET_ERR,
        LN_RET_NO_MEM,
        LN_RET_INVAL,
        LN_RET_NAVAIL,
        LN_RET_EOF,
        LN_RET_INPROGRESS,
        LN_RET_CRC_FAILED,
        LN_RET_TIMEOUT,
        LN_RET_ERR_ACCEPT,
        LN_RET_ERR_READ,
        LN_RET_ERR_CONNECT,
        LN_RET_ERR_QUEUE_FULL,
        LN_RET_ERR_DECODING,
    }
}
