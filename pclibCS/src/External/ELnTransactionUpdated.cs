/*
 * Callback type taking a transaction id and a raw pointer.
 */
using System;

namespace pclibCS.External
{
    public delegate void ELnTransactionUpdated(
        UInt32 transaction_id, 
        IntPtr ptr
    );
}
