/*
 * Base class for protocol transactions, holding status, error details, progress and tunnel id,
 * plus a static map from native id to instance. Assigning Id registers an instance, CancelRequest
 * removes it, and DpProtocol.Stop clears the whole map. DpProtocol.Process uses GetTransaction to
 * find the instance behind a native update.
 */
using pclibCS.External;
using System;
using System.Collections.Generic;

namespace pclibCS.Protocol
{
    public abstract class Transaction : IDisposable
    {
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();
        private static Dictionary<uint, Transaction> _transactions = new Dictionary<uint, Transaction>();
        /// <summary>
        /// Tunnel id 0 means no tunnel; IsTunnelOpened compares against it.
        /// </summary>
        public const uint INVALID_TUNNEL_ID = 0;
        public const int OkErrorCode = 0;

        private uint _id;
        public uint Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                // Registration uses Dictionary.Add, so assigning an id already in the map, even
                // the same id twice, throws ArgumentException.
                _transactions.Add(Id, this);
            }
        }

        internal ELnDpTransactionStatus Status;

        public delegate void CanceledTransactionEventHandler(Transaction tran);
        public event CanceledTransactionEventHandler Canceled;

        private bool _error;

        public bool Error
        {
            get { return _error; }
            internal set { _error = value; }
        }

        private string _errorString;

        public string ErrorString
        {
            get { return _errorString; }
            internal set { _errorString = value; }
        }

        public TransactionErrorSourceType ErrorSource { get; set; }

        private int _errorCode;

        public int ErrorCode
        {
            get { return _errorCode; }
            internal set { _errorCode = value; }
        }

        /// <summary>
        /// Progress read from pclib. Value in range from 0 to 100.
        /// </summary>
        public int Progress { get; internal set; }

        public int ReceivedBytes { get; set; }

        private bool _isCompleted;

        public bool IsCompleted
        {
            get { return _isCompleted; }
            internal set { _isCompleted = value; }
        }

        internal ushort TunnelId { get; set; }

        public bool IsTunnelOpened
        {
            get { return TunnelId != INVALID_TUNNEL_ID; }
        }

        internal TransactionsColl ParentCollection { get; set; }

        public Transaction()
            : base()
        {
            TunnelId = (ushort)INVALID_TUNNEL_ID;
        }

        internal virtual bool Start()
        {
            // The base start only resets the completion and error flags and reports success.
            _isCompleted = false;
            _error = false;
            return true;
        }

        /// <summary>
        /// Takes the id that a native start returned, or keeps the error code when it returned none.
        /// </summary>
        internal bool Started(uint? id, int errorVal)
        {
            // A null id keeps the native error value in ErrorCode, which Paralell checks after
            // starting; a real id is registered through the Id setter.
            if (id == null)
            {
                _logger.Error("transaction {0} not started, error:{1}", ToString(), errorVal);
                ErrorCode = errorVal;
                return false;
            }
            Id = id.Value;
            return true;
        }

        internal virtual void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// The public cancel also raises Canceled; the internal CancelRequest used by collections
        /// does not.
        /// </summary>
        public virtual void Cancel()
        {
            CancelRequest();

            if (Canceled != null)
            {
                Canceled(this);
            }
        }

        internal void CancelRequest()
        {
            // The id is removed before the native cancel, so later updates for it no longer
            // resolve through GetTransaction.
            _transactions.Remove(Id);
            Externals.CancelTransaction(Id);
            _logger.Debug("transaction was canceled {0}, Id:{1}", ToString(), Id);
        }

        public object Data;

        protected virtual void OnDispose()
        {

        }

        internal virtual void DoSomethingOnError()
        {

        }

        public static Transaction GetTransaction(uint id)
        {
            // Returns null for an id that is not registered.
            Transaction tran = null;
            _transactions.TryGetValue(id, out tran);
            return tran;
        }

        internal static void FlushTransactions()
        {
            _transactions.Clear();
        }

        public void Dispose()
        {
            // Only runs the OnDispose hook; the id stays registered.
            OnDispose();
        }
    }
}
