/*
 * Forwards client calls for health, performance, remote session, configuration, authenticator and
 * server inventory operations to the service channel held by the WCF ClientBase base class.
 * Operations whose contract takes plain parameters go straight to base.Channel with the same
 * arguments and return its result. Operations with wrapped messages come in pairs: a public
 * overload copies its arguments into a new request object and calls the explicitly implemented
 * interface member through a cast of this, and that member passes the request to base.Channel. For
 * list calls, the public overload then returns the response's returnval array. These methods keep
 * no state of their own, and the ManagedObjectReference given as _this is sent unchanged with
 * every operation.
 */
namespace HorizonViewAccessor.ViewApiService {
    
    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<viewApiPortType>, viewApiPortType {

        /// <summary>
        /// Single-item health lookup that sends _this and the security server id in one channel
        /// call and returns the deserialized health record. A fault reply from the service surfaces
        /// as an exception thrown by the channel call, not as a return value.
        /// </summary>
        public SecurityServerHealthInfo SecurityServerHealth_Get(ManagedObjectReference _this, SecurityServerId id) {
            return base.Channel.SecurityServerHealth_Get(_this, id);
        }

        /// <summary>
        /// Explicit implementation of the wrapped-message form of the list operation. The Advanced
        /// editor-browsable setting keeps it out of default completion lists. Because it is
        /// explicit, it is reachable only through a viewApiPortType reference, which is how the
        /// public overload below reaches it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SecurityServerHealth_ListResponse viewApiPortType.SecurityServerHealth_List(SecurityServerHealth_ListRequest request) {
            return base.Channel.SecurityServerHealth_List(request);
        }

        /// <summary>
        /// Lets callers pass only _this and get the array back, without building or unwrapping
        /// message objects themselves.
        /// </summary>
        public SecurityServerHealthInfo[] SecurityServerHealth_List(ManagedObjectReference _this) {
            SecurityServerHealth_ListRequest inValue = new SecurityServerHealth_ListRequest();
            // The overload takes no id, so _this is the only value copied into the request.
            inValue._this = _this;
            // The cast to the interface is needed because the wrapped member is implemented
            // explicitly. Without the cast, the name resolves only to this public overload, whose
            // ManagedObjectReference parameter does not accept the request object.
            SecurityServerHealth_ListResponse retVal = ((viewApiPortType)(this)).SecurityServerHealth_List(inValue);
            // Returns the returnval field of the response message as it was deserialized, with no
            // filtering or copying done here.
            return retVal.returnval;
        }

        /// <summary>
        /// The id is typed VirtualCenterId, the same id type that VirtualCenterHealth_Get and
        /// VirtualCenter_Get take, yet this call goes to a different service operation and returns
        /// a ViewComposerHealthInfo.
        /// </summary>
        public ViewComposerHealthInfo ViewComposerHealth_Get(ManagedObjectReference _this, VirtualCenterId id) {
            return base.Channel.ViewComposerHealth_Get(_this, id);
        }

        /// <summary>
        /// Wrapped-message member for the composer health list. It adds nothing to the request and
        /// hands the channel's response object back to the public overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerHealth_ListResponse viewApiPortType.ViewComposerHealth_List(ViewComposerHealth_ListRequest request) {
            return base.Channel.ViewComposerHealth_List(request);
        }

        /// <summary>
        /// Follows the same wrap, call and unwrap steps as SecurityServerHealth_List, using the
        /// ViewComposerHealth_List message types.
        /// </summary>
        public ViewComposerHealthInfo[] ViewComposerHealth_List(ManagedObjectReference _this) {
            ViewComposerHealth_ListRequest inValue = new ViewComposerHealth_ListRequest();
            inValue._this = _this;
            ViewComposerHealth_ListResponse retVal = ((viewApiPortType)(this)).ViewComposerHealth_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Shares its VirtualCenterId parameter type with ViewComposerHealth_Get above, but the two
        /// methods call separate service operations and return different info types.
        /// </summary>
        public VirtualCenterHealthInfo VirtualCenterHealth_Get(ManagedObjectReference _this, VirtualCenterId id) {
            return base.Channel.VirtualCenterHealth_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        VirtualCenterHealth_ListResponse viewApiPortType.VirtualCenterHealth_List(VirtualCenterHealth_ListRequest request) {
            return base.Channel.VirtualCenterHealth_List(request);
        }

        /// <summary>
        /// Gets the virtual center health records in one round trip and returns them from the
        /// response's returnval field.
        /// </summary>
        public VirtualCenterHealthInfo[] VirtualCenterHealth_List(ManagedObjectReference _this) {
            VirtualCenterHealth_ListRequest inValue = new VirtualCenterHealth_ListRequest();
            inValue._this = _this;
            VirtualCenterHealth_ListResponse retVal = ((viewApiPortType)(this)).VirtualCenterHealth_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// The timing data comes back as a plain string rather than a typed object, so any parsing
        /// of its content is left to the caller.
        /// </summary>
        public string LogonTiming_GetClientLogonTimingData(ManagedObjectReference _this, SessionId id) {
            return base.Channel.LogonTiming_GetClientLogonTimingData(_this, id);
        }

        /// <summary>
        /// The timestamp is a long that is passed through unchanged. No conversion or range check
        /// is applied here, so the caller must supply it in the form the service expects.
        /// </summary>
        public PerformanceInfo Performance_Get(ManagedObjectReference _this, SessionId id, long timestamp) {
            return base.Channel.Performance_Get(_this, id, timestamp);
        }

        /// <summary>
        /// Wrapped-message member for historical performance data, reached only through the
        /// interface cast in the overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Performance_GetHistoricalPerformanceDataResponse viewApiPortType.Performance_GetHistoricalPerformanceData(Performance_GetHistoricalPerformanceDataRequest request) {
            return base.Channel.Performance_GetHistoricalPerformanceData(request);
        }

        /// <summary>
        /// Unlike the health list overloads, this one copies both _this and the session id into the
        /// request before making the wrapped call.
        /// </summary>
        public HistoricalPerformanceData[] Performance_GetHistoricalPerformanceData(ManagedObjectReference _this, SessionId id) {
            Performance_GetHistoricalPerformanceDataRequest inValue = new Performance_GetHistoricalPerformanceDataRequest();
            inValue._this = _this;
            inValue.id = id;
            Performance_GetHistoricalPerformanceDataResponse retVal = ((viewApiPortType)(this)).Performance_GetHistoricalPerformanceData(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Returns a single DisplayProtocolPerformanceData object through the direct channel form,
        /// with no request wrapper involved.
        /// </summary>
        public DisplayProtocolPerformanceData Performance_GetDisplayProtocolPerformanceData(ManagedObjectReference _this, SessionId id) {
            return base.Channel.Performance_GetDisplayProtocolPerformanceData(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Performance_GetProcessPerformanceDataResponse viewApiPortType.Performance_GetProcessPerformanceData(Performance_GetProcessPerformanceDataRequest request) {
            return base.Channel.Performance_GetProcessPerformanceData(request);
        }

        /// <summary>
        /// Three values go into the request: _this, the session id and processFilter. processFilter
        /// is assigned exactly as given, and no filtering is applied to the returned array on the
        /// client side.
        /// </summary>
        public ProcessPerformanceData[] Performance_GetProcessPerformanceData(ManagedObjectReference _this, SessionId id, ProcessFilter processFilter) {
            Performance_GetProcessPerformanceDataRequest inValue = new Performance_GetProcessPerformanceDataRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.processFilter = processFilter;
            Performance_GetProcessPerformanceDataResponse retVal = ((viewApiPortType)(this)).Performance_GetProcessPerformanceData(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Wrapped-message member behind the remote application performance data overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Performance_GetRemoteApplicationPerformanceDataResponse viewApiPortType.Performance_GetRemoteApplicationPerformanceData(Performance_GetRemoteApplicationPerformanceDataRequest request) {
            return base.Channel.Performance_GetRemoteApplicationPerformanceData(request);
        }

        /// <summary>
        /// Both this method and Performance_GetRemoteApplicationStatistics return
        /// RemoteApplicationStatistics[], but they build different request types and call different
        /// service operations. Swapping one for the other changes which operation runs, not just
        /// the method name.
        /// </summary>
        public RemoteApplicationStatistics[] Performance_GetRemoteApplicationPerformanceData(ManagedObjectReference _this, SessionId id) {
            Performance_GetRemoteApplicationPerformanceDataRequest inValue = new Performance_GetRemoteApplicationPerformanceDataRequest();
            inValue._this = _this;
            inValue.id = id;
            Performance_GetRemoteApplicationPerformanceDataResponse retVal = ((viewApiPortType)(this)).Performance_GetRemoteApplicationPerformanceData(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Wrapped-message member for the statistics operation, kept separate from the performance
        /// data member above even though both return the same element type.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Performance_GetRemoteApplicationStatisticsResponse viewApiPortType.Performance_GetRemoteApplicationStatistics(Performance_GetRemoteApplicationStatisticsRequest request) {
            return base.Channel.Performance_GetRemoteApplicationStatistics(request);
        }

        /// <summary>
        /// Builds a Performance_GetRemoteApplicationStatisticsRequest with the same two fields,
        /// _this and id, that the performance data call above sets.
        /// </summary>
        public RemoteApplicationStatistics[] Performance_GetRemoteApplicationStatistics(ManagedObjectReference _this, SessionId id) {
            Performance_GetRemoteApplicationStatisticsRequest inValue = new Performance_GetRemoteApplicationStatisticsRequest();
            inValue._this = _this;
            inValue.id = id;
            Performance_GetRemoteApplicationStatisticsResponse retVal = ((viewApiPortType)(this)).Performance_GetRemoteApplicationStatistics(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// The pairing mode is returned as a raw string, with no mapping to an enum or validation
        /// done here.
        /// </summary>
        public string RemoteApplication_GetS4BPairingMode(ManagedObjectReference _this, SessionId id) {
            return base.Channel.RemoteApplication_GetS4BPairingMode(_this, id);
        }

        /// <summary>
        /// A void operation, so success shows only as a return without an exception. The
        /// applicationId string is forwarded without any check.
        /// </summary>
        public void RemoteApplication_EndApplication(ManagedObjectReference _this, SessionId id, string applicationId) {
            base.Channel.RemoteApplication_EndApplication(_this, id, applicationId);
        }

        /// <summary>
        /// Direct channel call that returns the assistant ticket object for the given session id.
        /// </summary>
        public RemoteAssistantTicketInfo RemoteAssistantTicket_Get(ManagedObjectReference _this, SessionId id) {
            return base.Channel.RemoteAssistantTicket_Get(_this, id);
        }

        /// <summary>
        /// Returns the bool produced by the service operation. The process argument is typed as the
        /// base RemoteProcessBase, and whatever instance the caller passes is forwarded as is.
        /// </summary>
        public bool RemoteProcess_EndProcess(ManagedObjectReference _this, SessionId id, RemoteProcessBase process) {
            return base.Channel.RemoteProcess_EndProcess(_this, id, process);
        }

        /// <summary>
        /// Direct channel call that returns the ViewClientInfo for the session, with no local
        /// processing.
        /// </summary>
        public ViewClientInfo ViewClient_Get(ManagedObjectReference _this, SessionId id) {
            return base.Channel.ViewClient_Get(_this, id);
        }

        /// <summary>
        /// Takes no id, so only _this identifies what is read.
        /// </summary>
        public CEIPInfo CEIP_Get(ManagedObjectReference _this) {
            return base.Channel.CEIP_Get(_this);
        }

        /// <summary>
        /// Wrapped-message member for the CEIP update, invoked through the interface cast in the
        /// overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        CEIP_UpdateResponse viewApiPortType.CEIP_Update(CEIP_UpdateRequest request) {
            return base.Channel.CEIP_Update(request);
        }

        /// <summary>
        /// Update overloads such as this one take a MapEntry[] updates array. The array reference
        /// is assigned to the request without being copied, so changing the array during the call
        /// would change what is sent.
        /// </summary>
        public void CEIP_Update(ManagedObjectReference _this, MapEntry[] updates) {
            CEIP_UpdateRequest inValue = new CEIP_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            // The method returns only after this wrapped call completes, and a fault from the
            // service propagates out as an exception.
            CEIP_UpdateResponse retVal = ((viewApiPortType)(this)).CEIP_Update(inValue);
        }

        /// <summary>
        /// Sends the login type spec together with _this and returns nothing.
        /// </summary>
        public void CEIP_SetLoginType(ManagedObjectReference _this, CEIPLoginTypeSpec type) {
            base.Channel.CEIP_SetLoginType(_this, type);
        }

        /// <summary>
        /// Returns the id of the created connector, the same CertificateSSOConnectorId type that
        /// the Get, Update and Delete methods below take.
        /// </summary>
        public CertificateSSOConnectorId CertificateSSOConnector_Create(ManagedObjectReference _this, CertificateSSOConnectorSpec spec) {
            return base.Channel.CertificateSSOConnector_Create(_this, spec);
        }

        public CertificateSSOConnectorInfo CertificateSSOConnector_Get(ManagedObjectReference _this, CertificateSSOConnectorId id) {
            return base.Channel.CertificateSSOConnector_Get(_this, id);
        }

        /// <summary>
        /// Wrapped-message member for the connector update, which carries an id as well as the
        /// updates array.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        CertificateSSOConnector_UpdateResponse viewApiPortType.CertificateSSOConnector_Update(CertificateSSOConnector_UpdateRequest request) {
            return base.Channel.CertificateSSOConnector_Update(request);
        }

        /// <summary>
        /// Three fields are copied into the request: _this, the connector id and the updates array.
        /// Leaving out the id would send the request with a null id field.
        /// </summary>
        public void CertificateSSOConnector_Update(ManagedObjectReference _this, CertificateSSOConnectorId id, MapEntry[] updates) {
            CertificateSSOConnector_UpdateRequest inValue = new CertificateSSOConnector_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            CertificateSSOConnector_UpdateResponse retVal = ((viewApiPortType)(this)).CertificateSSOConnector_Update(inValue);
        }

        /// <summary>
        /// Delete takes the same CertificateSSOConnectorId type that Create returns and gives
        /// nothing back.
        /// </summary>
        public void CertificateSSOConnector_Delete(ManagedObjectReference _this, CertificateSSOConnectorId id) {
            base.Channel.CertificateSSOConnector_Delete(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        CertificateSSOConnector_ListResponse viewApiPortType.CertificateSSOConnector_List(CertificateSSOConnector_ListRequest request) {
            return base.Channel.CertificateSSOConnector_List(request);
        }

        /// <summary>
        /// Lists the connectors through the wrapped request and response types and returns the
        /// response's returnval array.
        /// </summary>
        public CertificateSSOConnectorInfo[] CertificateSSOConnector_List(ManagedObjectReference _this) {
            CertificateSSOConnector_ListRequest inValue = new CertificateSSOConnector_ListRequest();
            inValue._this = _this;
            CertificateSSOConnector_ListResponse retVal = ((viewApiPortType)(this)).CertificateSSOConnector_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Direct Get by CertificateSSOEnrollmentServerId, returning a single info object.
        /// </summary>
        public CertificateSSOEnrollmentServerInfo CertificateSSOEnrollmentServer_Get(ManagedObjectReference _this, CertificateSSOEnrollmentServerId id) {
            return base.Channel.CertificateSSOEnrollmentServer_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        CertificateSSOEnrollmentServer_ListResponse viewApiPortType.CertificateSSOEnrollmentServer_List(CertificateSSOEnrollmentServer_ListRequest request) {
            return base.Channel.CertificateSSOEnrollmentServer_List(request);
        }

        /// <summary>
        /// Returns the enrollment server array by the same wrap, call and unwrap steps as the other
        /// list overloads.
        /// </summary>
        public CertificateSSOEnrollmentServerInfo[] CertificateSSOEnrollmentServer_List(ManagedObjectReference _this) {
            CertificateSSOEnrollmentServer_ListRequest inValue = new CertificateSSOEnrollmentServer_ListRequest();
            inValue._this = _this;
            CertificateSSOEnrollmentServer_ListResponse retVal = ((viewApiPortType)(this)).CertificateSSOEnrollmentServer_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Direct Get by ConnectionServerId.
        /// </summary>
        public ConnectionServerInfo ConnectionServer_Get(ManagedObjectReference _this, ConnectionServerId id) {
            return base.Channel.ConnectionServer_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectionServer_UpdateResponse viewApiPortType.ConnectionServer_Update(ConnectionServer_UpdateRequest request) {
            return base.Channel.ConnectionServer_Update(request);
        }

        /// <summary>
        /// Sends _this, the server id and the MapEntry updates in one request, and unlike the Get
        /// above it returns no result.
        /// </summary>
        public void ConnectionServer_Update(ManagedObjectReference _this, ConnectionServerId id, MapEntry[] updates) {
            ConnectionServer_UpdateRequest inValue = new ConnectionServer_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ConnectionServer_UpdateResponse retVal = ((viewApiPortType)(this)).ConnectionServer_Update(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectionServer_ListResponse viewApiPortType.ConnectionServer_List(ConnectionServer_ListRequest request) {
            return base.Channel.ConnectionServer_List(request);
        }

        /// <summary>
        /// Lists the connection servers through the wrapped message form and returns the returnval
        /// array.
        /// </summary>
        public ConnectionServerInfo[] ConnectionServer_List(ManagedObjectReference _this) {
            ConnectionServer_ListRequest inValue = new ConnectionServer_ListRequest();
            inValue._this = _this;
            ConnectionServer_ListResponse retVal = ((viewApiPortType)(this)).ConnectionServer_List(inValue);
            return retVal.returnval;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectionServer_GetKnownDomainsResponse viewApiPortType.ConnectionServer_GetKnownDomains(ConnectionServer_GetKnownDomainsRequest request) {
            return base.Channel.ConnectionServer_GetKnownDomains(request);
        }

        /// <summary>
        /// Known domains come back as a plain string array taken from returnval, with no typed
        /// wrapper.
        /// </summary>
        public string[] ConnectionServer_GetKnownDomains(ManagedObjectReference _this) {
            ConnectionServer_GetKnownDomainsRequest inValue = new ConnectionServer_GetKnownDomainsRequest();
            inValue._this = _this;
            ConnectionServer_GetKnownDomainsResponse retVal = ((viewApiPortType)(this)).ConnectionServer_GetKnownDomains(inValue);
            return retVal.returnval;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectionServer_GetTagsResponse viewApiPortType.ConnectionServer_GetTags(ConnectionServer_GetTagsRequest request) {
            return base.Channel.ConnectionServer_GetTags(request);
        }

        /// <summary>
        /// Tags come back the same way as the known domains above: a string array read from the
        /// response's returnval field.
        /// </summary>
        public string[] ConnectionServer_GetTags(ManagedObjectReference _this) {
            ConnectionServer_GetTagsRequest inValue = new ConnectionServer_GetTagsRequest();
            inValue._this = _this;
            ConnectionServer_GetTagsResponse retVal = ((viewApiPortType)(this)).ConnectionServer_GetTags(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Void call that reports nothing back, with any error from the service arriving as an
        /// exception.
        /// </summary>
        public void ConnectionServer_BackupNow(ManagedObjectReference _this, ConnectionServerId id) {
            base.Channel.ConnectionServer_BackupNow(_this, id);
        }

        /// <summary>
        /// Despite the parameter name, this is not a wrapped message. The DiagOperationRequest is a
        /// normal argument sent alongside _this, and the DiagOperationResponse is returned as is.
        /// </summary>
        public DiagOperationResponse DiagOperation_Send(ManagedObjectReference _this, DiagOperationRequest request) {
            return base.Channel.DiagOperation_Send(_this, request);
        }

        /// <summary>
        /// Reads the event database settings as a single object, with no id needed.
        /// </summary>
        public EventDatabaseInfo EventDatabase_Get(ManagedObjectReference _this) {
            return base.Channel.EventDatabase_Get(_this);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        EventDatabase_UpdateResponse viewApiPortType.EventDatabase_Update(EventDatabase_UpdateRequest request) {
            return base.Channel.EventDatabase_Update(request);
        }

        /// <summary>
        /// Copies _this and updates into the request before the wrapped call, following the pattern
        /// of CEIP_Update.
        /// </summary>
        public void EventDatabase_Update(ManagedObjectReference _this, MapEntry[] updates) {
            EventDatabase_UpdateRequest inValue = new EventDatabase_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            EventDatabase_UpdateResponse retVal = ((viewApiPortType)(this)).EventDatabase_Update(inValue);
        }

        /// <summary>
        /// Takes only _this, with no id or filter, and returns nothing.
        /// </summary>
        public void EventDatabase_Clear(ManagedObjectReference _this) {
            base.Channel.EventDatabase_Clear(_this);
        }

        /// <summary>
        /// Gateways use Register and Unregister rather than Create and Delete. Register returns the
        /// GatewayId that Gateway_Get and Gateway_Unregister take.
        /// </summary>
        public GatewayId Gateway_Register(ManagedObjectReference _this, GatewaySpec spec) {
            return base.Channel.Gateway_Register(_this, spec);
        }

        public GatewayInfo Gateway_Get(ManagedObjectReference _this, GatewayId id) {
            return base.Channel.Gateway_Get(_this, id);
        }

        public void Gateway_Unregister(ManagedObjectReference _this, GatewayId id) {
            base.Channel.Gateway_Unregister(_this, id);
        }

        /// <summary>
        /// Wrapped-message member for listing gateways.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Gateway_ListResponse viewApiPortType.Gateway_List(Gateway_ListRequest request) {
            return base.Channel.Gateway_List(request);
        }

        public GatewayInfo[] Gateway_List(ManagedObjectReference _this) {
            Gateway_ListRequest inValue = new Gateway_ListRequest();
            inValue._this = _this;
            Gateway_ListResponse retVal = ((viewApiPortType)(this)).Gateway_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// This getter and the two below return narrower settings objects than GlobalSettings_Get,
        /// and each one is a separate service round trip.
        /// </summary>
        public EnvironmentSettings GlobalSettings_GetEnvironmentSettings(ManagedObjectReference _this) {
            return base.Channel.GlobalSettings_GetEnvironmentSettings(_this);
        }

        public GlobalPreLogonSettings GlobalSettings_GetPreLogonSettings(ManagedObjectReference _this) {
            return base.Channel.GlobalSettings_GetPreLogonSettings(_this);
        }

        public GlobalFeatureSettings GlobalSettings_GetFeatureSettings(ManagedObjectReference _this) {
            return base.Channel.GlobalSettings_GetFeatureSettings(_this);
        }

        /// <summary>
        /// Returns the combined GlobalSettingsInfo object, as distinct from the three narrower
        /// getters above.
        /// </summary>
        public GlobalSettingsInfo GlobalSettings_Get(ManagedObjectReference _this) {
            return base.Channel.GlobalSettings_Get(_this);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalSettings_UpdateResponse viewApiPortType.GlobalSettings_Update(GlobalSettings_UpdateRequest request) {
            return base.Channel.GlobalSettings_Update(request);
        }

        /// <summary>
        /// Writes global settings through a request carrying _this and the updates array.
        /// </summary>
        public void GlobalSettings_Update(ManagedObjectReference _this, MapEntry[] updates) {
            GlobalSettings_UpdateRequest inValue = new GlobalSettings_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            GlobalSettings_UpdateResponse retVal = ((viewApiPortType)(this)).GlobalSettings_Update(inValue);
        }

        /// <summary>
        /// The token is generated by the service from the given spec, and the returned JwtTokenInfo
        /// is passed back without local validation.
        /// </summary>
        public JwtTokenInfo JwtToken_Generate(ManagedObjectReference _this, JwtTokenGenerationSpec spec) {
            return base.Channel.JwtToken_Generate(_this, spec);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        JwtToken_GetPublicKeysResponse viewApiPortType.JwtToken_GetPublicKeys(JwtToken_GetPublicKeysRequest request) {
            return base.Channel.JwtToken_GetPublicKeys(request);
        }

        /// <summary>
        /// Although not named as a list, the public keys come back as an array through the wrapped
        /// message form, the same path the list operations use.
        /// </summary>
        public JwtPublicKeyInfo[] JwtToken_GetPublicKeys(ManagedObjectReference _this) {
            JwtToken_GetPublicKeysRequest inValue = new JwtToken_GetPublicKeysRequest();
            inValue._this = _this;
            JwtToken_GetPublicKeysResponse retVal = ((viewApiPortType)(this)).JwtToken_GetPublicKeys(inValue);
            return retVal.returnval;
        }

        public LicenseInfo License_Get(ManagedObjectReference _this) {
            return base.Channel.License_Get(_this);
        }

        /// <summary>
        /// The licenseKey string is forwarded unchanged, with no format check on the client.
        /// </summary>
        public void License_Set(ManagedObjectReference _this, string licenseKey) {
            base.Channel.License_Set(_this, licenseKey);
        }

        /// <summary>
        /// Direct read of the proxy configuration with only _this.
        /// </summary>
        public NetworkProxyConfigurationDetail NetworkProxyConfiguration_Get(ManagedObjectReference _this) {
            return base.Channel.NetworkProxyConfiguration_Get(_this);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        NetworkProxyConfiguration_UpdateResponse viewApiPortType.NetworkProxyConfiguration_Update(NetworkProxyConfiguration_UpdateRequest request) {
            return base.Channel.NetworkProxyConfiguration_Update(request);
        }

        /// <summary>
        /// Sends the proxy configuration updates in a wrapped request holding _this and updates.
        /// </summary>
        public void NetworkProxyConfiguration_Update(ManagedObjectReference _this, MapEntry[] updates) {
            NetworkProxyConfiguration_UpdateRequest inValue = new NetworkProxyConfiguration_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            NetworkProxyConfiguration_UpdateResponse retVal = ((viewApiPortType)(this)).NetworkProxyConfiguration_Update(inValue);
        }

        /// <summary>
        /// Create returns a RADIUSAuthenticatorId, the id type that the Get, Update and Delete
        /// methods below take.
        /// </summary>
        public RADIUSAuthenticatorId RADIUSAuthenticator_Create(ManagedObjectReference _this, RADIUSAuthenticatorSpec spec) {
            return base.Channel.RADIUSAuthenticator_Create(_this, spec);
        }

        public RADIUSAuthenticatorInfo RADIUSAuthenticator_Get(ManagedObjectReference _this, RADIUSAuthenticatorId id) {
            return base.Channel.RADIUSAuthenticator_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RADIUSAuthenticator_UpdateResponse viewApiPortType.RADIUSAuthenticator_Update(RADIUSAuthenticator_UpdateRequest request) {
            return base.Channel.RADIUSAuthenticator_Update(request);
        }

        /// <summary>
        /// The request carries _this, the authenticator id and the updates array.
        /// </summary>
        public void RADIUSAuthenticator_Update(ManagedObjectReference _this, RADIUSAuthenticatorId id, MapEntry[] updates) {
            RADIUSAuthenticator_UpdateRequest inValue = new RADIUSAuthenticator_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            RADIUSAuthenticator_UpdateResponse retVal = ((viewApiPortType)(this)).RADIUSAuthenticator_Update(inValue);
        }

        /// <summary>
        /// Deletes by id and returns nothing.
        /// </summary>
        public void RADIUSAuthenticator_Delete(ManagedObjectReference _this, RADIUSAuthenticatorId id) {
            base.Channel.RADIUSAuthenticator_Delete(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RADIUSAuthenticator_ListResponse viewApiPortType.RADIUSAuthenticator_List(RADIUSAuthenticator_ListRequest request) {
            return base.Channel.RADIUSAuthenticator_List(request);
        }

        /// <summary>
        /// Returns the RADIUS authenticator array from returnval.
        /// </summary>
        public RADIUSAuthenticatorInfo[] RADIUSAuthenticator_List(ManagedObjectReference _this) {
            RADIUSAuthenticator_ListRequest inValue = new RADIUSAuthenticator_ListRequest();
            inValue._this = _this;
            RADIUSAuthenticator_ListResponse retVal = ((viewApiPortType)(this)).RADIUSAuthenticator_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// SAML authenticators have the same Create, Get, Update, Delete and List methods as the
        /// RADIUS authenticators above, using SAML-specific spec and id types.
        /// </summary>
        public SAMLAuthenticatorId SAMLAuthenticator_Create(ManagedObjectReference _this, SAMLAuthenticatorSpec spec) {
            return base.Channel.SAMLAuthenticator_Create(_this, spec);
        }

        public SAMLAuthenticatorInfo SAMLAuthenticator_Get(ManagedObjectReference _this, SAMLAuthenticatorId id) {
            return base.Channel.SAMLAuthenticator_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SAMLAuthenticator_UpdateResponse viewApiPortType.SAMLAuthenticator_Update(SAMLAuthenticator_UpdateRequest request) {
            return base.Channel.SAMLAuthenticator_Update(request);
        }

        /// <summary>
        /// Copies _this, the SAML authenticator id and the updates into the request.
        /// </summary>
        public void SAMLAuthenticator_Update(ManagedObjectReference _this, SAMLAuthenticatorId id, MapEntry[] updates) {
            SAMLAuthenticator_UpdateRequest inValue = new SAMLAuthenticator_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            SAMLAuthenticator_UpdateResponse retVal = ((viewApiPortType)(this)).SAMLAuthenticator_Update(inValue);
        }

        /// <summary>
        /// Deletes by SAMLAuthenticatorId and returns nothing.
        /// </summary>
        public void SAMLAuthenticator_Delete(ManagedObjectReference _this, SAMLAuthenticatorId id) {
            base.Channel.SAMLAuthenticator_Delete(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SAMLAuthenticator_ListResponse viewApiPortType.SAMLAuthenticator_List(SAMLAuthenticator_ListRequest request) {
            return base.Channel.SAMLAuthenticator_List(request);
        }

        /// <summary>
        /// Returns the SAML authenticator array from the response's returnval field.
        /// </summary>
        public SAMLAuthenticatorInfo[] SAMLAuthenticator_List(ManagedObjectReference _this) {
            SAMLAuthenticator_ListRequest inValue = new SAMLAuthenticator_ListRequest();
            inValue._this = _this;
            SAMLAuthenticator_ListResponse retVal = ((viewApiPortType)(this)).SAMLAuthenticator_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Direct Get for one security server, with the same SecurityServerId type that
        /// SecurityServerHealth_Get takes.
        /// </summary>
        public SecurityServerInfo SecurityServer_Get(ManagedObjectReference _this, SecurityServerId id) {
            return base.Channel.SecurityServer_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SecurityServer_UpdateResponse viewApiPortType.SecurityServer_Update(SecurityServer_UpdateRequest request) {
            return base.Channel.SecurityServer_Update(request);
        }

        /// <summary>
        /// The update request carries _this, the security server id and the MapEntry updates.
        /// </summary>
        public void SecurityServer_Update(ManagedObjectReference _this, SecurityServerId id, MapEntry[] updates) {
            SecurityServer_UpdateRequest inValue = new SecurityServer_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            SecurityServer_UpdateResponse retVal = ((viewApiPortType)(this)).SecurityServer_Update(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SecurityServer_ListResponse viewApiPortType.SecurityServer_List(SecurityServer_ListRequest request) {
            return base.Channel.SecurityServer_List(request);
        }

        /// <summary>
        /// Lists security server info records, as distinct from the health records returned by
        /// SecurityServerHealth_List.
        /// </summary>
        public SecurityServerInfo[] SecurityServer_List(ManagedObjectReference _this) {
            SecurityServer_ListRequest inValue = new SecurityServer_ListRequest();
            inValue._this = _this;
            SecurityServer_ListResponse retVal = ((viewApiPortType)(this)).SecurityServer_List(inValue);
            return retVal.returnval;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Syslog_UpdateResponse viewApiPortType.Syslog_Update(Syslog_UpdateRequest request) {
            return base.Channel.Syslog_Update(request);
        }

        /// <summary>
        /// The update is declared before the getter below, but neither method depends on the other
        /// being called first.
        /// </summary>
        public void Syslog_Update(ManagedObjectReference _this, MapEntry[] updates) {
            Syslog_UpdateRequest inValue = new Syslog_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            Syslog_UpdateResponse retVal = ((viewApiPortType)(this)).Syslog_Update(inValue);
        }

        /// <summary>
        /// Direct read of the syslog settings with only _this.
        /// </summary>
        public SyslogInfo Syslog_Get(ManagedObjectReference _this) {
            return base.Channel.Syslog_Get(_this);
        }

        /// <summary>
        /// The spec parameter is named urlRedirectionSpec but is forwarded the same way as the spec
        /// arguments of the other Create methods, and the new URLRedirectionId is returned.
        /// </summary>
        public URLRedirectionId URLRedirection_Create(ManagedObjectReference _this, URLRedirectionSpec urlRedirectionSpec) {
            return base.Channel.URLRedirection_Create(_this, urlRedirectionSpec);
        }

        public URLRedirectionInfo URLRedirection_Get(ManagedObjectReference _this, URLRedirectionId id) {
            return base.Channel.URLRedirection_Get(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        URLRedirection_UpdateResponse viewApiPortType.URLRedirection_Update(URLRedirection_UpdateRequest request) {
            return base.Channel.URLRedirection_Update(request);
        }

        /// <summary>
        /// The request carries _this, the redirection id and the updates array.
        /// </summary>
        public void URLRedirection_Update(ManagedObjectReference _this, URLRedirectionId id, MapEntry[] updates) {
            URLRedirection_UpdateRequest inValue = new URLRedirection_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            URLRedirection_UpdateResponse retVal = ((viewApiPortType)(this)).URLRedirection_Update(inValue);
        }

        /// <summary>
        /// Deletes by URLRedirectionId and returns nothing.
        /// </summary>
        public void URLRedirection_Delete(ManagedObjectReference _this, URLRedirectionId id) {
            base.Channel.URLRedirection_Delete(_this, id);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        URLRedirection_ListResponse viewApiPortType.URLRedirection_List(URLRedirection_ListRequest request) {
            return base.Channel.URLRedirection_List(request);
        }

        /// <summary>
        /// Returns the redirection entries from returnval.
        /// </summary>
        public URLRedirectionInfo[] URLRedirection_List(ManagedObjectReference _this) {
            URLRedirection_ListRequest inValue = new URLRedirection_ListRequest();
            inValue._this = _this;
            URLRedirection_ListResponse retVal = ((viewApiPortType)(this)).URLRedirection_List(inValue);
            return retVal.returnval;
        }

        /// <summary>
        /// Create returns a VirtualCenterId, the same id type that the health and composer lookups
        /// above take.
        /// </summary>
        public VirtualCenterId VirtualCenter_Create(ManagedObjectReference _this, VirtualCenterSpec spec) {
            return base.Channel.VirtualCenter_Create(_this, spec);
        }

        /// <summary>
        /// Direct Get of one virtual center's info by id.
        /// </summary>
        public VirtualCenterInfo VirtualCenter_Get(ManagedObjectReference _this, VirtualCenterId id) {
            return base.Channel.VirtualCenter_Get(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        VirtualCenter_ListResponse viewApiPortType.VirtualCenter_List(VirtualCenter_ListRequest request) {
            return base.Channel.VirtualCenter_List(request);
        }
        
        /// <summary>
        /// Lists virtual center info records through the wrapped form, as distinct from the health
        /// records returned by VirtualCenterHealth_List.
        /// </summary>
        public VirtualCenterInfo[] VirtualCenter_List(ManagedObjectReference _this) {
            VirtualCenter_ListRequest inValue = new VirtualCenter_ListRequest();
            inValue._this = _this;
            VirtualCenter_ListResponse retVal = ((viewApiPortType)(this)).VirtualCenter_List(inValue);
            return retVal.returnval;
        }
    }
}
