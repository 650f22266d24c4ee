using log4net;

using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Security.Sessions;

using System;
using System.ServiceModel;

using UserManagement.DataContracts;
using UserManagement.Exceptions;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public class PrivateCloudDirector : CloudDirector, IPrivateCloudServerSelector
    {
        private CloudMetadata metaData;
        private IZalriVioSessionProvider provider;
        private int _connectionAttemptsAvailable;
        private bool _isMultipleServerEntries;


        /// <summary>
        /// _currentLogonServerIndex is the index that is currently used for logon server url when _isMultipleServerEntries = true
        /// Before making a call to GetLogonServer, be sure to know if we're opting to use next one in line or same one
        /// In order to do so, the following workflow can be used:
        /// 
        ///     1. implementation knows it wants to use GetLogonServers(), but only after confirming whether trying to use same one, or next one in line.
        ///     
        ///     2. implementation will use the following pseudocode:
        ///         -     while ( baseDirector._isMultipleServerEntries && attemptCounter < baseDirector.ConnectionAttemptsAvailable                  )
        ///                 OR
        ///         -     try to connect using the server retrieved by baseDirector.GetLogonServer()
        ///         -     if it fails, call  baseDirector.SetNextServerIndex() to modify _currentLogonServerIndex to be used on the next loop or next call to GetLogonServers()
        ///         
        /// The use of _connectionAttemptsAvailable is meant to close the loop so it ends in a reasonable time if for some reason server values would cause _currentLogonServerIndex to stay the same.
        /// 
        /// Additional note: it's up to the client to consider whether it should treat waiting on a connection as just one or multiple build up connection attempts.
        /// </summary>
        private int _currentLogonServerIndex = -1; //when it's -1, it's reset

        public PrivateCloudDirector(paConsoleEngine engine)
            : base(engine, null)
        {
            metaData = CloudMetadataProvider.Provider.GetCloudMetadata();

            InitializeAvailableConnectionsData();
        }

        public int ConnectionAttemptsAvailable
        {
            get => _connectionAttemptsAvailable;
            set => _connectionAttemptsAvailable = value;
        }

        public bool IsMultipleServerEntries
        {
            get => _isMultipleServerEntries;
            set => _isMultipleServerEntries = value;
        }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            if (this.provider == null)
            {
                this.provider = new PrivateCloudSessionProvider(this.engine);

            }
            return this.provider;
        }

        /// <summary>
        /// This throws when no first logon server is configured. Otherwise it returns the server at
        /// the current index after normalising that index.
        /// </summary>
        public override string GetLogonServer()
        {
            if (metaData.LogonServers == null ||
                metaData.LogonServers.Length == 0 ||
                string.IsNullOrEmpty(metaData.LogonServers[0]))
            {
                throw new LoginServerMissingException();
            }

            // This must run before indexing. It turns the reset value -1, or an out-of-range
            // index, into 0. With a single server the index is always forced to 0.
            UpdateMultipleServerEntries();

            log.Debug($"GetLogonServer()   _currentLogonServerIndex = {_currentLogonServerIndex}" );

            return metaData.LogonServers[_currentLogonServerIndex];
        }

        /// <summary>
        /// This is what a caller should use when changing between logon servers.
        /// </summary>
        public void SetNextServerIndex()
        {
            // When the index is in the reset state, the attempt budget is refilled first. For
            // example, with 3 servers the budget goes to 3, the index goes from -1 to 0, and the
            // budget drops to 2.
            if (_currentLogonServerIndex < 0)
            {
                InitializeAvailableConnectionsData();
            }

            _currentLogonServerIndex++;
            EnsureValidLogonServerIndex();
            ConnectionAttemptsAvailable -= 1;

            log.Debug($"SetNextServerIndex()  ==>  _currentLogonServerIndex = {_currentLogonServerIndex}" );
        }

        private void UpdateMultipleServerEntries()
        {
            IsMultipleServerEntries = metaData.LogonServers.Length > 1;
            if (!IsMultipleServerEntries ||
                _currentLogonServerIndex < 0 ||
                _currentLogonServerIndex >= metaData.LogonServers.Length)
            {
                _currentLogonServerIndex = 0;
            }
        }

        private void EnsureValidLogonServerIndex()
        {
            log.Debug($"EnsureValidLogonServerIndex()  ==>  _currentLogonServerIndex = {_currentLogonServerIndex}   this.metaData.LogonServers.Length= {metaData.LogonServers.Length}");
            if (_currentLogonServerIndex < 0 ||
                _currentLogonServerIndex >= metaData.LogonServers.Length)
            {
                _currentLogonServerIndex = 0;
            }
        }

        /// <summary>
        /// The attempt budget equals the number of configured logon servers, so a caller loop tries
        /// each server about once.
        /// </summary>
        private void InitializeAvailableConnectionsData()
        {
            ConnectionAttemptsAvailable = metaData.LogonServers.Length;
            _isMultipleServerEntries = metaData.LogonServers.Length > 1;
            log.Debug($"InitializeAvailableConnectionsData()  ==>  ConnectionAttemptsAvailable = {ConnectionAttemptsAvailable}  IsMultipleServerEntries = {IsMultipleServerEntries}");
        }

        /// <summary>
        /// This refills the attempt budget. With several servers it advances to the next index,
        /// which may run past the end until GetLogonServer wraps it back to 0. With one server it
        /// pins the index to 0.
        /// </summary>
        public override void ResetLogonServer()
        {
            InitializeAvailableConnectionsData();
            _currentLogonServerIndex = _isMultipleServerEntries ? _currentLogonServerIndex + 1 : 0;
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

        //in private cloud GetServiceUrl is getting the url from the handshake service, to determine what to
        //use on the currentenvironment.servicesurl
        public override string GetServiceUrl(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            string result = string.Empty;

            using (UserManagement.WSClients.DraneNexService handshakeClient = new UserManagement.WSClients.DraneNexService())
            {
                handshakeClient.Url = handshakeUrl;
                global::ZalriVio.WCFConnector.Engines.LogInEngine.Verbose("Querying suitable user management service");
                RedirectRequest request = new RedirectRequest()
                {
                    AppVersion = appVersion
                };

                ResponseGetUrl res = handshakeClient.GetWcfURL(request);
                this.handleError(res);
                result = res.sUrl;
            }

            return result;
        }

        public override global::ZalriVio.ServiceDiscovery.Common.RedirectServicesResponse GetServiceUrls(string redirectorAddress, string appVersion, IWebServicesController controller)
        {
            throw new NotSupportedException();
        }

        public override string GetServiceDirectorServer()
        {
            return GetLogonServer();
        }

        /// <summary>
        /// A reply exception carrying a real token error code, where int.MinValue means none, plus
        /// a security token becomes InvalidTokenException. Every other reply exception becomes a
        /// FaultException with the server's message.
        /// </summary>
        private void handleError(BaseResponse result)
        {
            if (result.oException != null)
            {
                if (result.oException.TokenErrorInfo != null)
                {
                    if (result.oException.TokenErrorInfo.ErrorCode != int.MinValue)
                    {
                        SecurityToken token = result.GetSecurityToken();
                        if (token != null)
                        {
                            throw new InvalidTokenException(result.oException.TokenErrorInfo.ErrorCode, token.TokenDescriptor.TokenId);
                        }
                    }
                }
                throw new FaultException<ErrorParameters>(result.oException, result.oException.Message);
            }
        }
    }
}
