/*
 * Holds the login values given to the constructor until Start. Start hands them, with the
 * transaction's tunnel id, to the native auth call and uses Started to report whether the call
 * began.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Logs in to the peer.
    /// </summary>
    public class Auth : Transaction
    {
        private string _username;
        private string _password;
        private ELnDpClientType _clientType;
        private ELnDpAuthType _authType;
        private string _description;

        public Auth(string username, string password, ELnDpClientType clientType, ELnDpAuthType authType, string description)
        {
            _username = username;
            _password = password;
            _clientType = clientType;
            _authType = authType;
            _description = description;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            // Start returns Started's verdict on the native result and its error code. This class
            // reads no reply data, since it overrides no Update.
            return Started(Externals.Auth(_username, _password, _clientType, _authType, _description, out error, TunnelId), error);
        }
    }
}
