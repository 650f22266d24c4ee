/*
 * Picks the logon server for a private cloud from the cloud metadata's LogonServers list and asks
 * a user-management web service for the WCF service URL. A current-index field and a
 * remaining-attempts counter are shared state: the constructor sets the index to -1 and the
 * counter to the list length. SetNextServerIndex moves to the next server, wrapping to 0, and uses
 * up one attempt, while ResetLogonServer refills the counter. GetLogonServer and
 * GetServiceDirectorServer both return the entry at the current index, and GetServiceUrl turns an
 * error in the service response into an exception.
 */
using System.ServiceModel;
using ZalriVio.ServiceDiscovery.Common;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Security.Sessions;
using UserManagement.DataContracts;
using UserManagement.DataContracts.WSClients;
using UserManagement.Exceptions;
using UserManagement.WSClients;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
    {
    public partial class PrivateCloudDirector : CloudDirector, IPrivateCloudServerSelector
        {
        #region CTors
        public PrivateCloudDirector(paConsoleEngine engine)
            : base(engine, null)
            {
            // The index starts at -1, which SetNextServerIndex reads as "not started yet" and
            // which makes it refill the attempt counter first.
            _currentLogonServerIndex = -1;
            _metaData = CloudMetadataProvider.Provider.GetCloudMetadata();
            InitializeAvailableConnectionsData();
            }
        #endregion

        #region Interface Implementation

        public int ConnectionAttemptsAvailable
            {
            get
                {
                return _connectionAttemptsAvailable;
                }
            set
                {
                _connectionAttemptsAvailable = value;
                }
            }

        public bool IsMultipleServerEntries
            {
            get
                {
                return _multipleServerEntries;
                }
            set
                {
                _multipleServerEntries = value;
                }
            }

        #endregion

        #region CloudDirector Overriden Methods

        public override IZalriVioSessionProvider GetSessionProvider()
            {
            // The provider is created on the first call, and every later call gets the same
            // instance.
            if (_sessionProvider == null)
                {
                _sessionProvider = new PrivateCloudSessionProvider(engine);
                }
            return _sessionProvider;
            }

        public override string GetLogonServer()
            {
            // The list must be non-empty and its first entry must be non-empty; otherwise a
            // LoginServerMissingException is thrown before any index is read.
            if (_metaData.LogonServers == null || _metaData.LogonServers.Length == 0 ||
            string.IsNullOrEmpty(_metaData.LogonServers[0]))
                {
                throw new LoginServerMissingException();
                }
            // With a single server this forces the index to 0, so the -1 set in the constructor is
            // never used as an index in that case.
            VerifyMultipleServerEntries();
            
            log.Debug(string.Format("GetLogonServer()   _currentLogonServerIndex = {0}", _currentLogonServerIndex));

            return _metaData.LogonServers[_currentLogonServerIndex];
            }

        public void SetNextServerIndex()
            {
            // A negative index means no server has been picked yet, so the attempt counter and the
            // multiple-servers flag are loaded from the metadata first.
            if (_currentLogonServerIndex < 0)
                InitializeAvailableConnectionsData();
            
            ++_currentLogonServerIndex;

            // Wraps an index that has run past the end back to 0; with 3 servers, going from index
            // 2 gives 3, which becomes 0.
            EnsureValidLogonServerIndex();
            
            // Each move to a new server uses up one attempt, so callers can stop once every listed
            // server has been tried.
            ConnectionAttemptsAvailable--;

            log.Debug(string.Format("SetNextServerIndex()  ==>  _currentLogonServerIndex = {0}", _currentLogonServerIndex));
            }

        private void VerifyMultipleServerEntries()
            {
            IsMultipleServerEntries = (_metaData.LogonServers.Length > 1);
            if (!IsMultipleServerEntries)
                {
                _currentLogonServerIndex = 0;
                }
            }

        private void EnsureValidLogonServerIndex()
            {
            log.Debug(string.Format("EnsureValidLogonServerIndex()  ==>  _currentLogonServerIndex = {0}   this.metaData.LogonServers.Length= {1}", _currentLogonServerIndex,  _metaData.LogonServers.Length));
            
            // Any index outside 0..Length-1 is reset to 0, whether it is negative or past the end.
            if (_currentLogonServerIndex < 0 || _currentLogonServerIndex >= _metaData.LogonServers.Length)
                {
                _currentLogonServerIndex = 0;
                }
            }

        private void InitializeAvailableConnectionsData()
            {
            // One connection attempt is allowed for each listed logon server.
            ConnectionAttemptsAvailable = _metaData.LogonServers.Length;
            IsMultipleServerEntries = (_metaData.LogonServers.Length > 1);

            log.Debug(string.Format("InitializeAvailableConnectionsData()  ==>  ConnectionAttemptsAvailable = {0}  IsMultipleServerEntries = {1}", ConnectionAttemptsAvailable, IsMultipleServerEntries));
            }


        public override void ResetLogonServer()
            {
            InitializeAvailableConnectionsData();
            // With several servers the index moves on by one without wrapping here; with one
            // server it is set to 0.
            _currentLogonServerIndex = (IsMultipleServerEntries ? _currentLogonServerIndex + 1 : 0);
            log.Debug(string.Format("ResetLogonServer()  ==>  _currentLogonServerIndex = {0}", _currentLogonServerIndex));
            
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
            string url = string.Empty;

            using (DraneNexService oUserManagement = new DraneNexService())
                {
                // The request goes to the given handshake URL and not to the service's default
                // URL.
                oUserManagement.Url = handshakeUrl;
                global::ZalriVio.WCFConnector.Engines.LogInEngine.Verbose("Querying suitable user management service");

                RedirectRequest request = new RedirectRequest
                    {
                        AppVersion = appVersion
                    };
                ResponseGetUrl response = oUserManagement.GetWcfURL(request);

                // This must run before sUrl is read, because a response that carries an error is
                // turned into an exception here.
                HandleIfException(response);

                url = response.sUrl;
                }
            return url;
            }

        public override string GetServiceDirectorServer()
            {
            return GetLogonServer();
            }


        private void HandleIfException(BaseResponse response)
            {
            // Only a response with an oException is treated as a failure; otherwise the method
            // returns without doing anything.
            if (response.oException != null)
                {
                // int.MinValue counts as "no token error code", so only a real code together with
                // a security token leads to InvalidTokenException, which carries the token id.
                if (response.oException.TokenErrorInfo != null && response.oException.TokenErrorInfo.ErrorCode != int.MinValue)
                    {
                    var token = response.GetSecurityToken();
                    if (token != null)
                        {
                        throw new InvalidTokenException(response.oException.TokenErrorInfo.ErrorCode, token.TokenDescriptor.TokenId);
                        }
                    }
                // Any other error, including a token error when no token is present, is thrown as
                // a FaultException that carries the response's error data.
                throw new FaultException<ErrorParameters>(response.oException, response.oException.Message);
                }
            }

        #endregion
        }
    }
