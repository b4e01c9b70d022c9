using System;
using System.Collections.Generic;
using pclibCS.External;

namespace pclibCS.Protocol
{
    /// <summary>
    /// Sends the cache's actions in one cnf save; the finished data is an ELnListData of
    /// ELnSaveResult, one per action in order, copied to Data as ELnSaveResult[].
    /// </summary>
    public class Save : Transaction
    {
        private List<ELnCRUDAction> _actions;

        /// <summary>
        /// Index of the first action the server refused, or -1.
        /// </summary>
        public int WrongActionId { get; private set; }

        public ELnSaveResult WrongAction
        {
            get { return WrongActionId < 0 ? null : ((ELnSaveResult[])Data)[WrongActionId]; }
        }

        public bool SaveSuccess
        {
            get { return Data != null && WrongActionId < 0; }
        }

        public Save(List<ELnCRUDAction> actions)
        {
            _actions = actions;
            WrongActionId = -1;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.DbSave(_actions, out error), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                var list = ELnListData.Read(data);
                var results = Utils.StructArrayFromIntPtr<ELnSaveResult>(list.items, list.count);
                Data = results;
                WrongActionId = Array.FindIndex(results, r => r.Result != ELnRet.LN_RET_OK);
            }
        }
    }
}
