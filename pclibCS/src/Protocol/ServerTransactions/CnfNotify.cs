using System;
using pclibCS.Database.Cache;
using pclibCS.External;

namespace pclibCS.Protocol.ServerTransactions
{
    /// <summary>
    /// The server's notice that configuration rows changed; the finished data is an ELnListData
    /// of ELnNotifyResult, handed to the database cache.
    /// </summary>
    public class CnfNotify : Transaction
    {
        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero && Data == null)
            {
                var list = ELnListData.Read(data);
                var notifications = Utils.StructArrayFromIntPtr<ELnNotifyResult>(list.items, list.count);
                Data = notifications;
                DbCache.GetInstance().TablesChangedNotification(notifications);
            }
        }
    }
}
