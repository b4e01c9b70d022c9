namespace pclibCS.External
{
    /// <summary>
    /// Codes start at 10, e.g. ORDER is 11 and ACCESS_DENIED is 41. Inserting a member shifts every
    /// later code, so new ones belong at the end, from 43 on (42 is UNKNOWN_TUNNEL's).
    /// </summary>
    public enum ELnDpErrorCodes
    {
        LN_DP_ERR_CODE_NOT_AUTH = 10,
        LN_DP_ERR_CODE_ORDER,
        LN_DP_ERR_CODE_FILE_NOT_FOUND,
        LN_DP_ERR_CODE_CANNOT_OPEN,
        LN_DP_ERR_CODE_SESSION_CLOSED,
        LN_DP_ERR_CODE_VERSION_UNCHECKED,
        LN_DP_ERR_CODE_CNF_INSERT,
        LN_DP_ERR_CODE_UNKNOWN_CMD,
        LN_DP_ERR_CODE_CNF_GET_ITEM,
        LN_DP_ERR_CODE_CNF_GET_LIST,
        LN_DP_ERR_CODE_CNF_UPDATE,
        LN_DP_ERR_CODE_CNF_REMOVE,
        LN_DP_ERR_CODE_UPGRADE_PKG_NOT_VALID,
        LN_DP_ERR_CODE_DIR_NOT_FOUND,
        LN_DP_ERR_CODE_NOT_SERVER,
        LN_DP_ERR_CODE_CNF_SAVE,
        LN_DP_ERR_CODE_NOT_CNF_GET_ITEM,
        LN_DP_ERR_CODE_NOT_CNF_UPDATE,
        LN_DP_ERR_CODE_NOT_CNF_INSERT,
        LN_DP_ERR_CODE_NOT_CNF_REMOVE,
        LN_DP_ERR_CODE_NOT_CNF_GET_LIST,
        LN_DP_ERR_CODE_FILE_REMOVE,
        LN_DP_ERR_CODE_FILE_NOT_SAVED,
        /// <summary>
        /// Its implicit 33 is FILE_DIR_NOT_CREATED's (the run 33 to 41 is fixed: callers take 40 as
        /// BUSY), so it takes the first code past the last member.
        /// </summary>
        LN_DP_ERR_CODE_UNKNOWN_TUNNEL = 42,
        /// <summary>
        /// This explicit value fixes the rest at 33 to 41, whatever changes above.
        /// </summary>
        LN_DP_ERR_CODE_FILE_DIR_NOT_CREATED = 33,
        LN_DP_ERR_CODE_TUNNEL_CONNECTED,
        LN_DP_ERR_CODE_CLIENT_NOT_CONNECTED,
        LN_DP_ERR_CODE_LICENSE,
        LN_DP_ERR_CODE_BAD_DP_VERSION,
        LN_DP_ERR_CODE_TRANSACTION_IS_DEAD,
        LN_DP_ERR_CODE_DEVICE_NOT_FOUND,
        LN_DP_ERR_CODE_BUSY,
        LN_DP_ERR_CODE_ACCESS_DENIED,
        LN_DP_ERR_CODE_TEST_MODE_NOT_ALLOWED,
        LN_DP_ERR_CODE_INVALID_PARAMETER,
    }
}
