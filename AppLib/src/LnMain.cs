using System;
using System.Threading;
using pclibCS;
using pclibCS.Connect;
using pclibCS.Database.Cache;
using pclibCS.Database.Model;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace AppLib
{
    /// <summary>
    /// The program's one connection to a device or server over pclibCS's DpProtocol. Connect
    /// starts the link, checks the protocol version and logs in with LoginContext, then reports
    /// through ConnectingCompleted; the link ends by Disconnect (DisconnectedByUser) or by the
    /// host (DisconnectedByHost). Events come through the dispatcher given to Connect.
    /// </summary>
    public class LnMain
    {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Callers name the states in several ways; names of one meaning share one value.
        /// </summary>
        public enum MainState
        {
            /// <summary>Not connected; as a result of Connect: the link could not be made.</summary>
            DISCONNECTED,
            NotConnected = DISCONNECTED,
            Error = DISCONNECTED,
            /// <summary>Connected and logged in.</summary>
            CONNECTED,
            Authenticated = CONNECTED,
            Connected = CONNECTED,
            Idle = CONNECTED,
            /// <summary>The peer refused the login; the link was closed.</summary>
            ERROR_AUTH_FAIL,
            NotAuthenticated = ERROR_AUTH_FAIL,
            Disconnected = ERROR_AUTH_FAIL,
            /// <summary>The peer's protocol version is not supported; the link was closed.</summary>
            ERROR_VERSION_FAILED,
            ProtVerNotSupp = ERROR_VERSION_FAILED,
            IncompatibleProtocolVersion = ERROR_VERSION_FAILED,
        }

        public delegate void ConnectingStartedHandler();
        public delegate void ConnectingCompletedHandler(MainState state, string errorString);
        public delegate void DisconnectedHandler();

        public event ConnectingStartedHandler ConnectingStarted;
        public event ConnectingCompletedHandler ConnectingCompleted;
        public event DisconnectedHandler DisconnectedByHost;
        public event DisconnectedHandler DisconnectedByUser;

        /// <summary>
        /// Where and as whom Connect logs in. Address is the host for TCP and the port name for
        /// USB.
        /// </summary>
        public class LnLoginContext
        {
            public string Name { get; set; }
            public string Address { get; set; }
            public uint Port { get; set; }
            public LnConnectType Type { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Error text of ConnectingCompleted when the peer refuses the login for its licence.
        /// </summary>
        private const string LicenseError = "license";

        private readonly DpProtocol _protocol;
        private ILnDispatcher _dispatcher;
        private Sequence _login;
        private DbCache _cache;
        private uint _keepAliveSendingPeriod = 10000;
        private uint _keepAliveTimeout = 60000;
        private int _asyncFuncs;
        private bool _protocolBusy;

        public LnMain(ILnTimerFactory timerFactory)
        {
            _protocol = DpProtocol.CreateInstance(timerFactory);
            _protocol.DisconnectedByHost += OnDisconnectedByHost;
            _protocol.IsBusyChanged += (busy, busyString) => _protocolBusy = busy;
            LoginContext = new LnLoginContext();
            State = MainState.DISCONNECTED;
        }

        public LnLoginContext LoginContext { get; private set; }

        /// <summary>
        /// DISCONNECTED, or CONNECTED once logged in.
        /// </summary>
        public MainState State { get; private set; }

        public bool IsConnected
        {
            get { return State == MainState.CONNECTED; }
        }

        public bool IsConnecting { get; private set; }

        /// <summary>
        /// Set when the user interrupted the last Connect, so its failure needs no error message.
        /// </summary>
        public bool ConnectionWasInterrupted { get; private set; }

        /// <summary>
        /// True while connecting, while transactions run, between AsyncFuncStart and
        /// AsyncFuncDone, or while a long local operation forces it.
        /// </summary>
        public bool IsBusy
        {
            get { return IsConnecting || _protocolBusy || _asyncFuncs > 0 || IsBusyWindow.IsBusyForced; }
        }

        /// <summary>
        /// True while DbSave is sending the database changes.
        /// </summary>
        public bool IsSaving
        {
            get { return _cache != null && _cache.IsSaving; }
        }

        /// <summary>
        /// Lets the programs use a peer whose database version differs from theirs.
        /// </summary>
        public bool DisableVersionCheck { get; set; }

        /// <summary>
        /// The database model mapper given to UseDatabase; null for programs without one.
        /// </summary>
        public ModelMapper Mapper { get; private set; }

        /// <summary>
        /// The kind of peer this program works with (SERVER, CENTRAL_UNIT, LIFT_IP).
        /// </summary>
        public string RemoteHostSupportedDescription { get; set; }

        /// <summary>
        /// The kind of client this program is, sent with the login (COMMUNICATOR, SERVICE_TOOL).
        /// </summary>
        public string LocalClientDescription { get; set; }

        public void SetKeepAliveSendingPeriod(uint milliseconds)
        {
            _keepAliveSendingPeriod = milliseconds;
        }

        public void SetKeepAliveTimeout(uint milliseconds)
        {
            _keepAliveTimeout = milliseconds;
        }

        /// <summary>
        /// The peer's configuration database is then kept in pclibCS's database cache while
        /// connected, mapped through mapper.
        /// </summary>
        public void UseDatabase(ModelMapper mapper)
        {
            Mapper = mapper;
            _protocol.UseDatabase = true;
        }

        /// <summary>
        /// Sends the database changes; done gets whether the peer took them.
        /// </summary>
        public void DbSave(Action<bool> done)
        {
            if (_cache == null)
            {
                done(false);
                return;
            }
            _cache.Save(done);
        }

        public void AsyncFuncStart(string busyString)
        {
            Interlocked.Increment(ref _asyncFuncs);
            _logger.Debug("busy: {0}", busyString);
        }

        public void AsyncFuncDone()
        {
            if (Interlocked.Decrement(ref _asyncFuncs) < 0)
            {
                Interlocked.Exchange(ref _asyncFuncs, 0);
            }
        }

        /// <summary>
        /// "host:port" for TCP, the port name (COM3) for USB.
        /// </summary>
        public string FormatHostString()
        {
            if (LoginContext.Type == LnConnectType.Usb)
            {
                return (LoginContext.Address ?? "").Replace(@"\\.\", "");
            }
            return LoginContext.Address + ":" + LoginContext.Port;
        }

        /// <summary>
        /// Starts connecting with LoginContext and returns at once. The link is made off the
        /// calling thread, so the user can interrupt it; the version check and login then run as
        /// transactions, and ConnectingCompleted reports the outcome through dispatcher.
        /// </summary>
        public void Connect(ELnDpClientType clientType, ILnDispatcher dispatcher)
        {
            if (IsConnecting || IsConnected)
            {
                return;
            }
            _dispatcher = dispatcher;
            IsConnecting = true;
            ConnectionWasInterrupted = false;
            if (ConnectingStarted != null)
            {
                ConnectingStarted();
            }

            var settings = new ELnDpConnectionSettings
            {
                address = LoginContext.Address,
                port = LoginContext.Port,
                type = LoginContext.Type == LnConnectType.Usb ? ELnDpConnectionType.COM : ELnDpConnectionType.CLIENT,
                baud_rate = ELibwrapComBaudRate.BAUD_RATE_115200,
                data_bits = ELibwrapComDatabits.DATA_BITS_8,
                parity = ELibwrapParity.PARITY_NO,
                stop_bits = ELibwrapStopbits.STOP_BITS_1,
                flow_control = ELibwrapComFlowControl.FLOW_CONTROL_NONE,
            };
            _logger.Info("connecting to {0}", FormatHostString());
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool started = _protocol.Start(settings, _keepAliveSendingPeriod, _keepAliveTimeout, dispatcher);
                dispatcher.BeginInvoke(this, new Action<bool, ELnDpClientType>(Started), started, clientType);
            });
        }

        private void Started(bool started, ELnDpClientType clientType)
        {
            if (!IsConnecting)
            {
                return;
            }
            if (!started || ConnectionWasInterrupted)
            {
                Fail(MainState.DISCONNECTED, null);
                return;
            }
            Transaction failed = null;
            _login = new Sequence(true,
                coll => _dispatcher.BeginInvoke(this, new Action<Sequence, Transaction>(LoginDone), coll, failed),
                (tran, error, source) =>
                {
                    if (error)
                    {
                        failed = tran;
                    }
                },
                null, null);
            _login.Add(new pclibCS.Protocol.Transactions.Version());
            _login.Add(new Auth(LoginContext.Username, LoginContext.Password, clientType, ELnDpAuthType.PLAIN_TEXT, LocalClientDescription));
            _login.Start();
        }

        private void LoginDone(Sequence login, Transaction failed)
        {
            if (login != _login || !IsConnecting)
            {
                return;
            }
            _login = null;
            if (failed == null)
            {
                Succeed();
            }
            else if (failed.ErrorSource != TransactionErrorSourceType.TransactionError)
            {
                Fail(MainState.DISCONNECTED, failed.ErrorString);
            }
            else if (failed is pclibCS.Protocol.Transactions.Version)
            {
                Fail(MainState.ERROR_VERSION_FAILED, failed.ErrorString);
            }
            else
            {
                Fail(MainState.ERROR_AUTH_FAIL, AuthErrorString(failed));
            }
        }

        /// <summary>
        /// The licence refusal and a peer of the wrong kind have texts of their own, which the
        /// programs show with their own messages.
        /// </summary>
        private static string AuthErrorString(Transaction auth)
        {
            switch ((ELnDpErrorCodes)auth.ErrorCode)
            {
                case ELnDpErrorCodes.LN_DP_ERR_CODE_LICENSE:
                    return LicenseError;
                case ELnDpErrorCodes.LN_DP_ERR_CODE_NOT_SERVER:
                    return SharedStrings.Resources.AuthorizationHostError;
                default:
                    return auth.ErrorString;
            }
        }

        private void Succeed()
        {
            if (Mapper != null)
            {
                _cache = DbCache.GetInstance();
                _cache.SetDbMapper(Mapper);
                Mapper.SetDatabaseCache(_cache);
                _cache.IsConnected = true;
            }
            IsConnecting = false;
            State = MainState.CONNECTED;
            _logger.Info("connected to {0} as {1}", FormatHostString(), LoginContext.Username);
            OnConnectingCompleted(MainState.CONNECTED, null);
        }

        private void Fail(MainState state, string errorString)
        {
            _logger.Error("connecting to {0} failed: {1} {2}", FormatHostString(), state, errorString);
            Close();
            OnConnectingCompleted(state, errorString);
        }

        private void OnConnectingCompleted(MainState state, string errorString)
        {
            if (ConnectingCompleted != null)
            {
                ConnectingCompleted(state, errorString);
            }
        }

        /// <summary>
        /// Stops a Connect in progress; it then completes as DISCONNECTED with
        /// ConnectionWasInterrupted set.
        /// </summary>
        public void InterruptConnection()
        {
            if (!IsConnecting)
            {
                return;
            }
            ConnectionWasInterrupted = true;
            _protocol.InterruptStart();
            if (_login != null)
            {
                Fail(MainState.DISCONNECTED, null);
            }
        }

        public void Disconnect()
        {
            _logger.Info("disconnecting from {0}", FormatHostString());
            Close();
            if (DisconnectedByUser != null)
            {
                DisconnectedByUser();
            }
        }

        private void OnDisconnectedByHost()
        {
            // During Connect the failed login transaction reports the loss.
            if (!IsConnected)
            {
                return;
            }
            _logger.Warn("disconnected by host {0}", FormatHostString());
            Close();
            if (DisconnectedByHost != null)
            {
                DisconnectedByHost();
            }
        }

        private void Close()
        {
            _login = null;
            _protocol.Stop();
            if (_cache != null)
            {
                _cache.IsConnected = false;
                Mapper.ClearDatabaseCache();
                _cache.ClearInstance();
                _cache = null;
            }
            IsConnecting = false;
            State = MainState.DISCONNECTED;
        }
    }
}
