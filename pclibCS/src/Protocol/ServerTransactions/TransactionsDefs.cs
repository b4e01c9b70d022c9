using System;
using System.Collections.Generic;
using pclibCS.External;

namespace pclibCS.Protocol.ServerTransactions
{
    /// <summary>
    /// Transaction classes for the transactions the server starts, by packet id.
    /// </summary>
    public static class TransactionsDefs
    {
        public static readonly Dictionary<ushort, Type> Defs = new Dictionary<ushort, Type>
        {
            { (ushort)ELnPacketsId.LN_DP_TRANS_TYPE_CNF_NOTIFY, typeof(CnfNotify) },
        };
    }
}
