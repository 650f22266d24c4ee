/*
 * Picks logon servers for a private cloud setup from the cloud metadata's LogonServers list, and
 * asks a user management web service for the service URL. The position in that list is kept in
 * _currentLogonServerIndex, which starts at -1. SetNextServerIndex moves it forward and wraps it
 * to 0, ResetLogonServer moves it forward or sets it to 0, and GetLogonServer reads the entry at
 * that position. ConnectionAttemptsAvailable is set to the list length by
 * InitializeAvailableConnectionsData and goes down by one on each SetNextServerIndex call. Cloud
 * services are not used: the logger URL is null and GetServiceUrls is not supported.
 */
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRixConfigurationLIB;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using ZalriVio.ServiceDiscovery.Common;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public partial class PrivateCloudDirector : CloudDirector, IPrivateCloudServerSelector
    {
        /// <summary>
        /// The base constructor gets null as its second argument. metaData must be loaded before
        /// InitializeAvailableConnectionsData runs, because that method reads
        /// metaData.LogonServers.Length.
        /// </summary>
        public PrivateCloudDirector(CalnoRix.ZalriVio.Client.paConsoleEngine engine) : base(engine, null)
        {
           // -1 means no server has been picked yet. SetNextServerIndex checks for it so it can
           // refill the attempt count before its first move.
           _currentLogonServerIndex = -1;
           metaData = CloudMetadataProvider.Provider.GetCloudMetadata();
           InitializeAvailableConnectionsData();

        }

        public int ConnectionAttemptsAvailable { get => _ConnectionAttemptsAvailable; set => _ConnectionAttemptsAvailable = value; }
        public bool IsMultipleServerEntries { get => _IsMultipleServerEntries; set => _IsMultipleServerEntries = value; }

        public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
        {
            // The provider is built on the first call and kept in _SessionProvider, so every later
            // call returns that same instance.
            if (_SessionProvider == null)
            {
                _SessionProvider = new PrivateCloudSessionProvider(engine);
            }
            return _SessionProvider;
        }

        public override string GetLogonServer()
        {
            // Throws LoginServerMissingException when the list is null or empty, or when its first
            // entry is null or empty. Only the first entry is checked.
            if (metaData.LogonServers == null || metaData.LogonServers.Length == 0 || string.IsNullOrEmpty(metaData.LogonServers[0]))
                throw new LoginServerMissingException();

            // With a single entry the index is forced to 0, so an index still at -1 reads
            // LogonServers[0]. With several entries the index is used as it is.
            EnsureValidLogonServerIndex();
            log.Debug($"GetLogonServer()   _currentLogonServerIndex = {_currentLogonServerIndex}");

            return metaData.LogonServers[_currentLogonServerIndex];

        }

        public void SetNextServerIndex()
        {
            if (_currentLogonServerIndex < 0)
                InitializeAvailableConnectionsData();

            // Example with three servers: the first call, from -1, refills attempts to 3, the
            // index becomes 0 and attempts drop to 2. A later call from index 2 gives 3, which
            // EnsureAvailableServers wraps to 0.
            _currentLogonServerIndex++;

            EnsureAvailableServers();
            ConnectionAttemptsAvailable--;
            log.Debug($"SetNextServerIndex()  ==>  _currentLogonServerIndex = {_currentLogonServerIndex}");
        }


        private void EnsureValidLogonServerIndex()
        {
            IsMultipleServerEntries = metaData.LogonServers.Length > 1;
            if (!IsMultipleServerEntries)
            {
                _currentLogonServerIndex = 0;
            }
        }

        private void EnsureAvailableServers()
        {
            log.Debug($"EnsureValidLogonServerIndex()  ==>  _currentLogonServerIndex = {_currentLogonServerIndex}   this.metaData.LogonServers.Length= {metaData.LogonServers.Length}");
            // Any index below 0 or past the last entry goes back to 0, so repeated
            // SetNextServerIndex calls cycle through the list.
            if (_currentLogonServerIndex < 0 || _currentLogonServerIndex >= metaData.LogonServers.Length)
            {
                _currentLogonServerIndex = 0;
            }
        }

        private void InitializeAvailableConnectionsData()
        {
            // One attempt is allowed for each configured server.
            ConnectionAttemptsAvailable = metaData.LogonServers.Length;
            IsMultipleServerEntries = metaData.LogonServers.Length > 1;
            log.Debug($"InitializeAvailableConnectionsData()  ==>  ConnectionAttemptsAvailable = {ConnectionAttemptsAvailable}  IsMultipleServerEntries = {IsMultipleServerEntries}");
        }

        public override void ResetLogonServer()
        {
            InitializeAvailableConnectionsData();

            // The attempt count is refilled first. With several servers the index moves one past
            // its current value and is not wrapped here. With one server it is set to 0.
            _currentLogonServerIndex = IsMultipleServerEntries ? _currentLogonServerIndex + 1 : 0;
            log.Debug($"ResetLogonServer()  ==>  _currentLogonServerIndex = {_currentLogonServerIndex}");
        }

        public override string GetLoggerUrl()
        {
            return null;
        }


        public override bool IsUsingCloudServices()
        {
            return false;
        }

        public override string GetServiceUrl(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            // Points a DraneNexService client at handshakeUrl, sends the app version in a
            // RedirectRequest, and returns the response's sUrl once ValidateResponse passes. The
            // client is disposed when the using block ends.
            string ret = string.Empty;

            using (UserManagement.WSClients.DraneNexService svc = new UserManagement.WSClients.DraneNexService())
            {
                svc.Url = handshakeUrl;
                global::ZalriVio.WCFConnector.Engines.LogInEngine.Verbose("Querying suitable user management service");
                
                UserManagement.DataContracts.RedirectRequest req = new UserManagement.DataContracts.RedirectRequest
                {
                    AppVersion = appVersion
                };

                UserManagement.DataContracts.ResponseGetUrl res = svc.GetWcfURL(req);
                ValidateResponse(res);
                ret = res.sUrl;
            }

            return ret;
        }

        public override RedirectServicesResponse GetServiceUrls(string redirectorAddress, string appVersion, IWebServicesController controller)
        {
            throw new System.NotSupportedException();
        }

        public override string GetServiceDirectorServer()
        {
            // Returns the same value as the logon server, so it throws the same exception when the
            // list is missing.
            return GetLogonServer();
        }

        private void ValidateResponse(UserManagement.DataContracts.BaseResponse response)
        {
            // Returns without error when the response carries no oException.
            if (response.oException != null)
            {
                // InvalidTokenException is thrown only when the token error info has a code other
                // than int.MinValue and the response yields a security token. Every other error
                // reaches the FaultException below, which carries the error parameters and
                // message.
                if (response.oException.TokenErrorInfo != null && response.oException.TokenErrorInfo.ErrorCode != int.MinValue)
                {
                    CalnoRix.Security.Sessions.SecurityToken securityToken = response.GetSecurityToken();
                    if (securityToken != null)
                    {
                        throw new CalnoRix.Security.Sessions.InvalidTokenException(
                            response.oException.TokenErrorInfo.ErrorCode, securityToken.TokenDescriptor.TokenId);
                    }
                }

                throw new System.ServiceModel.FaultException<UserManagement.Exceptions.ErrorParameters>(
                    response.oException, response.oException.Message);
            }
        }
    }
}
