/*
 * Packet ids for transaction types, counting up from UNKNOWN 0. Values 0 to 11 line up name for
 * name with ELnDpTransactionType, so a cast between the two lands on the same-named member.
 */
namespace pclibCS.External
{
    public enum ELnPacketsId
    {
        LN_DP_TRANS_TYPE_UNKNOWN = 0,
        LN_DP_TRANS_TYPE_VERSION,               
        LN_DP_TRANS_TYPE_AUTH,                  
        LN_DP_TRANS_TYPE_FILE_SEND,             
        LN_DP_TRANS_TYPE_FILE_RECV,             
        LN_DP_TRANS_TYPE_CNF_INSERT,            
        LN_DP_TRANS_TYPE_CNF_GET_LIST,          
        LN_DP_TRANS_TYPE_CNF_GET_ITEM,          
        LN_DP_TRANS_TYPE_CNF_UPDATE,            
        LN_DP_TRANS_TYPE_CNF_REMOVE,            
        LN_DP_TRANS_TYPE_UPGRADE_FW,            
        LN_DP_TRANS_TYPE_FILE_LIST,             
        /// <summary>
        /// Past the shared range, GET_ID is 12, CNF_SAVE 13 and CNF_NOTIFY 14.
        /// </summary>
        LN_DP_TRANS_TYPE_GET_ID,                
        LN_DP_TRANS_TYPE_CNF_SAVE,              
        LN_DP_TRANS_TYPE_CNF_NOTIFY,            
    }
}
